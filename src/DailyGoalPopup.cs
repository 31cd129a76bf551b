/*
 * Shows the popup for a newly earned daily-goal crown on the current level's pack and pays the
 * three-crown coin reward when the third crown lands. ShowPopup stores the close callback and
 * hands the popup to ViewManager, and Show passes Init, which styles the pack, and AnimCrown to
 * the shared appear helper. AnimCrown flies a large crown into its slot under a screen lock. The
 * lock is released right after landing or, for the third crown, after the pack panel cross-fades
 * to the prize panel and the coins are added. Close and Back go through the disappear helper to
 * AfterClose, which runs the stored callback once.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class DailyGoalPopup : Singleton<DailyGoalPopup>, IPopup
{
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;
    public CanvasGroup packCanvas;
    public CanvasGroup prizeCanvas;
    public Text okText;
    public Text headerText;
    public Text messageText;
    public Text coinsText;
    public RectTransform animCrown;
    public GameObject[] crowns;
    public GameObject[] flashes;
    public PackStyler styler;

    private Action onClose;
    /// <summary>
    /// Seconds for the crown's flight into its slot; the landing callback is delayed by the same
    /// amount.
    /// </summary>
    private float animTime = 0.7f;
    /// <summary>
    /// Seconds for the body to scale back after the landing squash; the prize fade starts twice
    /// this (0.6 s) after landing.
    /// </summary>
    private float shakeTime = 0.3f;

    public String LevelTitle { private get; set; }

    void Awake()
    {
        headerText.font = Singleton<ApplicationController>.inst.ActualFont;
        messageText.font = Singleton<ApplicationController>.inst.ActualFont;
        okText.font = Singleton<ApplicationController>.inst.ActualFont;

        headerText.text = Localization.GetText("game_congratulations");
        messageText.text = Localization.GetText("daily_message");
        okText.text = Localization.GetText("util_ok");
        // The reward label is filled once in Awake, while AnimatePrize reads the config again at
        // the moment it pays.
        coinsText.text = Singleton<ServerConfig>.inst.Config.DailyGoal.ThreeCrownsReward.ToString();
    }

    public void ShowPopup(Action callback = null)
    {
        onClose = callback;
        Singleton<ViewManager>.inst.ShowPopup(this);
    }

    private void Init() 
    {
        styler.SetStyle(Singleton<GameView>.inst.currentLevel.pack, false);
    }

    private void AnimCrown() 
    {
        // Input stays locked from here until the animation chain ends, in either branch of the
        // landing callback.
        ScreenLock.Instance.Activate(false);
        
        packCanvas.alpha = 1;
        prizeCanvas.alpha = 0;

        // GetCrownsForPack already counts the crown being earned, so only slots below count minus
        // one start visible: with 2 crowns, slot 0 shows and slot 1 is the one animated.
        var crownToSet = Singleton<DailyGoal>.inst.GetCrownsForPack(Singleton<GameView>.inst.currentLevel.pack.packId);
        for (int i = 0; i < 3; i++)
        {
            crowns[i].SetActive(i < crownToSet-1);
            flashes[i].SetActive(false);
        }       
        // Slot the flying crown lands in: 1 crown gives slot 0, 3 crowns give slot 2.
        int crownToGet = Singleton<DailyGoal>.inst.GetCrownsForPack(Singleton<GameView>.inst.currentLevel.pack.packId) - 1;

        // The target pose is the slot's parent transform, matched in position and Z rotation.
        Transform crown = crowns[crownToGet].transform.parent;       
        LeanTween.scale(animCrown, Vector3.one, animTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.move(animCrown, crown.localPosition, animTime).setEase(LeanTweenType.easeOutCubic);
        LeanTween.rotateZ(animCrown.gameObject, crown.localRotation.eulerAngles.z, animTime).setEase(LeanTweenType.easeOutCubic);
        // The fade-in takes only the first fifth of the flight, 0.14 s when animTime is 0.7.
        LeanTween.alpha(animCrown, 1, animTime * 0.2f);
        LeanTween.delayedCall(animTime, () => 
        {
            Singleton<AudioController>.inst.PlaySound(SoundType.Success); 
            AnimateShake();
            crowns[crownToGet].SetActive(true);
            flashes[crownToGet].SetActive(true);

            // Puts the flying crown back to its hidden start pose (8x scale, origin, transparent,
            // no rotation) so the next showing flies in from there.
            ResetAnimCrown();

            // Slot 2 is the third crown, the only case that reveals the prize panel and pays
            // coins.
            if (crownToGet == 2)
            {
                LeanTween.delayedCall(shakeTime * 2, AnimatePrize);
            }
            else 
            {
                ScreenLock.Instance.Deactivate(false);
            }            
        });
    }

    private void ResetAnimCrown() 
    {
        LeanTween.scale(animCrown, new Vector3(8, 8, 1), 0f);
        LeanTween.move(animCrown, Vector3.zero, 0f);
        LeanTween.alpha(animCrown, 0, 0f);
        LeanTween.rotateZ(animCrown.gameObject, 0, 0f);
    }

    private void AnimateShake()
    {
        var oldScale = body.localScale;
        // Squashes the body to 95% at once and tweens it back to its old scale, giving a single
        // bump on landing.
        body.localScale = new Vector3(oldScale.x * 0.95f, oldScale.y * 0.95f, 1f);
        LeanTween.scale(body, oldScale, shakeTime);
    }

    private void AnimatePrize()
    {
        // Fades the pack panel out over 0.5 s, then the prize panel in over 0.5 s; coins are added
        // and input unlocked only after both fades finish.
        LeanTween.value(gameObject, 
                        value => SetPrizeAlpha(packCanvas, value), 
                        1, 
                        0, 
                        0.5f).setOnComplete(() => {
                            LeanTween.value(gameObject, 
                                            value => SetPrizeAlpha(prizeCanvas, value), 
                                            0, 
                                            1, 
                                            0.5f)
                                     .setOnComplete(() => 
                                        {
                                            ScreenLock.Instance.Deactivate(false);
                                              Singleton<PlayerProgressManager>.inst.Coins += Singleton<ServerConfig>.inst.Config.DailyGoal.ThreeCrownsReward;
                                        });
                        });
    }

    private void SetPrizeAlpha(CanvasGroup canvas, float value)
    {
        canvas.alpha = value;
    }

    public void Close()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    private void AfterClose()
    {
        // Cleared after running, so a later close without a new ShowPopup calls nothing.
        if (onClose != null)
        {
            onClose();
            onClose = null;
        }
    }

    public void Show()
    {
        PopupBaseUtils.Appear(gameObject, background, tint, body, Init, AnimCrown);
        // Analytics is recorded on every showing, using whatever LevelTitle holds at that moment.
        Singleton<AnalyticsController>.inst.RegisterCrownReceived(LevelTitle);
    }

    public void Hide()
    {
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        // Deregisters from ViewManager before the disappear helper runs, which is handed
        // AfterClose.
        Singleton<ViewManager>.inst.HidePopup(this);
        PopupBaseUtils.Disappear(gameObject, background, tint, AfterClose);
    }
}
