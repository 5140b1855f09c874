/*
 * Each click on the attached button asks the first PlayerLogic found in the scene to take a bomb;
 * the button is filled in by Inject before the listener is added.
 */
using PartaGames.Injection;
using UnityEngine;
using UnityEngine.UI;

public class BombButton : MonoBehaviour
{
    [GetComponent] private Button button;

    private Text text;

    // Use this for initialization
    void Start()
    {
        this.Inject();

        button.onClick.AddListener(TakeBomb);

        text = GetComponentInChildren<Text>();
    }

    private void TakeBomb()
    {
        FindObjectOfType<PlayerLogic>().TakeBomb();
    }
}
