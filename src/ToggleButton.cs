/*
 * Base class for on/off switches: subclasses supply where the state is stored and which event
 * reports its changes. A click only flips the stored state. The knob moves only when that state's
 * change event calls OnStateChanged, so a subclass that never subscribes never redraws after a
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class ToggleButton : MonoBehaviour, IEventSystemHandler
{
    private const float buttonSwitchSpeed = 0.15f;
    /// <summary>
    /// Knob x positions: -80 when off, -20 when on; the y position is kept.
    /// </summary>
    private const float posOff = -80.0f;
    private const float posOn = -20.0f;

    public Image foreground;
    public Image background;

    public Sprite foregroundOn;
    public Sprite foregroundOff;

    public abstract bool GetState();
    protected abstract void SetState(bool value);
    protected abstract void SubscribeStateChangedEvent();

    public void OnMouseClick()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick, this is SoundButton);
        // The visuals are not changed here; they follow the state-changed event.
        SetState(!GetState());
    }

    void Start()
    {
        // The first draw snaps into place without a tween.
        SetVisualState(false);
        if(background == null)
        {
            background = GetComponent<Image>();
        }
        SubscribeStateChangedEvent();
    }

    protected void OnStateChanged()
    {
        SetVisualState();
    }

    void SetVisualState(bool animate = true)
    {
        Vector2 targetPos;
        if(GetState())
        {
            targetPos = new Vector2 (posOn, foreground.rectTransform.anchoredPosition.y);
        }
        else
        {
            targetPos = new Vector2 (posOff, foreground.rectTransform.anchoredPosition.y);
        }

        if (animate)
        {
            // The sprite swaps only after the 0.15 s slide ends, using the state at that moment.
            LeanTween.move(foreground.rectTransform, targetPos, buttonSwitchSpeed).setOnComplete(delegate{ SetForegroundSprite();});
        }
        else
        {
            foreground.rectTransform.anchoredPosition = targetPos;
            SetForegroundSprite();
        }
    }

    void SetForegroundSprite()
    {
        foreground.sprite = GetState() ? foregroundOn : foregroundOff;
    }
}
