/*
 * Drives the settings screen. Awake applies the app font and localized labels, and hides the sync,
 * notification, Play Games and restore blocks that the build configuration disables. Start scales
 * the rows to the screen and sets the shared top-panel header. Button handlers play a click and
 * then open the store page, start the shop's purchase restore or return to the main menu. Show,
 * Hide, isActive and Back implement the view contract used by the view manager.
 */
using BraviNor;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuView : Singleton<SettingsMenuView>, IView
{
    public RectTransform holder;
    public TopPanelFacade topPanel;

    public Text soundText;
    public Text musicText;
    public Text notificationsText;
    public Text gamesText;
    public Text syncText;
    public Text rateText;
    public Text restoreText;

    public GameObject syncBlock;
    public GameObject notificationBlock;
    public GameObject playGamesBlock;
    public GameObject restoreBlock;


    void Awake()
    {
        soundText.font = ApplicationController.inst.ActualFont;
        soundText.text = Localization.GetText("settings_sound");
        musicText.font = ApplicationController.inst.ActualFont;
        musicText.text = Localization.GetText("settings_music");
        notificationsText.font = ApplicationController.inst.ActualFont;
        notificationsText.text = Localization.GetText("settings_notifications");
        // gamesText only gets the font here; its text is not assigned in this class.
        gamesText.font = ApplicationController.inst.ActualFont;
        syncText.font = ApplicationController.inst.ActualFont;
        syncText.text = Localization.GetText("settings_sync");
        rateText.font = ApplicationController.inst.ActualFont;
        rateText.text = Localization.GetText("settings_rateApp");
        restoreText.font = ApplicationController.inst.ActualFont;
        restoreText.text = Localization.GetText("settings_restorePurchases");

        syncBlock.SetActive(!BuildConfigurator.Instance.Common.SynchronizationDisabled);
        notificationBlock.SetActive(!BuildConfigurator.Instance.Common.NotificationsDisabled);
        playGamesBlock.SetActive(!BuildConfigurator.Instance.Common.PlayGamesDisabled);
        restoreBlock.SetActive(!BuildConfigurator.Instance.Common.RestorePurchasesDisabled);
    }

    void Start()
    {
        SetScale();

        topPanel.HeaderText.font = ApplicationController.inst.ActualFont;
        topPanel.HeaderText.text = Localization.GetText("settings_settings");
    }

    void SetScale()
    {
        // Wider content ratios get smaller rows: a ratio of 0.72 gives 0.8, 0.67 gives 0.9, and
        // anything under 0.65 stays at 1.
        var currentContentRatio = ApplicationController.inst.ContentRatio;
        float scale = 1f;
        if(currentContentRatio >= 0.7f)
        {
            scale = 0.8f;
        }
        else if(currentContentRatio >= 0.65f)
        {
            scale = 0.9f;
        }

        // On pads the holder's top edge drops by 150 units and the scale is forced to 0.9,
        // whatever the ratio.
        if(ApplicationController.inst.IsPad)
        {
            holder.offsetMax = new Vector2(0f, -150);
            scale = 0.9f;
        }

        // Only direct children are scaled, so the holder keeps its own size and layout.
        for(int i = 0; i < holder.childCount; i++)
        {
            holder.GetChild(i).transform.localScale = new Vector3(scale, scale, 1.0f);
        }
    }

    public void RateGame()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        PlatformUtils.Common.OpenAppPageInStore(BuildConfigurator.Instance.Common.RateUri);
        // The rated flag is set as soon as the store page is requested, without any confirmation.
        ApplicationController.inst.SetGameRated();
    }

    public void RestorePurchases()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        ShopManager.inst.RestorePurchases();
    }

    public void ToMainMenu()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        AnalyticsController.inst.RegisterScreenView("Settings");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        ViewManager.inst.ShowView(MainMenu.inst, false);
    }

    public void RefreshContent()
    {
        
    }
}
