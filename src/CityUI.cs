/*
 * Hear adds one logging listener per event name and stores a matching removal in m_off, so
 * OnDestroy takes off exactly what Awake added. OnGUI shows the stud count and the service buttons
 * only while buttons is true. Each service button sends its message to the object named LegoID.
 */
#define LOGGING_INFO
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The city's UI: its listeners log what the identity client broadcasts, and its buttons call the services by
/// SendMessage to LegoID.
/// </summary>
public class CityUI : MonoBehaviour
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public bool buttons = true;

	//----------------
	// PRIVATE VARIABLES
	//----------------
	List<Action> m_off = new List<Action>();

	//----------------
	// PRIVATE METHODS
	//----------------
	void Awake()
	{
		// Four events carry a bool, StudsDeposited carries an int, and DepositComplete and
		// ShowOverlay carry nothing.
		Hear<bool>("UpdateIconState"); Hear<bool>("SetDepositButtonState"); Hear<bool>("TransferResultReceived");
		Hear<bool>("SetCollisionMask"); Hear<int>("StudsDeposited"); Hear("DepositComplete"); Hear("ShowOverlay");
	}

	void Hear<T>(string name)
	{
		Callback<T> c = v => Debug.Log("[ui] " + name + " " + v);
		Messenger<T>.AddListener(name, c);
		// The removal holds the same delegate c, because removing a listener needs the instance
		// that was added.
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
		// The array pairs a button label with the message it sends.
		string[] calls = { "Log In", "ShowLogin", "Sign Up", "ShowSignup", "Log Out", "Logout", "Deposit", "Deposit",
			"Balance", "GetBalance", "Load State", "GetState" };
		for (int i = 0; i < calls.Length; i += 2)
			if (GUI.Button(new Rect(10, 90 + 25 * i, 200, 40), calls[i])) GameObject.Find("LegoID").SendMessage(calls[i + 1]);
		if (GUI.Button(new Rect(220, 40, 200, 40), "Withdraw 50")) GameObject.Find("LegoID").SendMessage("Withdraw", 50);
		// Withdraw sends 50 as its argument, and SetState sends a fixed state string.
		if (GUI.Button(new Rect(220, 90, 200, 40), "Save State")) GameObject.Find("LegoID").SendMessage("SetState", "harbour-built");
	}
}
