/*
 * Shows kick power as an Image fill. It picks one of three colour sprites by strength and turns on
 * blinking near full power.
 */
using UnityEngine;
using UnityEngine.UI;

public class KickIndicator : MonoBehaviour
{
    public Animator Animator;
    public Image Image;

    public Sprite[] PowerColorings;

    private void OnEnable()
    {
        Image.fillAmount = 0;
    }

    public void UpdatePercentFilled(float percent)
    {
        // A percent of 0–100 maps to a fill of 0–0.5. For example, 60 gives 0.3, which selects the
        // second sprite, and 96 gives 0.48, which starts blinking.
        var amount = percent / 100f / 2f;
        amount = Mathf.Clamp(amount, 0f, .5f);

        if (amount <= .25f)
            Image.sprite = PowerColorings[0];
        else if (amount <= .4f)
            Image.sprite = PowerColorings[1];
        else
            Image.sprite = PowerColorings[2];

        if (amount >= .48f)
            Animator.SetBool("Blinking", true);
        else if (amount > 0f)
            Animator.SetBool("Blinking", false);

        Image.fillAmount = amount;
    }
}
