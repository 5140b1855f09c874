/*
 * Lets an object be carried, dropped and thrown. While carried, it is parented to the carrier and
 * its physics is switched off. Dropping returns it to its remembered parent and turns physics back
 * on. The highlight lasts only for frames in which HighlightOn is called. LateUpdate restores the
 * saved color on the first frame without such a call.
 */
using UnityEngine;

public class PickUpable : MonoBehaviour
{
    public Color highlightColor = new Color(1f, 1f, 0.5f);

    private Transform originalParent;
    private Rigidbody2D body;
    private SpriteRenderer spriteRenderer;
    private Color originalColor;
    private bool highlighted;
    private bool highlightedThisFrame;

    private void Awake()
    {
        originalParent = transform.parent;
        body = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void SetOriginalParent(Transform parent)
    {
        originalParent = parent;
    }

    public void PickUp(Transform carrier)
    {
        // When the carrier is also the original parent, the remembered parent is cleared, so a
        // later drop puts the object at the scene root instead of back in the carrier.
        if (originalParent == carrier)
            originalParent = null;

        transform.SetParent(carrier);
        body.velocity = Vector2.zero;
        body.simulated = false;
    }

    public void Throw(Vector2 force)
    {
        // Physics must be back on before the impulse, so Dropped runs first.
        Dropped();
        body.AddForce(force, ForceMode2D.Impulse);
    }

    public void Dropped()
    {
        transform.SetParent(originalParent);
        body.simulated = true;
    }

    public void HighlightOn()
    {
        if (!spriteRenderer)
            return;

        // The original color is saved only on the first highlighted frame, so repeated calls never
        // save the highlight color as the original.
        if (!highlighted)
        {
            originalColor = spriteRenderer.color;
            highlighted = true;
        }

        spriteRenderer.color = highlightColor;
        highlightedThisFrame = true;
    }

    private void LateUpdate()
    {
        // When HighlightOn is called in the same frame before this LateUpdate runs, the highlight
        // survives; otherwise the color reverts.
        if (highlighted && !highlightedThisFrame)
        {
            spriteRenderer.color = originalColor;
            highlighted = false;
        }

        highlightedThisFrame = false;
    }
}
