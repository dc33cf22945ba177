/*
 * Shows a popup whose text is the localized translation of the given key, and hides it again when
 * the OK button is pressed.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ErrorPopup : MonoBehaviour
{
    public Text descriptionText;

    public void OpenErrorPopup(string description)
    {
        descriptionText.text = LocalizationManager.GetTranslation(description);
        gameObject.SetActive(true);
    }

    public void OnOkButtonClicked()
    {
        gameObject.SetActive(false);
    }
}
