/*
 * Fills score pips from the left up to the score and hides pips beyond the goal count set in the
 * match settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScores : MonoBehaviour
{
    public Sprite EmptySprite;

    public Sprite ScoredSprite;
    public Image[] ScoreImages;

    private int winConditionNumOfGoals;


    private void OnEnable()
    {
        winConditionNumOfGoals = SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.WinConditionNumOfGoals;
        // Each enable resets the display to zero goals.
        UpdateScores(0);
    }

    public void UpdateScores(int score)
    {
        for (var i = 0; i < ScoreImages.Length; i++)
        {
            ScoreImages[i].sprite = EmptySprite;
            if (i < score)
                ScoreImages[i].sprite = ScoredSprite;

            // For example, 3 goals with 5 images hides indices 3 and 4. Hidden pips are never
            // reactivated here.
            if (i > winConditionNumOfGoals - 1)
                ScoreImages[i].gameObject.SetActive(false);
        }
    }
}
