/*
 * Holds an Image target, a sprite list and an image count defaulting to four for an on-screen
 * blood splat; each method body here is empty, so calls change nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BloodSplatEffectOnScreen : MonoBehaviour
{
    public Image bloodSplatImage;

    private int _unitHealth;
    private int _textureIndex;
    public List<Sprite> textures = new List<Sprite>();
    public int totalImagesCount = 4;

    private void Awake()
    {
    }

    private void OnDisable()
    {
    }

    private void LateUpdate()
    {
    }

    public void SetBloodSplatImage(int currentHealth)
    {
    }

    public void LoadTextures()
    {
    }

    public void UnloadTextures()
    {
    }
}
