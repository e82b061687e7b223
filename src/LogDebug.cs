/*
 * Wraps Unity's Debug logging and line-drawing calls behind one shared switch, so every log,
 * warning, error, line and ray is dropped while logsEnabled is false. Assert ignores the switch
 * and throws whenever its condition is false.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Logging class. Used to implement the logging API.
/// </summary>
public static class LogDebug {

    /// <summary>
    /// Public and writable, so any caller can mute or restore output at run time.
    /// </summary>
    public static bool logsEnabled = true;

    public static void Log(object message)
    {
        if (logsEnabled)
        {
            Debug.Log(message);
        }
    }

    public static void Log(object message, UnityEngine.Object context)
    {
        if (logsEnabled)
        {
            Debug.Log(message, context);
        }
    }

    public static void LogError(object message)
    {
        if (logsEnabled)
        {
            Debug.LogError(message);
        }
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        if (logsEnabled)
        {
            Debug.LogError(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        if (logsEnabled)
        {
            // ToString is called here, so a null message throws, unlike Log and LogError.
            Debug.LogWarning(message.ToString());
        }
    }

    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (logsEnabled)
        {
            Debug.LogWarning(message.ToString(), context);
        }
    }
    /// <summary>
    /// With [Optional] and no default value, an omitted color arrives as default(Color), every
    /// channel zero.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, [Optional] Color color,
			float duration = 0.0f, bool depthTest = true)
    {
        if (logsEnabled)
        {
            Debug.DrawLine(start, end, color, duration, depthTest);
        }
    }
    
    public static void DrawRay(Vector3 start, Vector3 dir,  [Optional]Color color,
        float duration = 0.0f, bool depthTest = true)
    {
        if (logsEnabled)
        {
            // The segment runs from start to start plus dir.
            Debug.DrawRay(start, dir, color, duration, depthTest);
        }
    }

    public static void Assert(bool condition)
    {
        if (!condition)
        {
            // Thrown with no message, so only the stack trace shows where it failed.
            throw new Exception();
        }
    }
}
