using System;

using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Crossfade two cameras, blending the view of the previous camera
	/// with the view of the current camera.
	/// </summary>
	public class Crossfader : CameraTransition
	{
		/// <summary>
		/// Sent to the shader as _NextAlpha, with the current camera's frame as _NextTex, and
		/// clamped to 0..1 again when drawn.
		/// </summary>
		[Range(0f, 1f)]
		public float Alpha = 0f;

		/// <summary>
		/// The name of the transition shader.
		/// </summary>
		private string _shaderName = "Lorrorio/Eclipse/Transition/Crossfade";

		/// <summary>
		/// The shared transition material.
		/// </summary>
		private Material _transitionMaterial = null;

		/// <summary>
		/// Each camera's last snapshot is kept across frames, so a blend can use the other camera's
		/// latest image when only one camera renders per frame.
		/// </summary>
		private RenderTexture _previousCameraFrame = null;
		private RenderTexture _currentCameraFrame = null;

		/// <summary>
		/// Renders still expected this frame. The render that brings it to zero draws the blend,
		/// and each Update resets it.
		/// </summary>
		private int _rendersLeft = 0;

		/// <summary>
		/// Used when no clip is found, and a clip's length stays for later starts that have none.
		/// For example, started at 10 s with a 1.5 s clip, the transition ends at 11.5 s.
		/// </summary>
		private float _duration = 2f;
		private float _endTime = float.MaxValue;

		/// <summary>
		/// Fraction of viewport width and height rendered outside Cinematic quality. A value of 0.5
		/// renders a quarter of the pixels.
		/// </summary>
		[Range(0.1f, 1f)]
		public float CurrentCameraResolution = 1f;

		[Range(0.1f, 1f)]
		public float PreviousCameraResolution = 1f;

		// *********************************** INITIALIZATION **********************************

		/// <summary>
		/// Creates the transition material from the transition shader.
		/// </summary>
		private void Start()
		{
			Shader transitionShader = Shader.Find(_shaderName);
			// Without the shader the material stays null, and every frame passes through
			// unblended.
			if (transitionShader == null) {
				Debug.LogError("Could not find shader '" + _shaderName + "'.");
				return;
			}
			_transitionMaterial = new Material(transitionShader);
		}

		/// <summary>
		/// Destroys the transition material with the component.
		/// </summary>
		private void OnDestroy()
		{
			if (_transitionMaterial != null) {
				DestroyImmediate(_transitionMaterial);
			}
		}

		/// <summary>
		/// If the transition is running, update the current state.
		/// </summary>
		private void Update()
		{
			if (TransitionIsStarted) {
				if (Time.time >= _endTime) {
					StopTransition();
				} else {
					SetupCameras(false);
				}
			}
		}

		/// <summary>
		/// Initializes the transition.
		/// </summary>
		protected override bool BeginTransition()
		{
			if (!base.BeginTransition()) {
				return false;
			}

			// Read after the base swap, so CurrentCameraTransitionClip decides the length when it
			// is set.
			if ((animation != null) && (animation.clip != null)) {
				_duration = Mathf.Max(animation.clip.length, 0f);
			}
			_endTime = Time.time + _duration;
			SetupCameras(true);

			OnPreCullForwarder.Subscribe(PreviousCamera.gameObject, HandleOnPreCullFired);
			OnRenderImageForwarder.Subscribe(PreviousCamera.gameObject, HandleOnRenderImageFired);

			return true;
		}

		/// <summary>
		/// End the transition early.
		/// </summary>
		protected override void EndTransition()
		{
			if (PreviousCamera != null) {
				OnPreCullForwarder.Unsubscribe(PreviousCamera.gameObject, HandleOnPreCullFired);
				OnRenderImageForwarder.Unsubscribe(PreviousCamera.gameObject, HandleOnRenderImageFired);
				PreviousCamera.enabled = false;
			}

			camera.enabled = true;

			Destroy(_currentCameraFrame);
			Destroy(_previousCameraFrame);
			_currentCameraFrame = null;
			_previousCameraFrame = null;

			base.EndTransition();
		}

		private bool IsCinematicQuality()
		{
			if (SingletonBehaviour<ServiceProvider>.Instance != null) {
				IQualityLevelProvider qualityLevelProvider = SingletonBehaviour<ServiceProvider>.Instance.GetQualityLevelProvider();
				if (qualityLevelProvider != null) {
					if (qualityLevelProvider.GetQualityLevel() == QualityLevel.Cinematic) {
						return true;
					}
				}
			}
			return false;
		}

		private void TakeSnapshot(RenderTexture src, ref RenderTexture dst)
		{
			// Reallocated only when width or height differ. A change in depth or format alone
			// reuses the old texture.
			if (dst == null) {
				dst = new RenderTexture(src.width, src.height, src.depth, src.format);
			} else if (dst.width != src.width || dst.height != src.height) {
				Destroy(dst);
				dst = new RenderTexture(src.width, src.height, src.depth, src.format);
			}

			Graphics.Blit(src, dst);
		}

		/// <summary>
		/// Draw a blended frame to target, using alpha as the alpha value.
		/// </summary>
		private bool DrawBlendedFrame(float alpha, Texture bottom, Texture top, RenderTexture target)
		{
			if (_transitionMaterial == null) {
				return false;
			}

			// Fails until both cameras have been captured once, so the caller passes the frame
			// through.
			if (bottom == null || top == null) {
				return false;
			}

			_transitionMaterial.mainTexture = bottom;
			_transitionMaterial.SetTexture("_NextTex", top);
			_transitionMaterial.SetFloat("_NextAlpha", Mathf.Clamp(alpha, 0f, 1f));

			Graphics.Blit(bottom, target, _transitionMaterial);

			return true;
		}

		// ******************************** IMPLEMENTATION AND TECH *************************

		/// <summary>
		/// Set up cameras for the transition. During the transition, specific cameras
		/// have to be off, and others on, depending on quality level.
		/// </summary>
		private void SetupCameras(bool firstFrame)
		{
			if (IsCinematicQuality()) {
				HighQualitySetup();
			} else {
				LowQualitySetup(firstFrame);
			}
		}

		/// <summary>
		/// Sets up the cameras for a transition that alternates rendering
		/// between the previous and the current camera.
		/// </summary>
		private void LowQualitySetup(bool firstFrame)
		{
			// The first frame renders only the previous camera. After that the two cameras
			// alternate, one render per frame.
			if (firstFrame) {
				PreviousCamera.enabled = true;
				camera.enabled = false;
			} else {
				PreviousCamera.enabled = !PreviousCamera.enabled;
				camera.enabled = !camera.enabled;
			}

			_rendersLeft = 1;
		}

		/// <summary>
		/// Sets up the render count for a transition where both cameras render.
		/// </summary>
		private void HighQualitySetup()
		{
			PreviousCamera.enabled = true;
			camera.enabled = true;
			_rendersLeft = 2;
		}

		private void HandleOnPreCullFired(object sender, EventArgs args)
		{
			if (TransitionIsStarted && !IsCinematicQuality()) {
				PreviousCamera.rect = new Rect(0, 0, PreviousCameraResolution, PreviousCameraResolution);
			} else {
				PreviousCamera.rect = new Rect(0, 0, 1, 1);
			}
		}

		private void OnPreCull()
		{
			if (TransitionIsStarted && !IsCinematicQuality()) {
				camera.rect = new Rect(0, 0, CurrentCameraResolution, CurrentCameraResolution);
			} else {
				camera.rect = new Rect(0, 0, 1, 1);
			}
		}

		private void HandleOnRenderImageFired(object sender, OnRenderImageForwarder.OnRenderImageEventArgs args)
		{
			ProcessRenderImage(args.Source, args.Destination, true);
		}

		private void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			ProcessRenderImage(src, dest, false);
		}

		private void ProcessRenderImage(RenderTexture src, RenderTexture dest, bool isPreviousCamera)
		{
			bool rendered = false;
			_rendersLeft--;

			if (TransitionIsStarted) {
				if (isPreviousCamera) {
					TakeSnapshot(src, ref _previousCameraFrame);
				} else {
					TakeSnapshot(src, ref _currentCameraFrame);
				}

				if (_rendersLeft == 0) {
					// The blend is output through this camera, so its viewport is reset to full
					// size first.
					Camera.current.rect = new Rect(0, 0, 1, 1);
					Camera.SetupCurrent(Camera.current);
					rendered = DrawBlendedFrame(Alpha, _previousCameraFrame, _currentCameraFrame, dest);
				}
			}

			if (!rendered) {
				Graphics.Blit(src, dest);
			}
		}
	}
}
