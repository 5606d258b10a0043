using System;
using System.Collections.Generic;

using UnityEngine;

namespace Eclipse
{
	/**
	 * @brief Base class for implementing Camera Transitions
	 *
	 * Place this Component on Game Objects that have a Camera attached.
	 * It is used to control the transition between two Camera objects, one assigned to the
	 * PreviousCamera field, and the Camera component of the Game Object itself. Derived
	 * classes implement how the transition occurs.
	 */
	public abstract class CameraTransition: MonoBehaviour
	{
		/**
		 * @brief The primary camera transition clip
		 *
		 * This clip, if set, replaces the clip of the Animation attached to this
		 * Game Object while the transition runs. The original clip is restored
		 * when the transition ends.
		 */
		public AnimationClip CurrentCameraTransitionClip;

		/**
		 * @brief Optional secondary camera transition clip
		 *
		 * This clip, if set, replaces the clip of the Animation attached to the
		 * PreviousCamera while the transition runs. The original clip is restored
		 * when the transition ends.
		 */
		public AnimationClip PreviousCameraTransitionClip;

		/// <summary>
		/// The camera that we're transitioning from.
		/// If an animation is attached to it, its clip will be temporarily set
		/// to PreviousCameraTransitionClip, and then restored after the transition.
		/// </summary>
		public Camera PreviousCamera;

		/// <summary>
		/// Each flag records whether its backup must be restored, because the backed-up clip may
		/// itself be null.
		/// </summary>
		private bool _previousCameraClipReplaced = false;
		private AnimationClip _previousCameraClipBackup = null;
		private bool _currentCameraClipReplaced = false;
		private AnimationClip _currentCameraClipBackup = null;

		///<summary>
		/// The currently running transitions, by game object: one table for all transitions.
		///</summary>
		private static Dictionary<GameObject, CameraTransition> _activeTransitions =
		  new Dictionary<GameObject, CameraTransition>();
	/// <summary>
	/// Determines if this transition should automatically start when its
	/// object is enabled. If disabled, StartTransition() must be called manually.
	/// </summary>
	public bool StartAutomatically = true;

	/// <summary>
	/// @brief If set to true, the transition will destroy itself after the
	/// transition has finished once.
	/// </summary>
	public bool RunOnlyOnce;

	/// <summary>
	/// When this component is enabled, the transition should start
	/// automatically, if the StartAutomatically flag is set.
	/// </summary>
	private void OnEnable()
	{
		// enabled is already true during OnEnable, so the enabled check in BeginTransition passes.
		if (StartAutomatically) {
			StartTransition();
		}
	}

	/// <summary>
	/// If this component gets disabled, end the transition
	/// immediately and finish it.
	/// </summary>
	private void OnDisable()
	{
		// Make sure it closes properly
		StopTransition();
	}

	/// <summary>
	/// Determines if the transition is currently running
	/// </summary>
	/// <value>
	/// <c>true</c> if the transition is started; otherwise, <c>false</c>.
	/// </value>
	public bool TransitionIsStarted
	{
		get {
			// True only while this component is the entry stored for its own game object.
			return CurrentlyStartedTransition == this;
		}
	}

	/// <summary>
	/// The currently started transition
	/// </summary>
	public CameraTransition CurrentlyStartedTransition
	{
		get {
			if (_activeTransitions.ContainsKey(gameObject)) {
				return _activeTransitions [gameObject];
			}
			return null;
		}
	}

	/// <summary>
	/// If the transition is not already running, start it.
	/// </summary>
	public void StartTransition()
	{
		// If BeginTransition fails, no running transition is touched and nothing is recorded.
		if (!TransitionIsStarted) {
			if (BeginTransition()) {
				if (CurrentlyStartedTransition != null) {
					Debug.LogWarning("Another transition was already active on the Game Object: stopping it.");
					CurrentlyStartedTransition.EndTransition();
				}
				_activeTransitions[gameObject] = this;
			}
		}
	}

	/// <summary>
	/// If this transition is currently running, stop it and finish it
	/// immediately.
	/// </summary>
	public void StopTransition()
	{
		if (TransitionIsStarted) {
			EndTransition();
			// The entry is removed before DestroyImmediate. Destroying an enabled component calls
			// OnDisable, which then finds no started transition and does not end it a second time.
			_activeTransitions.Remove (gameObject);

			if (RunOnlyOnce) {
				// Self-destruct if we only want this to run once
				DestroyImmediate (this);
			}
		}
	}

		/// <summary>
		/// Called by the StartTransition() method that allows derived classes to set
		/// up the transitions.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the transition was successfully begun, <c>false</c> if not.
		/// </returns>
		protected virtual bool BeginTransition()
		{
			// A manual start on an inactive object, on a disabled component, or with no previous
			// camera fails here with nothing changed.
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Transition failed: the Game Object is disabled.");
				return false;
			}
			if (enabled == false) {
				Debug.LogError("Transition failed: the Transition is disabled.");
				return false;
			}
			// camera and animation are this Game Object's components, and the Animation is
			// optional.
			if (camera == null) {
				Debug.LogError("Transition failed: the Game Object has no camera.");
				return false;
			}
			if (PreviousCamera == null) {
				Debug.LogError("Transition failed: the Previous Camera is not set.");
				return false;
			}
			if (!PreviousCamera.gameObject.activeInHierarchy) {
				Debug.LogError("Transition failed: the Game Object of Previous Camera is disabled.");
				return false;
			}

			// The clip is swapped only when both the Animation and the replacement exist. The
			// backup is taken before overwriting, and the flag is set only after the swap.
			if( (animation != null) && (CurrentCameraTransitionClip != null) )
			{
				_currentCameraClipReplaced = false;
				_currentCameraClipBackup = animation.clip;
				animation.clip = CurrentCameraTransitionClip;
				_currentCameraClipReplaced = true;
			}
			if( (PreviousCamera.animation != null) && (PreviousCameraTransitionClip != null) )
			{
				_previousCameraClipReplaced = false;
				_previousCameraClipBackup = PreviousCamera.animation.clip;
				PreviousCamera.animation.clip = PreviousCameraTransitionClip;
				_previousCameraClipReplaced = true;
			}
			return true;
		}

		/// <summary>
		/// Ends the currently active transition.
		/// </summary>
		protected virtual void EndTransition()
		{
			// Restore the original animation clips for each camera, if required.
			if( _currentCameraClipReplaced )
			{
				// If the Animation was removed in the meantime, the restore is skipped. The state
				// is still cleared so that a later transition starts fresh.
				if( animation != null ) animation.clip = _currentCameraClipBackup;
				_currentCameraClipBackup = null;
				_currentCameraClipReplaced = false;
			}
			if( _previousCameraClipReplaced )
			{
				if( PreviousCamera.animation != null ) PreviousCamera.animation.clip = _previousCameraClipBackup;
				_previousCameraClipBackup = null;
				_previousCameraClipReplaced = false;
			}
		}
	}
}
