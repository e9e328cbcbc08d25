/*
 * Base class for clickable buttons; subclasses supply OnClick. For WORLD-space buttons, Update
 * calls OnClick when a mouse press hits this object's own 2D collider on the UI layer. isActive
 * gates clicks: it is reset on enable and by Show, and subclasses clear it while they animate.
 * CANVAS-space buttons get no clicks from this class.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public abstract class UIButton : MonoBehaviour
{
    [SerializeField]
    private eBUTTON_SPACE space;

    private Collider2D colliderCached = null;
    protected Animation animationCached = null;
    
    [SerializeField]
    protected bool mute = false;

    /// <summary>
    /// Subclasses clear this during click or hide animations so further clicks are ignored;
    /// OnEnable and Show set it back.
    /// </summary>
    protected bool isActive = true;

    [SerializeField]
    protected eRESERVED_SOUND clickingSound = eRESERVED_SOUND.COMMON_CLICK;

    // Use this for initialization
    protected virtual void Awake()
    {
        colliderCached = GetComponent<Collider2D>();
        animationCached = GetComponent<Animation>();
    }

    protected virtual void OnEnable()
    {
        isActive = true;
    }
               
    // Update is called once per frame
    protected virtual void Update()
    {
        DetectClicking();
    }
    

    public void Show()
    {
        // Stopping coroutines first cancels any hide or click sequence a subclass is still
        // running, which could otherwise disable the object right after it is shown.
        StopAllCoroutines();

        isActive = true;
        gameObject.SetActive(true);
        animationCached.Play();
    }

    private void DetectClicking()
    {
        switch (space)
        {
            case eBUTTON_SPACE.WORLD:
                {
                    // Clicks are ignored while the loading panel or any popup is open.
                    if (UIManager.Instance.IsLoadingPanelOn() || UIPopupDialog.PopupOpened)
                        break;

                    if (Input.GetMouseButtonDown(0) && isActive)
                    {
                        Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        // A zero direction turns the raycast into a point test at the touch
                        // position. The mask 1 << layer index limits hits to the UI layer, and
                        // only a hit on this button's own collider counts.
                        RaycastHit2D hit = Physics2D.Raycast(touchPosition, Vector2.zero, 10.0f, 1 << LayerMask.NameToLayer("UI"));
                        if (hit.collider == colliderCached)
                        {
                            OnClick();
                            break;
                        }
                    }
                }
                break;
            case eBUTTON_SPACE.CANVAS:
                break;
            default:
                break;
        }
    }
    
    public abstract void OnClick();
}
