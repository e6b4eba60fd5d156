/*
 * Writes messages to the Unity log: Debug only in development builds, Warn and Error in every
 * build.
 */
using System;
using UnityEngine;

public class Debugger
{
    public static void Debug(String message)
    {
        if (UnityEngine.Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log(message);
        }
    }
    public static void Warn(String message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
    public static void Error(String message)
    {
        UnityEngine.Debug.LogError(message);
    }
}
