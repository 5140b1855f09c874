/*
 * Shows a count as a row of child images: the first filledAmount images take the SettingsBarItem
 * sprite and the rest take SettingsBarDot. AddFilled and RemoveFilled step the count by one and
 * wrap at either end, and every change repaints the whole row.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsBar : MonoBehaviour
{
    [Header("Sprites")]
    public Sprite SettingsBarItem;
    public Sprite SettingsBarDot;
    private Image[] items;
    private int filledAmount;

    private void Awake()
    {
        if (items == null)
        {
            items = GetComponentsInChildren<Image>();
        }
    }

    public void UpdateFilledItems()
    {
        if (items == null)
        {
            items = GetComponentsInChildren<Image>();
        }

        foreach (var item in items)
        {
            item.sprite = SettingsBarDot;
        }
        for (int i = 0; i < filledAmount; i++)
        {
            items[i].sprite = SettingsBarItem;
        }
    }

    public void AddFilled()
    {
        filledAmount++;
        // A count equal to items.Length is valid and means all are filled; only one more step
        // wraps it to zero, so with 5 images the steps run 4, 5, 0.
        if (filledAmount > items.Length)
        {
            filledAmount = 0;
        }
        UpdateFilledItems();
    }

    public void RemoveFilled()
    {
        filledAmount--;
        if (filledAmount < 0)
        {
            filledAmount = items.Length;
        }
        UpdateFilledItems();
    }

    public int GetFilledAmount()
    {
        return filledAmount;
    }

    public void SetFilledAmount(int filledAmount)
    {
        this.filledAmount = filledAmount;
        UpdateFilledItems();
    }
}
