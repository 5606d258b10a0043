/*
 * Starts the login component and forwards user actions such as login, signup, logout and fetching
 * the current user to LEGOIDFacade. InitConfig must run first: it subscribes to the completion
 * events raised by LEGOIDCallbackHandler on the same GameObject and starts that handler with the
 * given endpoint. The event handlers turn the handler's Authenticated value into UpdateIconState
 * and SetDepositButtonState broadcasts.
 */
#define LOGGING_INFO
using UnityEngine;

public class LegoIDManager : IndestructibleSingletonBehaviour<LegoIDManager> {
	
	private LEGOIDCallbackHandler callBackHandler;
	
	public void InitConfig(string urlConfiguration){
		
		Messenger.AddListener("AuthenticationComplete", onAuthenticationComplete);
		Messenger.AddListener("LegoIDLoginComplete", onLoginComplete);
		Messenger.AddListener("LegoIDLogoutComplete", onLogoutComplete);
		
		// Needs a LEGOIDCallbackHandler on this same GameObject. endpointPath is assigned before
		// Init because Init reads it.
		callBackHandler = GetComponent<LEGOIDCallbackHandler>();
		callBackHandler.endpointPath = urlConfiguration;
		callBackHandler.Init();
	}
	
	void OnDestroy(){
		Messenger.RemoveListener("AuthenticationComplete", onAuthenticationComplete);
		Messenger.RemoveListener("LegoIDLoginComplete", onLoginComplete);
		Messenger.RemoveListener("LegoIDLogoutComplete", onLogoutComplete);
		
	}
	
	public void ShowLogin() {
        // Each of these actions returns silently when Unity reports that the network is not
        // reachable.
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return;
        }
        // The login view opens only while the level named City_Mobile is loaded; in any other
        // level the call does nothing.
        if(UnityEngine.Application.loadedLevelName == "City_Mobile")
        {
            LEGOIDFacade.Instance.LogIn();
        }		
	}
	
	public void ShowSignup() {
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return;
        }
        LEGOIDFacade.Instance.SignUp();		
	}
	
	public void Logout() {
        if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return;
        }
        LEGOIDFacade.Instance.LogOutUser();
	}
	
	public void Authenticate(){
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return;
        }
		LEGOIDFacade.Instance.GetCurrentUser();
	}
	
	private void onAuthenticationComplete(){
		Debug.Log("Authentication complete");
		Messenger<bool>.Broadcast("UpdateIconState", GetComponent<LEGOIDCallbackHandler>().Authenticated);
		Messenger<bool>.Broadcast("SetDepositButtonState", GetComponent<LEGOIDCallbackHandler>().Authenticated);
	}
	
	private void onLoginComplete() {
		Messenger<bool>.Broadcast("UpdateIconState", GetComponent<LEGOIDCallbackHandler>().Authenticated);
		Messenger<bool>.Broadcast("SetDepositButtonState", GetComponent<LEGOIDCallbackHandler>().Authenticated);
	}
	
	private void onLogoutComplete() {
		// Asks for the current user again; that reply, handled by
		// LEGOIDCallbackHandler.LEGOIDCurrentUser, replaces the stored login data. The icon is
		// cleared at once without waiting for it.
		Authenticate();
		Messenger<bool>.Broadcast("UpdateIconState", false);
	}
	
}
