/*
 * Receives the callbacks LEGOIDFacade is set up to deliver: each is a call to a public method
 * here, most with one string argument. The handler turns them into log output, stored login data
 * and Messenger broadcasts. Init gives the facade this GameObject's name and the methodName list,
 * then the window rectangle, then the experience and endpoint pair. Login and current-user replies
 * replace logInInformation, which LogInName and Authenticated read under its Data object. Request
 * replies are parsed as XML and rebroadcast as response and checksum strings. LegoIDManager and
 * LegoIDOnCityLoaded react to the LegoIDLoginComplete, LegoIDLogoutComplete and
 * AuthenticationComplete events raised here.
 */
#define LOGGING_INFO
using UnityEngine;
using System;
using System.Xml;

public class LEGOIDCallbackHandler : IndestructibleSingletonBehaviour<LEGOIDCallbackHandler> {
	/// <summary>
	/// Value i names the callback at position i of methodName, from 0 through 38; TYPES, 39, equals
	/// the number of entries in that list.
	/// </summary>
	private enum CALLBACK_TYPES{
		LOG_IN_JSON_UPDATE = 0,
		LOG_IN_FAILED = 1,
		CANCEL_LOGIN = 2,
		REGISTER_COMPLETE = 3,
		REGISTER_PROCESS_FAILED = 4,
		CANCEL_REGISTER_PROCESS = 5,
		LOG_IN_STARTED = 6,
		LOG_IN_FINISHED_LOAD = 7,
		REGISTER_STARTED = 8,
		REGISTER_FINISHED_LOAD = 9,
		SET_UP_ENDPOINT_COMPLETE = 10,
		SET_UP_ENDPOINT_FAILED = 11,
		CANCEL_SET_UP_ENDPOINT = 12,
		LOG_OUT_JSON_UPDATE = 13,
		LOG_OUT_FAILED = 14,
		CANCEL_LOG_OUT = 15,
		CURRENT_USER = 16,
		CURRENT_USER_FAILED = 17,
		CANCEL_CURRENT_USER = 18,
		GET_REQUEST_UPDATE = 19,
		GET_REQUEST_FAILED = 20,
		CANCEL_GET_REQUEST = 21,
		POST_REQUEST_UPDATE = 22,
		POST_REQUEST_FAILED = 23,
		CANCEL_POST_REQUEST = 24,
		POST_FILE_REQUEST_UPDATE = 25,
		POST_FILE_REQUEST_FAILED = 26,
		CANCEL_POST_FILE_REQUEST = 27,
		GENERIC_POST_REQUEST_UPDATE = 28,
		GENERIC_POST_REQUEST_FAILED = 29,
		CANCEL_GENERIC_POST_REQUEST = 30,
		GENERIC_WEB_VIEW_LOAD_STARTED = 31,
		GENERIC_WEB_VIEW_LOAD_COMPLETE = 32,
		GENERIC_WEB_VIEW_ERROR = 33,
		GET_TEXTS_UPDATE = 34,
		GET_TEXTS_FAILED = 35,
		SESSION_ID_UPDATE = 36,
		NO_SESSION_ID = 37,
		CANCEL_ALL = 38,
		TYPES = 39
	}
	
	/// <summary>
	/// PlayerPrefs key that SetExperienceAndEndpoint reads when endpointPath is null or empty.
	/// </summary>
	private const string ENDPOINT_CONFIG_KEY = "configEndpoint";
	/// <summary>
	/// Holds the last parsed login or current-user reply. It is null until LEGOIDLogInUpdate or
	/// LEGOIDCurrentUser runs, and LogInName and Authenticated read it.
	/// </summary>
	private JsonObject logInInformation;
    /// <summary>
    /// LegoIDManager.InitConfig sets this before calling Init; when it is null or empty, the stored
    /// PlayerPrefs value is used instead.
    /// </summary>
    public string endpointPath;
    /// <summary>
    /// Becomes true only in LEGOIDSetupUpEndpointComplete and is never reset in this class.
    /// </summary>
    public bool isReady = false;

	/// <summary>
	/// Passed to the facade in InitCallbacks, in CALLBACK_TYPES order. Each entry spells a public
	/// method of this class exactly, including LEGOIDLogInStared and LEGOIDSetupUpEndpointComplete.
	/// Renaming or reordering a method therefore means editing this list to match.
	/// </summary>
	private string[] methodName = new string[] {"LEGOIDLogInUpdate",
												"LEGOIDLoginFailed",
												"LEGOIDLogInCanceled",
												"LEGOIDRegisterComplete",
												"LEGOIDRegisterFailed",
												"LEGOIDRegisterCanceled",
												"LEGOIDLogInStared",
												"LEGOIDLogInFinishLoad",
												"LEGOIDRegisterStarted",
												"LEGOIDRegisterFinishLoad",
												"LEGOIDSetupUpEndpointComplete",
												"LEGOIDSetUpEndpointFailed",
												"LEGOIDSetUpEndpointCanceled",
												"LEGOIDLoggedOut",
												"LEGOIDLogOutFailed",
												"LEGOIDLogOutCanceled",
												"LEGOIDCurrentUser",
												"LEGOIDCurrentUserFailed",
												"LEGOIDCurrentUserCanceled",
												"LEGOIDGetRequestUpdate",
												"LEGOIDGetRequestFailed",
												"LEGOIDGetRequestCanceled",
												"LEGOIDPostRequestUpdate",
												"LEGOIDPostRequestFailed",
												"LEGOIDPostRequestCanceled",
												"LEGOIDPostFileRequestUpdate",
												"LEGOIDPostFileRequestFailed",
												"LEGOIDPostFileRequestCanceled",
												"LEGOIDGenericPostRequestUpdate",
												"LEGOIDGenericPostRequestFailed",
												"LEGOIDGenericPostRequestCanceled",
												"LEGOIDGenericViewLoadStarted",
												"LEGOIDGenericViewLoadComplete",
												"LEGOIDGenericViewError",
												"LEGOIDGetTextsUpdate",
												"LEGOIDGetTextsFailed",
												"LEGOIDSessionIDUpdate",
												"LEGOIDNoSessionID",
												"LEGOIDCancelAllRequests"};
	
	/// <summary>
	/// The four fields below form the Rect handed to SetUpLocation. Their Range attributes keep
	/// each one between 0 and 1, and with the defaults the rectangle spans 0.25 to 0.75 on both
	/// axes.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float xMin = 0.25f;
	[Range(0.0f, 1.0f)]
	public float yMin = 0.25f;
	[Range(0.0f, 1.0f)]
	public float width = 0.5f;
	[Range(0.0f, 1.0f)]
	public float height = 0.5f;
	
	/// <summary>
	/// Experience name sent together with the endpoint path in SetExperienceAndEndpoint.
	/// </summary>
	public string experience = "MyCity";
	
	void Start() {
	}
	
	/// <summary>
	/// Empty until a login or current-user reply has been stored; after that, the raw Data.UserName
	/// value of that reply.
	/// </summary>
	public string LogInName {
		
		get {
			if (logInInformation != null) {
				return ((JsonValue)logInInformation["Data"]["UserName"]).GetRaw();
			} else {
				return string.Empty;
			}
		}
		
	}
	
	/// <summary>
	/// False until a reply is stored, then whatever GetAsBool writes for Data.Authenticated. A
	/// logout leaves it unchanged until a later current-user reply replaces the data.
	/// </summary>
	public bool Authenticated {
		
		get {
			if (logInInformation != null) {
				
				bool authenticated;
                ((JsonValue)logInInformation["Data"]["Authenticated"]).GetAsBool(out authenticated);
				return authenticated;
				
			} else {
				return false;
			}
		}
		
	}
	
	/// <summary>
	/// The reply is stored before LegoIDLoginComplete is broadcast, so
	/// LegoIDManager.onLoginComplete reads the new Authenticated value. The deposit button is
	/// enabled whether or not anything listens.
	/// </summary>
	public void LEGOIDLogInUpdate(string json) {
		// Close native window
		LEGOIDFacade.Instance.CloseNativeWindow();
		// Save log in information
		logInInformation = JSonParser.Parse(json);
 		Messenger.Broadcast("LegoIDLoginComplete");
		Messenger<bool>.Broadcast("SetDepositButtonState", true, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDLoginFailed(string error) {
		Debug.Log(error);
	}
	
	public void LEGOIDLogInCanceled(string message) {
		Debug.Log("Log in canceled with message: " + message);
	}
	
	public void LEGOIDRegisterComplete() {
		Debug.Log("Signup complete");
		// Close Native window
		LEGOIDFacade.Instance.CloseNativeWindow();
	}
	
	public void LEGOIDRegisterFailed(string error) {
		Debug.Log(error);
	}
	
	public void LEGOIDRegisterCanceled(string message) {
		Debug.Log("Register cancel status: " + message);
	}
	
	public void LEGOIDLogInStared() {
		Debug.Log("Log In started");
	}
	
	/// <summary>
	/// Besides logging, this turns the collision mask off once the login view has loaded; nothing
	/// in this class turns it back on.
	/// </summary>
	public void LEGOIDLogInFinishLoad() {
		Debug.Log("Log In finish load");
		Messenger<bool>.Broadcast("SetCollisionMask", false, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDRegisterStarted() {
		Debug.Log("Register started");
	}
	
	public void LEGOIDRegisterFinishLoad() {
		Debug.Log("Register finish load");
	}
	
	public void LEGOIDSetupUpEndpointComplete() {
		Debug.Log("Endpoint set up");
		// Marks the endpoint as configured and then notifies any listeners; the failure and cancel
		// callbacks leave isReady as it was.
		isReady = true;
		Messenger.Broadcast("EndpointsSetupComplete", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDSetUpEndpointFailed(string error) {
		Debug.Log("Endpoint set up failed with error message: " + error);
	}
	
	public void LEGOIDSetUpEndpointCanceled(string status) {
		Debug.Log("Endpoint set up canceled with status: " + status);
	}
	
	/// <summary>
	/// The parsed logout reply is only printed and logInInformation keeps the previous user's data.
	/// LegoIDManager answers LegoIDLogoutComplete by requesting the current user again.
	/// </summary>
	public void LEGOIDLoggedOut(string json) {
		// Deal with the data
		JsonObject deserializedJSON = JSonParser.Parse(json);
		deserializedJSON.Print();
		Messenger.Broadcast("LegoIDLogoutComplete");
	}
	
	public void LEGOIDLogOutFailed(string error) {
		Debug.Log("Log out failed with error: " + error);
	}
	
	public void LEGOIDLogOutCanceled(string status) {
		Debug.Log("Log out canceled with status: " + status);
	}
	
	/// <summary>
	/// Replaces the stored data and copies Data.PublicUserId into User.instance.userId. Only then
	/// does it broadcast AuthenticationComplete, which LegoIDManager and LegoIDOnCityLoaded handle
	/// by reading Authenticated.
	/// </summary>
	public void LEGOIDCurrentUser(string currentUser) {
		Debug.Log("Current user information: " + currentUser);
		logInInformation = JSonParser.Parse(currentUser);
		Debug.Log("isAuthenticate " + Authenticated);
        User.instance.userId = ((JsonValue)logInInformation["Data"]["PublicUserId"]).GetRaw();
        Messenger.Broadcast("AuthenticationComplete");
	}
	
	public void LEGOIDCurrentUserFailed(string error) {
		Debug.Log("Current user information request failed with error: " + error);
	}
	
	public void LEGOIDCurrentUserCanceled(string status) {
		Debug.Log("Current user information request canceled with status: " + status);
	}
	
	public void LEGOIDGetRequestUpdate(string data) {
		XmlDocument xmlDocument = new XmlDocument();
		// A null resolver stops LoadXml from fetching external DTDs or entities named in the
		// reply.
		xmlDocument.XmlResolver = null;
		try {
			xmlDocument.LoadXml(data);
			// Only the first response element and the first checksum element are passed on. Only
			// XmlException is caught, so any other exception from this block reaches the caller.
			XmlNodeList responseLst = xmlDocument.GetElementsByTagName(LegoIDServices.RESPONSE);
			XmlNodeList checksumLst = xmlDocument.GetElementsByTagName(LegoIDServices.CHECKSUM);
			Messenger<string,string>.Broadcast("GetRequestComplete", responseLst[0].InnerXml, checksumLst[0].InnerXml);
		} catch (XmlException) {
			Debug.Log("The get request response data is not XML");
		}
		
	}
	
	public void LEGOIDGetRequestFailed(string error) {
		Debug.Log("Get request failed with error: " + error);
		// Get, post, post-file and generic post failures all broadcast the same RequestFail event
		// carrying the raw error, with no listener required.
		Messenger<string>.Broadcast("RequestFail", error, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDGetRequestCanceled(string status) {
		Debug.Log("Get request canceled with status: " + status);
	}
	
	/// <summary>
	/// Parses the reply the same way as LEGOIDGetRequestUpdate and sends the result under the same
	/// GetRequestComplete event name.
	/// </summary>
	public void LEGOIDPostRequestUpdate(string data) {
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try {
			xmlDocument.LoadXml(data);
			XmlNodeList responseLst = xmlDocument.GetElementsByTagName(LegoIDServices.RESPONSE);
			XmlNodeList checksumLst = xmlDocument.GetElementsByTagName(LegoIDServices.CHECKSUM);
			Messenger<string,string>.Broadcast("GetRequestComplete", responseLst[0].InnerXml, checksumLst[0].InnerXml);
		} catch (XmlException) {
			Debug.Log("The post request response data is not XML");
		}
		
	}
	
	public void LEGOIDPostRequestFailed(string error) {
		Debug.Log("Post request failed with error: " + error);
		Messenger<string>.Broadcast("RequestFail", error, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDPostRequestCanceled(string status) {
		Debug.Log("Post request canceled with status: " + status);
	}
	
	/// <summary>
	/// Only logs the data and prints the parsed reply. Any exception, parse errors included, is
	/// caught here and its stack trace logged.
	/// </summary>
	public void LEGOIDPostFileRequestUpdate(string data) {
		try {
			Debug.Log(data);
			JsonObject deserializedJSON = JSonParser.Parse(data);
			deserializedJSON.Print();
		} catch (Exception exception) {
			Debug.Log(exception.StackTrace);
		}
	}
	
	/// <summary>
	/// Parses the reply like LEGOIDGetRequestUpdate but broadcasts GenericPostRequestComplete
	/// instead.
	/// </summary>
	public void LEGOIDGenericPostRequestUpdate(string data) {
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		try {
			xmlDocument.LoadXml(data);
			XmlNodeList responseLst = xmlDocument.GetElementsByTagName(LegoIDServices.RESPONSE);
			XmlNodeList checksumLst = xmlDocument.GetElementsByTagName(LegoIDServices.CHECKSUM);
			Messenger<string,string>.Broadcast("GenericPostRequestComplete", responseLst[0].InnerXml, checksumLst[0].InnerXml);
		} catch (XmlException) {
			Debug.Log("The get request response data is not XML");
		}
	}
	
	public void LEGOIDGenericPostRequestFailed(string error) {
		Debug.Log("Generic post request failed with error: " + error);
		Messenger<string>.Broadcast("RequestFail", error, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDGenericPostRequestCanceled(string status) {
		Debug.Log("Generic post request canceled with status: " + status);
	}
	
	public void LEGOIDPostFileRequestFailed(string error) {
		Debug.Log("Post files request failed with error: " + error);
		Messenger<string>.Broadcast("RequestFail", error, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void LEGOIDPostFileRequestCanceled(string status) {
		Debug.Log("Post files request canceled with status: " + status);
	}
	
	public void LEGOIDGenericViewLoadStarted() {
		Debug.Log("Generic view Load Started");
	}
	
	public void LEGOIDGenericViewLoadComplete() {
		Debug.Log("Generic view Load Complete");
	}
	
	public void LEGOIDGenericViewError(string message) {
		Debug.Log("Generic View failed loading with error: " + message);
	}
	
	/// <summary>
	/// Logs the raw message, then HeaderTexts.LogoutText taken from it; none of the texts are kept.
	/// </summary>
	public void LEGOIDGetTextsUpdate(string keyValueJson) {
		Debug.Log("Json message: " + keyValueJson);
		
		JsonObject deserializedKeyValueJSON = JSonParser.Parse(keyValueJson);
		
		Debug.Log(((JsonValue)deserializedKeyValueJSON["HeaderTexts"]["LogoutText"]).GetRaw());
		
	}
	
	public void LEGOIDGetTextsFailed(string errorMessage) {
		Debug.Log("Get text calls failed with the error message " + errorMessage);
	}
	
	/// <summary>
	/// The session id is only logged, not stored.
	/// </summary>
	public void LEGOIDSessionIDUpdate(string ssid) {
		Debug.Log("Session ID is: " + ssid);
		
	}
	
	public void LEGOIDNoSessionID() {
		Debug.Log("No session id");
	}
	
	public void LEGOIDCancelAllRequests(string status) {
		Debug.Log("All calls canceled with status: " + status);
	}
	
	/// <summary>
	/// Runs in this order: the callback target first, then the window rectangle, then the
	/// configuration call. That call's result comes back through LEGOIDSetupUpEndpointComplete or
	/// LEGOIDSetUpEndpointFailed.
	/// </summary>
	public void Init() {
		
        InitCallbacks();
		
		SetScreenLocation();
		
		SetExperienceAndEndpoint();
	}
	
	public void InitCallbacks() {
		// The target handed to the facade is this GameObject's name plus methodName, so renaming
		// the GameObject changes where callbacks are addressed.
		LEGOIDFacade.Instance.SetUpCallbackParameters(gameObject.name, this.methodName);
	}
	
	public void SetScreenLocation()
	{
		LEGOIDFacade.Instance.SetUpLocation(new Rect(xMin, yMin, width, height));
	}
	
	public void SetExperienceAndEndpoint()
	{	
		// Example: if endpointPath is null or "", PlayerPrefs configEndpoint is used, and that
		// returns an empty string when the key was never saved.
		string path = !String.IsNullOrEmpty(endpointPath) ? endpointPath : PlayerPrefs.GetString(ENDPOINT_CONFIG_KEY);
		LEGOIDFacade.Instance.SetUpConfigurationURLAndExperience(experience, path);
	}
}
