using UnityEngine;

/// <summary>
/// The game's log calls, forwarded to the engine log with an optional tag.
/// </summary>
public static class DebugHelper
{
    public static void Log(object msg, string tag = null)
    {
        Debug.Log(tag == null ? msg : "[" + tag + "] " + msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
