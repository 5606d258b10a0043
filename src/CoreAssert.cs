/*
 * Offers assert helpers that log a warning or a fatal message when a condition is false, with the
 * fatal path also pausing play through Debug.Break. The shorter overloads fill in a default
 * message or a null context and forward to the four-argument forms, which do the checking.
 */
#define LOGGING_WARNING
#define LOGGING_ERROR
#define LOGGING_INFO
// The short overloads hand on to the full ones, so those calls must be kept here too.
#define ASSERT_ENABLED

using System;
using System.Diagnostics;
using UnityEngine;

public static class CoreAssert
{
    /// <summary>
    /// Calls to these methods are removed from any file that does not define ASSERT_ENABLED, so the
    /// condition and message arguments are not evaluated there either.
    /// </summary>
    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition, UnityEngine.Object context)
    {
        Warning(condition, "Assertion failed", context);
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition)
    {
        Warning(condition, "Assertion failed", null);
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Warning(bool condition, object message)
    {
        Warning(condition, message, null);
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
        Fatal(condition, "Assertion failed", context);
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition)
    {
        Fatal(condition, "Assertion failed", null);
    }

    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition, object message)
    {
        Fatal(condition, message, null);
    }
    
    [Conditional("ASSERT_ENABLED")]
    public static void Fatal(bool condition, object message, UnityEngine.Object context)
    {
        if (!condition)
        {
            Debug.LogFatal(message, context);
            // Debug.Break pauses the editor after the message is logged, so the failing frame can
            // be inspected.
            Debug.Break();
        }
    }
}
