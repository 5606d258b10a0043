using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the latest log lines on screen, under a test panel. ClearLog empties them.
/// </summary>
public class ScreenDebug : MonoBehaviour
{
	//----------------
	// PRIVATE VARIABLES
	//----------------
	private const int MAX_LINES = 10;
	private List<string> m_lines = new List<string>();

	//----------------
	// PUBLIC METHODS
	//----------------
	public void ClearLog()
	{
		m_lines.Clear();
	}

	//----------------
	// PRIVATE METHODS
	//----------------
	private void OnEnable()
	{
		Application.logMessageReceived += OnLogMessage;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= OnLogMessage;
	}

	private void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		m_lines.Add(condition);
		if (m_lines.Count > MAX_LINES)
		{
			m_lines.RemoveAt(0);
		}
	}

	private void OnGUI()
	{
		for (int i = 0; i < m_lines.Count; i++)
		{
			GUI.Label(new Rect(10f, 450f + 20f * i, Screen.width - 20f, 20f), m_lines[i]);
		}
	}
}
