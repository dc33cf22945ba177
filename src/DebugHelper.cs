using UnityEngine;

/// <summary>
/// The game's log calls, forwarded to the engine log.
/// </summary>
public static class DebugHelper
{
    public static void Log(object msg)
    {
        Debug.Log(msg);
    }
}
