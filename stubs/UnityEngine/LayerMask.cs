// Engine stand-in for UnityEngine.LayerMask: layers by name from one fixed table (Unity's built-in ones and the game's).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Body", "AimDetector", "DeadBody", "crosshair", "GateTrigger", "Landmine", "LandmineSelf"
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers, layerName);
        }
    }
}
