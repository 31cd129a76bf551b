/*
 * Runs the main menu screen: sizes parts of the layout for the screen's content ratio, drives two
 * looping decorative animations while visible, and on start walks a chain of one-time prompts
 * before starting ads and the Play Games login. The chain goes policy, hint exchange, rewards;
 * each step either shows a popup or moves straight to the next, and the public After methods let
 * popups resume it. Show starts the loops and Hide stops them by cancelling every LeanTween tween.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class MainMenu : Singleton<MainMenu>, IView
{
    public GameObject background;
    public GameObject playButton;
    public GameObject settingsButton;
    public GameObject achievementsButton;
    public Image titleLight;
    public RectTransform titleLightMask;
    public PolicyPopup policyPopup;
    public GameObject testWindowBtn;
    public Image[] shineImgs;
    private const float SHINE_TIME = 0.3f;


    // Use this for initialization
    void Awake()
    {
        // Hidden when the build config disables Play Games; SetScale still resizes it.
        achievementsButton.SetActive(!BuildConfigurator.Instance.Common.PlayGamesDisabled);
    }

    void Start()
    {
        // Scale is 0.5625 divided by the content ratio: a ratio of 0.75 gives 0.75, shrinking the
        // light mask by a quarter in both directions.
        var scale = 0.5625f / Singleton<ApplicationController>.inst.ContentRatio;
        titleLightMask.sizeDelta = new Vector2(titleLightMask.sizeDelta.x * scale, titleLightMask.sizeDelta.y * scale);
        SetScale();
        ShowPolicyPopup();
    }

    private void SetScale()
    {
        float scale = 1;
        // Ratios of 0.7 and above shrink all three buttons to 80% of their size; lower ratios
        // leave them unchanged.
        if (Singleton<ApplicationController>.inst.ContentRatio >= 0.7f)
        {
            scale = 0.8f;
        }

        RectTransform button = playButton.GetComponent<RectTransform>();
        button.sizeDelta = new Vector2(button.sizeDelta.x * scale, button.sizeDelta.y * scale);

        button = settingsButton.GetComponent<RectTransform>();
        button.sizeDelta = new Vector2(button.sizeDelta.x * scale, button.sizeDelta.y * scale);

        button = achievementsButton.GetComponent<RectTransform>();
        button.sizeDelta = new Vector2(button.sizeDelta.x * scale, button.sizeDelta.y * scale);
    }

    private void TitleHighlightAnimation()
    {
        // Jumps the light one parent width to the left almost instantly, then sweeps it one parent
        // width to the right over 0.7 s while it is enabled.
        LeanTween.moveLocalX(titleLight.gameObject, -((RectTransform)titleLight.rectTransform.parent).rect.width, .001f).setOnComplete(()=> {
            titleLight.enabled = true;
            LeanTween.moveLocalX(titleLight.gameObject,
                                 ((RectTransform)titleLight.rectTransform.parent).rect.width,
                                 0.7f)
                     .setOnComplete(() =>
                     {
                         titleLight.enabled = false;
                         // Repeats after a random 4 to 10 s; the loop ends when Hide cancels all
                         // tweens.
                         LeanTween.delayedCall(UnityEngine.Random.value * 6.0f + 4.0f, () => TitleHighlightAnimation());
                     });
        });
    }

    private void ShowPolicyPopup()
    {
        // The prefs flag marks the policy as handled; when the build disables the policy it is set
        // without showing anything.
        if (PlayerPrefs.GetInt("policy_popup_shown_", 0) == 0)
        {
            if (BuildConfigurator.Instance.Common.PrivacyPolicyDisabled)
            {
                PlayerPrefs.SetInt("policy_popup_shown_", 1);
            }
            else
            {
                // Returns without continuing the chain or setting the flag; the chain continues
                // when AfterPolicy is called.
                Singleton<ViewManager>.inst.ShowPopup(Singleton<PolicyPopup>.inst);
                return;
            }
        }

        AfterPolicy();
    }

    private void ShowExchangePopup()
    {
        if (Singleton<ApplicationController>.inst.CheckFromHintsToCoins())
        {
            // No callback is passed, so the chain waits for a call to AfterExchange.
            Singleton<TransferHintsPopup>.inst.ShowPopup();
        }
        else
        {
            AfterExchange();
        }
    }

    private void ShowRewardsPopup()
    {
        if (RewardsController.Instance.ShowRewardsPanel())
        {
            // Unlike the other prompts, this popup receives AfterRewards as its close callback.
            Singleton<RewardsPopup>.inst.ShowPopup(AfterRewards);
        }
        else
        {
            AfterRewards();
        }
    }

    public void AfterPolicy()
    {
        ShowExchangePopup();
    }

    public void AfterExchange()
    {
        ShowRewardsPopup();
    }

    public void AfterRewards()
    {
        // End of the start-up chain: ads and Play Games start only after the three prompts are
        // done or skipped.
        Singleton<AdsController>.inst.Init();
        Singleton<PlayGamesController>.inst.LoginPlayGames();
    }

    public void ShowPacks()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        // The packs view opens from the continue-popup callback rather than directly.
        Singleton<PlayerProgressManager>.inst.ShowContinuePopup(() => Singleton<ViewManager>.inst.ShowView(Singleton<PacksMenuView>.inst, false));
    }

    public void ShowSettings()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.inst.ShowView(Singleton<SettingsMenuView>.inst, false);
    }

    public void ShowAchievements()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Singleton<PlayGamesController>.inst.OpenAchievements();
    }

    public void ShowTestWindow()
    {
        Singleton<ViewManager>.inst.ShowView(Singleton<TestWindowView>.inst, false);
    }

    private void AnimShine()
    {
        // Random.Range with ints excludes the upper bound, so any image in the array can be
        // picked.
        var shineImg = shineImgs[UnityEngine.Random.Range( 0, shineImgs.Length)];

        // Fades in over 0.3 s and out over 0.3 s, while the next shine starts 3 s after this one
        // began, so shines never overlap in time.
        LeanTween.alpha(shineImg.rectTransform, 1, SHINE_TIME).setEase(LeanTweenType.easeInCubic);
        LeanTween.delayedCall(SHINE_TIME, () =>
        {
            LeanTween.alpha(shineImg.rectTransform, 0f, SHINE_TIME).setEase(LeanTweenType.easeInCubic);
        });

        LeanTween.delayedCall(3, AnimShine);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        AnimShine();
        // The title sweep first starts 2 s after showing.
        LeanTween.delayedCall(2.0f, () => TitleHighlightAnimation());
        Singleton<AnalyticsController>.inst.RegisterScreenView("Main");
    }

    public void Hide()
    {
        // Cancels every active LeanTween tween and delayed call, not just this menu's, which stops
        // both loops.
        LeanTween.cancelAll();
        titleLight.enabled = false;
        gameObject.SetActive(false);
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        // Back on the main menu quits the app.
        Application.Quit();
    }

    public void RefreshContent()
    {
    }
}
