/*
 * Swaps each child sprite, every late update, for the same-named sprite from a Resources sprite
 * sheet, so animations that set sprites get reskinned afterward.
 */
using System;
using UnityEngine;

public class ReskinAnimation : MonoBehaviour
{
    private SpriteRenderer[] renderers;
    public string SpriteSheetName;
    private Sprite[] subSprites;

    private void Awake()
    {
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }

    private void LateUpdate()
    {
        // The sheet loads on the first frame only and is then cached.
        if (subSprites == null)
            subSprites = Resources.LoadAll<Sprite>(SpriteSheetName);

        foreach (var renderer in renderers)
        {
            string spriteName = renderer.sprite.name;
            Sprite newSprite = Array.Find(subSprites, item => item.name == spriteName);
            // Sprites with no same-named entry in the sheet stay unchanged.
            if (newSprite)
                renderer.sprite = newSprite;
        }
    }
}
