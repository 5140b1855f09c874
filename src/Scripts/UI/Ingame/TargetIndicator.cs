/*
 * Steps a kick aim through four fixed angles and turns this widget toward the chosen one.
 * ChangeAngle is fed up/down input each frame and moves an index into the angle table with
 * hold-to-repeat timing, then republishes KickAngle and KickDirection. Any input also shows the
 * widget and refills its show timer, which Update counts down to hide it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TargetIndicator : MonoBehaviour
{
    /// <summary>
    /// Angles in degrees paired with the kick vector. Entries are picked by their position in
    /// enumeration order, so up (a lower index) aims higher and down aims lower.
    /// </summary>
    private readonly Dictionary<float, Vector2> AllowedAnglesWithKickDirection = new Dictionary<float, Vector2> {
        { 45, new Vector2(1, 1) },
        { 22.5f, new Vector2(1, 0.75f) },
        { -22.5f, new Vector2(1, -0.25f) },
        { -45, new Vector2(1, -0.5f) }
    };
    private Animator animator;
    public float ChangeAngleHeldDelay;
    private int currentAngleDictIndex;
    private float heldAngleTime;
    private float KickAngle { get; set; } = 0f;
    public Vector2 KickDirection { get; private set; }
    public float WidgetMaxShowTime;
    private float widgetShowTime;

    private void Awake()
    {
        KickAngle = 0;
        currentAngleDictIndex = 1;
        KickAngle = AllowedAnglesWithKickDirection.Keys.ToList()[currentAngleDictIndex];
        KickDirection = AllowedAnglesWithKickDirection.Values.ToList()[currentAngleDictIndex];
        animator = GetComponent<Animator>();
    }

    public void ChangeAngle(bool up, bool down)
    {
        if (up == false && down == false)
        {
            // Releasing both buttons resets the hold timer, so the next press steps at once
            // instead of waiting out a delay.
            heldAngleTime = 0;
            return;
        }

        animator.SetTrigger("Show");

        widgetShowTime = WidgetMaxShowTime;

        if (up)
        {
            heldAngleTime -= Time.deltaTime;
            // While a button is held, a step happens only when the timer runs out; with
            // ChangeAngleHeldDelay at 0.3, the next step comes about 0.3 s after the last one.
            if (heldAngleTime > 0)
            {
                return;
            }

            currentAngleDictIndex--;

            if (currentAngleDictIndex < 0)
            {
                currentAngleDictIndex = 0;
            }

            heldAngleTime = ChangeAngleHeldDelay;
        }
        else if (down)
        {
            heldAngleTime -= Time.deltaTime;
            if (heldAngleTime > 0)
            {
                return;
            }

            currentAngleDictIndex++;

            if (currentAngleDictIndex >= AllowedAnglesWithKickDirection.Count)
            {
                currentAngleDictIndex = AllowedAnglesWithKickDirection.Count - 1;
            }

            heldAngleTime = ChangeAngleHeldDelay;
        }

        KickAngle = AllowedAnglesWithKickDirection.Keys.ToList()[currentAngleDictIndex];
        KickDirection = AllowedAnglesWithKickDirection.Values.ToList()[currentAngleDictIndex];
    }

    private void Update()
    {
        widgetShowTime -= Time.deltaTime;
        if (widgetShowTime <= 0f)
        {
            animator.SetTrigger("Hide");
        }
        else
        {
            // Each frame this closes 10 × deltaTime of the remaining gap, about a sixth of it at
            // 60 fps.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, 0, KickAngle), 10 * Time.deltaTime);
        }
    }
}
