/*
 * Drives a shared screen overlay. BeginOverlaySequence sets the animator's Active flag (true for
 * IN, false for OUT), makes the overlay block raycasts and marks a sequence as running until
 * OnAnimationFinished clears it. IsReady reports that flag, and UI_Ingame refuses to toggle pause
 * while it is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Global : SingletonBehaviour<UI_Global>
{
    public enum OverlaySequenceType
    {
        IN,
        OUT
    }


    public Animator animator;
    private bool isSequenceRunning;
    public Image OverlayImage;
    private OverlaySequenceType type;

    public void BeginOverlaySequence(OverlaySequenceType type)
    {
        if (isSequenceRunning)
        {
            Debug.Log("Trying to start a sequence when one is already running!");
            OnAnimationFinished();
        }

        this.type = type;
        isSequenceRunning = true;
        OverlayImage.raycastTarget = true;

        switch (type)
        {
            case OverlaySequenceType.IN:
                animator.SetBool("Active", true);
                break;
            case OverlaySequenceType.OUT:
                animator.SetBool("Active", false);
                break;
        }
    }

    public void OnAnimationFinished()
    {
        isSequenceRunning = false;
    }

    public bool IsReady()
    {
        return !isSequenceRunning;
    }
}
