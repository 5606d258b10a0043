/*
 * Drives the facade's screen orientation from a chosen SCREEN_ROTATION once the facade reports
 * IsSetUp. Fixed states are applied once and then set done. The three automatic states poll
 * Input.deviceOrientation every frame and keep the last value sent in currentOrientation, so the
 * facade is called only when that value changes. SetOrientation is the one mapping from
 * DeviceOrientation to SCREEN_ROTATION and can also be called from outside.
 */
using UnityEngine;

public class LEGOIDScreenRotation : MonoBehaviour {

	public SCREEN_ROTATION desiredState;
	
	/// <summary>
	/// Set only after a fixed state has been applied; setting it from outside stops all further
	/// updates.
	/// </summary>
	public bool done = false;
	
	private LEGOIDFacade legoID;
	
	/// <summary>
	/// Last orientation sent to the facade; it starts as Portrait before any call has been made.
	/// </summary>
	private DeviceOrientation currentOrientation = DeviceOrientation.Portrait;
	
	
	// Use this for initialization
	void Start () {
		legoID = LEGOIDFacade.Instance;
	}
	
	// Update is called once per frame
	void Update () {
	
		// Nothing happens until the facade reports IsSetUp, so the first frames after Start can
		// pass with no call.
		if(legoID.IsSetUp && !done) {
			
			if(desiredState.Equals(SCREEN_ROTATION.PORTRAIT_AUTO)) {
				
				// Forces the remembered value into the allowed pair. With the Portrait start value
				// this does nothing, whereas LANDSCAPE_AUTO sends LandscapeLeft on its first
				// active frame.
				if(!currentOrientation.Equals(DeviceOrientation.Portrait) && !currentOrientation.Equals(DeviceOrientation.PortraitUpsideDown)) {
					currentOrientation = DeviceOrientation.Portrait;
					SetOrientation(currentOrientation);
				}
				
				if(Input.deviceOrientation.Equals(DeviceOrientation.Portrait) || Input.deviceOrientation.Equals(DeviceOrientation.PortraitUpsideDown)) {
					if(!Input.deviceOrientation.Equals(currentOrientation)) {
						currentOrientation = Input.deviceOrientation;
						SetOrientation(currentOrientation);
					}
				}
				
			} else if (desiredState.Equals(SCREEN_ROTATION.LANDSCAPE_AUTO)) {
				
				if(!currentOrientation.Equals(DeviceOrientation.LandscapeLeft) && !currentOrientation.Equals(DeviceOrientation.LandscapeRight)) {
					currentOrientation = DeviceOrientation.LandscapeLeft;
					SetOrientation(currentOrientation);
				}
				
				if(Input.deviceOrientation.Equals(DeviceOrientation.LandscapeLeft) || Input.deviceOrientation.Equals(DeviceOrientation.LandscapeRight)) {
					if(!Input.deviceOrientation.Equals(currentOrientation)) {
						currentOrientation = Input.deviceOrientation;
						SetOrientation(currentOrientation);
					}
				}
				
			} else if (desiredState.Equals(SCREEN_ROTATION.AUTO)) {
				
				// FaceUp, FaceDown and Unknown readings are skipped, so the last real orientation
				// stays in force.
				if(!Input.deviceOrientation.Equals(DeviceOrientation.FaceUp) && !Input.deviceOrientation.Equals(DeviceOrientation.FaceDown) && !Input.deviceOrientation.Equals(DeviceOrientation.Unknown)) {
					
					if(!Input.deviceOrientation.Equals(currentOrientation)) {
						currentOrientation = Input.deviceOrientation;
						SetOrientation(currentOrientation);
					}
					
				}
				
			} else {
				
				switch(desiredState) {
					case SCREEN_ROTATION.LANDSCAPE_NORMAL:
						SetOrientation(DeviceOrientation.LandscapeLeft);
						break;
					case SCREEN_ROTATION.LANDSCAPE_INVERTED:
						SetOrientation(DeviceOrientation.LandscapeRight);
						break;
					case SCREEN_ROTATION.PORTRAIT_NORMAL:
						SetOrientation(DeviceOrientation.Portrait);
						break;
					case SCREEN_ROTATION.PORTRAIT_INVERTED:
						SetOrientation(DeviceOrientation.PortraitUpsideDown);
						break;
				}
				// Reached for any state other than the three automatic ones; done is set even when
				// the switch matches no case.
				done = true;
			}
		}
		
	}
	
	public static void SetOrientation(DeviceOrientation newOrientation) {
		// Any orientation outside the four listed, such as FaceUp or Unknown, sends nothing to the
		// facade.
		switch(newOrientation) {
			case DeviceOrientation.LandscapeLeft:
				LEGOIDFacade.Instance.SetScreenOrientation(SCREEN_ROTATION.LANDSCAPE_NORMAL);
				break;
			case DeviceOrientation.LandscapeRight:
				LEGOIDFacade.Instance.SetScreenOrientation(SCREEN_ROTATION.LANDSCAPE_INVERTED);
				break;
			case DeviceOrientation.Portrait:
				LEGOIDFacade.Instance.SetScreenOrientation(SCREEN_ROTATION.PORTRAIT_NORMAL);
				break;
			case DeviceOrientation.PortraitUpsideDown:
				LEGOIDFacade.Instance.SetScreenOrientation(SCREEN_ROTATION.PORTRAIT_INVERTED);
				break;
		}
	}
}
