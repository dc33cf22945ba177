// Stand-in for the minimap plug-in's bl_MiniMapItem: the component that marks an object on the minimap (nothing is drawn).
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
}
