/*
 * Web trigger that marks overlapping characters as in the web and loses strength while they move,
 * fading its sprite and destroying itself when strength reaches zero.
 */
using UnityEngine;
using PartaGames.Injection;

public class SpiderWeb : MonoBehaviour
{
    [GetComponent]
    SpriteRenderer sr;

    float strength = 2f;

    void Awake()
    {
        ExtendedMonoBehaviour.Inject(this);
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        BaseCharacterLogic c = collision.gameObject.GetComponent<BaseCharacterLogic>();

        if (c != null)
        {
            c.inWeb = true;
            if (Mathf.Abs(c.GetVelocity().magnitude) > 0.1f)
            {
                strength -= Time.deltaTime;   
            }
            if (strength <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        // Alpha is strength divided by the starting 2, so a strength of 1 gives half opacity.
        sr.color = new Color(1, 1, 1, strength / 2);
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        
    }
}
