/*
 * A test screen that drives a login facade and its callback handler through immediate-mode GUI
 * buttons. On Start it loads two endpoint paths from PlayerPrefs, falling back to the built-in
 * defaults. It also copies the handler's screen rectangle and experience into editable fields.
 * Each OnGUI pass forwards button presses to the facade singleton and reads edits back from the
 * text boxes. The apply buttons then persist those edits or push them into the handler.
 */
using UnityEngine;
using System;

/// <summary>
/// Test important LEGO ID functionality.
/// </summary>
[RequireComponent(typeof(LEGOIDCallbackHandler))]
public class LEGOIDTest : MonoBehaviour {

	/// <summary>
	/// Background image to be displayed in the test window.
	/// </summary>
	public Texture2D background;

	private const string CONFIGURATOR_DEFAULT_PATH = "https://account2.toyservices.example/r/account2/en-us/services/account/apiconfigservice.ashx?version=2";
	private const string ENDPOINT_CALL_DEFAULT_PATH = "https://www.toyservices.example/city/services/city/mycity/currency.svc/balance";
	private const string ENDPOINT_CONFIG_PATH_KEY = "configEndpoint";
	private const string ENDPOINT_CALL_KEY = "callEndpoint";
	private ScreenDebug debugger;
	private GUIStyle boxStyle;

	private LEGOIDFacade legoID;
	private LEGOIDCallbackHandler callbackHandler;
	private string xMinStr;
	private string yMinStr;
	private string widthStr;
	private string heightStr;
	private float xMinFloat;
	private float yMinFloat;
	private float widthFloat;
	private float heightFloat;

	private string localizationString;
	private string endpointTest = ENDPOINT_CALL_DEFAULT_PATH;
	private string experience;
	private string endpointConfiguratorPath = String.Empty;
	private string endpointCallPath = String.Empty;

	// Use this for initialization
	void Start () {
	legoID = LEGOIDFacade.Instance;

	// An empty stored value counts as unset, so the config default is used and also written back.
	// The call path is only saved when "Apply endpoint change" is pressed.
	endpointConfiguratorPath = PlayerPrefs.GetString(ENDPOINT_CONFIG_PATH_KEY);
	if (String.IsNullOrEmpty(endpointConfiguratorPath)) {
	    endpointConfiguratorPath = CONFIGURATOR_DEFAULT_PATH;
	    PlayerPrefs.SetString(ENDPOINT_CONFIG_PATH_KEY, CONFIGURATOR_DEFAULT_PATH);
	}
	endpointCallPath = PlayerPrefs.GetString(ENDPOINT_CALL_KEY);
	// Until a call path is stored, endpointTest keeps its field default, which the text box shows.
	if (String.IsNullOrEmpty(endpointCallPath)) {
	    endpointCallPath = ENDPOINT_CALL_DEFAULT_PATH;
	} else {
		endpointTest = endpointCallPath;
	}

	debugger = GetComponent<ScreenDebug>();
	boxStyle = new GUIStyle();
	boxStyle.normal.textColor = Color.white;
	
	callbackHandler = GetComponent<LEGOIDCallbackHandler>();
	// The strings back the text fields while the floats remember the last applied values. A text
	// field that later fails to parse falls back to its float.
	xMinStr = callbackHandler.xMin + string.Empty;
	yMinStr = callbackHandler.yMin + string.Empty;
	widthStr = callbackHandler.width + string.Empty;
	heightStr = callbackHandler.height + string.Empty;
	
	xMinFloat = callbackHandler.xMin;
	yMinFloat = callbackHandler.yMin;
	widthFloat = callbackHandler.width;
	heightFloat = callbackHandler.height;
	
	experience = callbackHandler.experience;
	}

	/// <summary>
	/// Quits the application when Escape is pressed.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}
	}

	/// <summary>
	/// Unity calls OnGUI several times per frame, once per GUI event. Each text control's return
	/// value is assigned back on every pass; otherwise typed edits would be discarded.
	/// </summary>
	void OnGUI(){
		// Draw the background image
		GUI.DrawTexture (new Rect (0f, 0f, Screen.width, Screen.height), background);

		// Display user interface
		if (GUI.Button (new Rect (10f, 35f, 200f, 50f), "Show Log In")) {
			legoID.LogIn();

		}
		// This button sends to endpointTest, not to the text in the Call Endpoint box. Edits there
		// have no effect until "Apply endpoint change" copies them over.
		if (GUI.Button (new Rect (220f, 35f, 200f, 50f), "Call endpoint")) {
			// API Call example
			legoID.GetRequest(endpointTest, "application/json");
		}
		if (GUI.Button (new Rect (430f, 35f, 200f, 50f), "Authenticate")) {
			legoID.GetCurrentUser();
		}
		if (GUI.Button (new Rect (10f, 95f, 200f, 50f), "Show Sign Up")) {
			legoID.SignUp();
		}
		if (GUI.Button (new Rect (220f, 95f, 200f, 50f), "Log out")) {
			legoID.LogOutUser();
		}
		if (GUI.Button (new Rect (430f, 95f, 200f, 50f), "Clear Log")) {
			debugger.ClearLog();
		}

		GUI.Label(new Rect(10f, 160f, 200f, 50f), "Config Endpoint");
		// The 10000 is the maximum text length the area accepts.
		endpointConfiguratorPath = GUI.TextArea (new Rect (150f, 160f, 400f, 25f),endpointConfiguratorPath,10000,boxStyle);
		
		GUI.Label(new Rect(10f, 195f, 200f, 50f), "Call Endpoint");
		endpointCallPath = GUI.TextArea (new Rect (150f, 195f, 400f, 25f),endpointCallPath,10000,boxStyle);

		// The config path is both saved and handed to the facade at once. The call path below is
		// only saved and copied.
		if (GUI.Button (new Rect (10f, 225f, 200f, 50f), "Apply config change")) {
			PlayerPrefs.SetString(ENDPOINT_CONFIG_PATH_KEY, endpointConfiguratorPath);
			legoID.ChangeEndpointConfig(endpointConfiguratorPath);
		}
		if (GUI.Button (new Rect (220f, 225f, 200f, 50f), "Apply endpoint change")) {
			PlayerPrefs.SetString(ENDPOINT_CALL_KEY, endpointCallPath);
			endpointTest = endpointCallPath;
		}

		
		GUI.Label(new Rect(10f, 290f, 200f, 50f), "Screen Rect:");
		// Each field accepts at most 10 characters.
		xMinStr = GUI.TextField(new Rect(150f, 290f, 25f, 25f), xMinStr, 10, boxStyle);
		yMinStr = GUI.TextField(new Rect(225f, 290f, 25f, 25f), yMinStr, 10, boxStyle);
		widthStr = GUI.TextField(new Rect(300f, 290f, 25f, 25f), widthStr, 10, boxStyle);
		heightStr = GUI.TextField(new Rect(375f, 290f, 25f, 25f), heightStr, 10, boxStyle);
		
		GUI.Label(new Rect(10f, 350f, 200f, 50f), "Experience:");
		experience = GUI.TextField(new Rect(150f, 350f, 70f, 25f), experience, 25, boxStyle);
		
		
		// Example: with width "300" and xMin "abc", the handler's width becomes 300. The xMin box
		// reverts to its last good float, such as "0". SetScreenLocation still runs when every
		// field failed, using the unchanged values.
		if (GUI.Button (new Rect (10f, 390f, 200f, 50f), "Apply Rect change")) {
			// An entry that does not parse reverts the text box to the last good value.
			float parsed;
			if(float.TryParse(xMinStr, out parsed)){
				// The chained assignment keeps the handler and the float copy equal, so a later
				// revert restores exactly what was applied.
				callbackHandler.xMin = xMinFloat = parsed;
			}else{
				xMinStr = xMinFloat + string.Empty;
			}
			
			if(float.TryParse(yMinStr, out parsed)){
				callbackHandler.yMin = yMinFloat = parsed;
			}else{
				yMinStr = yMinFloat + string.Empty;
			}
			
			if(float.TryParse(widthStr, out parsed)){
				callbackHandler.width = widthFloat = parsed;
			}else{
				widthStr = widthFloat + string.Empty;
			}
			
			if(float.TryParse(heightStr, out parsed)){
				callbackHandler.height = heightFloat = parsed;
			}else{
				heightStr = heightFloat + string.Empty;
			}
			
			callbackHandler.SetScreenLocation();
		}
		
		// The handler gets the new experience before SetExperienceAndEndpoint is called.
		if (GUI.Button (new Rect (430f, 390f, 200f, 50f), "Apply experience change")) {
			callbackHandler.experience = experience;
			callbackHandler.SetExperienceAndEndpoint();
		}
		
		// Subtracting the button size from the screen size keeps the button anchored to the
		// bottom-right corner at any resolution.
		if (GUI.Button (new Rect (Screen.width-200, Screen.height-50, 200f, 50f), "Back to test menu")) {
			Application.LoadLevel("TestMain");
		}
		
		if (GUI.Button (new Rect (0, Screen.height-50, 200f, 50f), "Close Windows")) {
			legoID.CloseNativeWindow();
		}
	}

}
