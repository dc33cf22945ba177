/*
 * The colors that mark the selected language and every other language.
 */
using UnityEngine;

public partial class SelectLanguageBox
{
    public Color selectedLaguageColor = Color.green;
    public Color otherLanguageColor = Color.white;
}
