// Stand-in for the minimap plug-in's bl_MiniMapItem: the component that marks an object on the minimap (nothing is drawn;
// the marker is only shown or hidden).
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public bool isShown = true;

    public void ShowItem() { isShown = true; }

    public void HideItem() { isShown = false; }
}
