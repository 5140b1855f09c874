/*
 * Lets the player cycle the match ball choice with each click and writes every pick straight into
 * the shared match settings held by MatchSettingsCache. The cycle follows BallOption order and
 * wraps after RandomEachRound back to Soccer. The two random choices hide the ball image and show
 * a text label; every other choice shows its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BallSelectionButton : UI_MenuItem
{
    public Image BallImage;
    public Text BallText;
    public Sprite[] BallOptionSprites;
    private BallOption selectedOption;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Steps back one so the OnClickButton call below steps forward again, showing the saved
        // option without changing it.
        selectedOption = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption - 1;
        OnClickButton();
    }

    public override void OnClickButton()
    {
        selectedOption++;

        if (selectedOption > BallOption.RandomEachRound)
        {
            selectedOption = BallOption.Soccer;
        }

        if (selectedOption == BallOption.Random)
        {
            BallImage.enabled = false;
            BallText.enabled = true;
            BallText.text = "?";
            BallText.fontSize = 16;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
            return;
        }

        if (selectedOption == BallOption.RandomEachRound)
        {
            BallImage.enabled = false;
            BallText.enabled = true;
            BallText.text = "?/\n round";
            BallText.fontSize = 10;
            SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
            return;
        }

        BallImage.enabled = true;
        BallText.enabled = false;

        // The enum's integer value is the array index, so each sprite must sit at the index of its
        // BallOption value.
        BallImage.sprite = BallOptionSprites[(int) selectedOption];
        SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.BallOption = selectedOption;
    }
}
