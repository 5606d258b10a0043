using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// The project's logging front: each method hands on to the engine's Debug. The LOGGING_* symbols at the call
/// switch them, so a file that does not define LOGGING_INFO drops its Log calls.
/// </summary>
public static class Debug
{
	[Conditional("LOGGING_INFO")]
	public static void Log(object message) { UnityEngine.Debug.Log(message); }

	[Conditional("LOGGING_WARNING")]
	public static void LogWarning(object message) { UnityEngine.Debug.LogWarning(message); }

	[Conditional("LOGGING_WARNING")]
	public static void LogWarning(object message, UnityEngine.Object context) { UnityEngine.Debug.LogWarning(message, context); }

	[Conditional("LOGGING_ERROR")]
	public static void LogError(object message) { UnityEngine.Debug.LogError(message); }

	[Conditional("LOGGING_ERROR")]
	public static void LogException(Exception exception) { UnityEngine.Debug.LogException(exception); }

	[Conditional("LOGGING_ERROR")]
	public static void LogFatal(object message, UnityEngine.Object context) { UnityEngine.Debug.LogError("Fatal: " + message, context); }

	public static void Break() { UnityEngine.Debug.Break(); }

	public static void DrawRay(Vector3 start, Vector3 dir, Color color) { UnityEngine.Debug.DrawRay(start, dir, color); }

	public static void DrawLine(Vector3 start, Vector3 end, Color color) { UnityEngine.Debug.DrawLine(start, end, color); }
}
