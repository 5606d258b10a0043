/*
 * On start, checks the current user through LegoIDManager if the LegoID object's services report
 * ready. If that check comes back unauthenticated, it shows the login view; the listener removes
 * itself after running, but only when the LegoID object is found.
 */
using UnityEngine;
using System;

public class LegoIDOnCityLoaded : IndestructibleSingletonBehaviour<LegoIDOnCityLoaded> {
	
	private LegoIDManager manager;
	private LEGOIDCallbackHandler callbackHandler;
	
	void Start() {
		Messenger.AddListener("AuthenticationComplete", onAuthenticationComplete);
		
		GameObject legoID = GameObject.Find ("LegoID");
		if(legoID != null) {
			manager = legoID.GetComponent<LegoIDManager>();
			if(legoID.GetComponent<LegoIDServices>().ready) {
				// If Authenticate throws, the login view is shown instead.
				try {
					manager.Authenticate();
				} catch (Exception) {
					manager.ShowLogin();
				}
			}
		}
	}
	
	private void onAuthenticationComplete() {
		GameObject legoID = GameObject.Find ("LegoID");
		if(legoID != null) {
			manager = legoID.GetComponent<LegoIDManager>();
			callbackHandler = legoID.GetComponent<LEGOIDCallbackHandler>();
			if(!callbackHandler.Authenticated) {
				manager.ShowLogin();
			}
			// Unsubscribes only when the LegoID object was found; otherwise later
			// AuthenticationComplete events run this handler again.
			Messenger.RemoveListener("AuthenticationComplete", onAuthenticationComplete);
		}
	}
}
