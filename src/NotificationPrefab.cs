/*
 * References to one news feed item's icons, texts and button, filled in by the code that spawns
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPrefab : MonoBehaviour
{
    public Image notificationIcon;
    public Image watchIcon;
    public Image goIcon;
    public Image loginIcon;
    public Text headingText;
    public Text descriptionText;
    public Text btnText;
    public Button clickBtn;

}
