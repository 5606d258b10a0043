// The scene "City": the boot object LegoID and the game's server, then "City_Mobile" (loaded with `load`) with
// LegoIDOnCityLoaded, LEGOIDScreenRotation and the city UI, whose listeners print what the client broadcasts and
// whose buttons call the services by SendMessage to LegoID.
#define LOGGING_INFO
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterCity()
	{
		Verbs["load"] = a => Application.LoadLevel(a);
		Host.RegisterScene("City", () =>
		{
			GameServer.Start(LegoAPI.instance.primaryKey);
			GameObject legoID = new GameObject("LegoID");
			legoID.AddComponent<LEGOIDCallbackHandler>();
			legoID.AddComponent<LegoIDManager>();
			legoID.AddComponent<LegoIDServices>();
		});
		Host.RegisterScene("City_Mobile", () =>
		{
			new GameObject("CityLoaded").AddComponent<LegoIDOnCityLoaded>();
			new GameObject("ScreenRotation").AddComponent<LEGOIDScreenRotation>().desiredState = SCREEN_ROTATION.LANDSCAPE_AUTO;
			new GameObject("CityUI").AddComponent<CityUI>();
		});
	}
}

public class CityUI : MonoBehaviour
{
	public bool buttons = true;
	List<Action> m_off = new List<Action>();

	void Awake()
	{
		Hear<bool>("UpdateIconState"); Hear<bool>("SetDepositButtonState"); Hear<bool>("TransferResultReceived");
		Hear<bool>("SetCollisionMask"); Hear<int>("StudsDeposited"); Hear("DepositComplete"); Hear("ShowOverlay");
	}

	void Hear<T>(string name)
	{
		Callback<T> c = v => Debug.Log("[ui] " + name + " " + v);
		Messenger<T>.AddListener(name, c);
		m_off.Add(() => Messenger<T>.RemoveListener(name, c));
	}

	void Hear(string name)
	{
		Callback c = () => Debug.Log("[ui] " + name);
		Messenger.AddListener(name, c);
		m_off.Add(() => Messenger.RemoveListener(name, c));
	}

	void OnDestroy() { foreach (Action off in m_off) off(); }

	void OnGUI()
	{
		if (!buttons) return;
		GUI.Label(new Rect(10, 10, 200, 20), "Studs: " + User.instance.GetStuds());
		if (GUI.Button(new Rect(10, 40, 200, 40), "Collect 100 studs")) User.instance.AddStuds(100);
		string[] calls = { "Log In", "ShowLogin", "Sign Up", "ShowSignup", "Log Out", "Logout", "Deposit", "Deposit",
			"Balance", "GetBalance", "Load State", "GetState" };
		for (int i = 0; i < calls.Length; i += 2)
			if (GUI.Button(new Rect(10, 90 + 25 * i, 200, 40), calls[i])) GameObject.Find("LegoID").SendMessage(calls[i + 1]);
		if (GUI.Button(new Rect(220, 40, 200, 40), "Withdraw 50")) GameObject.Find("LegoID").SendMessage("Withdraw", 50);
		if (GUI.Button(new Rect(220, 90, 200, 40), "Save State")) GameObject.Find("LegoID").SendMessage("SetState", "harbour-built");
	}
}
