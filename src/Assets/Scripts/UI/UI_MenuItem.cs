/*
 * Base class for menu buttons. It connects the Button click to the abstract OnClickButton and the
 * click sound. On enable it hides the graphic, waits until the end of the frame, and records the
 * resting position. It then optionally slides in from 300 units right after TimeOffset seconds
 * before showing the graphic. Hovering selects the item, and selecting plays a highlight sound
 * except when suppressed once.
 */
using DG.Tweening;

using System.Collections;

using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class UI_MenuItem : MonoBehaviour, IPointerEnterHandler, ISelectHandler, IMoveHandler
{
    public GameObject DemoVersionOverlay;

    public bool DisableInDemoVersion;

    private Animator animator;


    [Tooltip("Mark this as a back button")] public bool BackButton;

    /// <summary>
    /// When set through SetFirstTimeSelected, the next OnSelect skips its sound and
    /// OnButtonSelected one time, such as for a default selection.
    /// </summary>
    private bool firstTimeSelected;

    /// <summary>
    /// Becomes true only when the first SetOriginalPosition run finishes, so listeners and position
    /// capture happen once.
    /// </summary>
    private bool initialized;

    private Vector3 originalPos;

    public AudioClipData OverrideClickSound;

    public string ToolTipString;

    /// <summary>
    /// Delay in real seconds before the slide starts, which lets items enter one after another.
    /// </summary>
    public float TimeOffset { get; set; }

    public virtual void OnMove(AxisEventData eventData)
    {
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        // The guard avoids nested selection calls while the EventSystem is already changing
        // selection.
        if (!EventSystem.current.alreadySelecting)
            EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (firstTimeSelected)
        {
            firstTimeSelected = false;
            return;
        }

        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance
            .ButtonHighlight);
        OnButtonSelected();
    }

    public virtual void Awake()
    {
        animator = GetComponent<Animator>();
        // The graphic stays hidden until its position is set, so it never flashes at the resting
        // spot before sliding.
        GetComponent<Image>().enabled = false;
    }

    protected virtual void OnEnable()
    {
        GetComponent<Image>().enabled = false;
        var textMesh = GetComponentInChildren<TextMeshProUGUI>();
        if (textMesh != null)
        {
            textMesh.enabled = false;
        }

        if (!initialized)
        {
            transform.GetComponent<Button>().onClick.AddListener(OnClickButton);
            transform.GetComponent<Button>().onClick.AddListener(OnPlayClickSound);
        }

        StartCoroutine(SetOriginalPosition());

        // Without an overlay, interactability is left as it is.
        if (DemoVersionOverlay == null) return;

        if (DisableInDemoVersion)
        {
            GetComponent<Button>().interactable = false;
            DemoVersionOverlay.SetActive(true);
        }
        else
        {
            GetComponent<Button>().interactable = true;
            DemoVersionOverlay.SetActive(false);
        }
    }

    private IEnumerator SetOriginalPosition()
    {
        // Waiting until the end of the frame lets layout place the item before its local position
        // is read.
        yield return new WaitForEndOfFrame();

        // Redundant if initialized, the original position will never actually be set because
        // there's a one frame offset.
        if (!initialized)
        {
            originalPos = transform.localPosition;
        }

        if (Animate)
        {
            InitializePositionSequence();
        }

        GetComponent<Image>().enabled = true;

        var textMesh = GetComponentInChildren<TextMeshProUGUI>();
        if (textMesh != null)
        {
            textMesh.enabled = true;
        }

        initialized = true;
    }

    public bool Animate = true;
    /// <summary>
    /// Forward moves from the offset to the original position, and reverse moves from the original
    /// position out to the offset. Disabled items are ignored because they cannot start coroutines.
    /// </summary>
    public void InitializePositionSequence(bool reverse = false)
	{
		if(isActiveAndEnabled == false)
        {
            return;
        }
        // Any running tween on the transform is killed so that two slides do not fight.
        transform.DOKill();

        transform.localPosition = reverse == false ? GetOffsetPosition() : originalPos;

        StartCoroutine(DoButtonPosition(reverse));
    }

    private Vector3 GetOffsetPosition()
    {
        return originalPos + Vector3.right * 300;
    }

    private IEnumerator DoButtonPosition(bool reverse)
    {
        yield return new WaitForSecondsRealtime(TimeOffset);
        if(animator != null)
		{
            animator.SetTrigger("Entry");
        }
        // The 0.2 s ease-out tween uses unscaled time, so it still plays while the game is paused.
        transform.DOLocalMove(reverse == false ? originalPos : GetOffsetPosition(), .2f).SetEase(Ease.OutQuad)
            .SetUpdate(true);
    }

    public void HighlightAnimationEvent()
    {
    }

    public virtual void OnButtonSelected()
    {
    }

    public abstract void OnClickButton();

    public void OnPlayClickSound()
    {
        // The back sound takes priority over any override clip.
        if (BackButton)
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonBack);
            return;
        }

        if (OverrideClickSound?.Clip != null)
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(OverrideClickSound);
        }
        else
        {
            SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.ButtonClick);
        }
    }

    public void SetFirstTimeSelected(bool firstTimeSelected)
    {
        this.firstTimeSelected = firstTimeSelected;
    }
}
