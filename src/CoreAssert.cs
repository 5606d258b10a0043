#define LOGGING_WARNING
#define LOGGING_ERROR
#define LOGGING_INFO

using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Every method is Conditional, so unless ASSERT_ENABLED is defined where it is called, the whole
/// call and its argument evaluation are dropped; arguments should carry no needed side effects.
/// </summary>
public static class CoreAssert
{
    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition, UnityEngine.Object context)
    {
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition)
    {
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition, object message)
    {
    }
    
    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition, object message, UnityEngine.Object context)
    {
        if (!condition)
        {
            Debug.LogWarning(message, context);
        }
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition, UnityEngine.Object context)
    {
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition)
    {
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition, object message)
    {
    }
    
    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition, object message, UnityEngine.Object context)
    {
        if (!condition)
        {
            Debug.LogFatal(message, context);
            // Pause only after logging, so the message shows when play stops.
            Debug.Break();
        }
    }
}
