/*
 * Converts the player's stored hints into coins and shows a popup saying so. After the popup
 * closes, it tells the main menu the exchange is done. ShowPopup does the conversion and records
 * in player prefs that the popup was shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferHintsPopup : Singleton<TransferHintsPopup>, IPopup
{
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;
    public Text headerText;
    public Text messageText;
    public Text okText;
    public Text coinsText;


    void Awake()
    {
        headerText.font = ApplicationController.inst.ActualFont;
        headerText.text = Localization.GetText("common_upgraded");
        messageText.font = ApplicationController.inst.ActualFont;
        messageText.text = Localization.GetText("common_exchanged");
        okText.font = ApplicationController.inst.ActualFont;
        okText.text = Localization.GetText("util_ok");
    }


    public void ShowPopup()
    {
        // The label shows the price of one hint, not the total amount credited.
        coinsText.text = PlayerProgressManager.inst.ActualHintPrice.ToString();

        if(!PlayerProgressManager.inst.IsUnlimitedHints)
        {
            // Count times price is credited before the count is zeroed, so 3 hints at 50 give 150
            // coins. Unlimited hints convert nothing.
            PlayerProgressManager.inst.Coins += PlayerProgressManager.inst.ActualHintPrice * PlayerProgressManager.inst.GetHintsAvalible();
            PlayerProgressManager.inst.ZeroHintsAvailable();
        }

        ViewManager.inst.ShowPopup(this);

        PlayerPrefs.SetInt("exchange_popup_shown_", 1);

        AnalyticsController.inst.RegisterPopupView("ExchangeHintsToCoins"); 
    }

    public void Close()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    public void Show()
    {
        PopupBaseUtils.Appear(gameObject, background, tint, body);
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
        ViewManager.inst.HidePopup(this);
        PopupBaseUtils.Disappear(gameObject, background, tint, delegate
                { 
                    // Runs after the disappear animation finishes.
                    MainMenu.inst.AfterExchange();
                });
    }
}
