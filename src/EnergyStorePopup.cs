/*
 * Shows a popup where the player spends coins either to refill energy up to the nominal amount or
 * to buy a timed period of unlimited energy, with prices and durations read from the server
 * config. ShowPopup registers the popup with the view manager, fills in prices and titles, then
 * draws the energy gauge. While the popup is enabled it listens for energy count changes to keep
 * the restore price and gauge current. A purchase the player cannot afford closes the popup and
 * opens the shop with a close context naming this energy store. Back closes the popup and, when
 * FromLevel was set, shows the start-level popup for that level afterwards.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class EnergyStorePopup : Singleton<EnergyStorePopup>, IPopup
{
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;

    public Text headerText;
    public Text titleText;

    public GameObject restorePack;

    public Text restorePriceText;
    public Text unlim1PriceText;
    public Text unlim2PriceText;

    public Text restoreTitleText;
    public Text unlim1TitleText;
    public Text unlim2TitleText;

    public Image energyFillImage;
    public Text energyAmount;
    public Text energyTimer;

    /// <summary>
    /// Callers set this before showing the popup. LevelTitle reads it for analytics, and Back
    /// clears it after capturing it, so the start-level popup is reopened only once.
    /// </summary>
    public LevelListItemInfo FromLevel { private get; set; }

    public string LevelTitle
    {
        // Null when the popup was not opened from a level; analytics then receives a null title.
        get { return FromLevel == null ? null : FromLevel.title; }
    }

    void Awake()
    {
        headerText.font = ApplicationController.inst.ActualFont;
        titleText.font = ApplicationController.inst.ActualFont;
        restoreTitleText.font = ApplicationController.inst.ActualFont;
        unlim1TitleText.font = ApplicationController.inst.ActualFont;
        unlim2TitleText.font = ApplicationController.inst.ActualFont;

        headerText.text = Localization.GetText("energy_title");
        titleText.text = Localization.GetText("energy_text");
    }

    /// <summary>
    /// Subscribes only while enabled, so gauge updates stop once the popup is disabled.
    /// </summary>
    void OnEnable()
    {
        EnergyController.inst.EnergyCountUpdated += UpdateEnergyCount;
    }

    void OnDisable()
    {
        // The controller may already be gone when the popup is disabled, so the unsubscribe is
        // guarded; OnEnable assumes the controller exists.
        if (EnergyController.inst != null)
            EnergyController.inst.EnergyCountUpdated -= UpdateEnergyCount;
    }

    public void ShowPopup()
    {
        ViewManager.inst.ShowPopup(this);

        // Index 0 of EnergyPrices is the per-unit restore price used by CalculateRestorePrice;
        // indices 1 and 2 are the two unlimited packs, matching UnlimitedEnergyTime[1] and [2]
        // below.
        unlim1PriceText.text = ServerConfig.inst.Config.Prices.EnergyPrices[1].ToString();
        unlim2PriceText.text = ServerConfig.inst.Config.Prices.EnergyPrices[2].ToString();

        restoreTitleText.text = Localization.GetText("energy_restore");
        unlim1TitleText.text = Localization.GetText("energy_unlimited") + "\n" +
                               TimeFormatter.GetShortFormattedTime(ServerConfig.inst.Config.Common.UnlimitedEnergyTime[1]);
        unlim2TitleText.text = Localization.GetText("energy_unlimited") + "\n" +
                               TimeFormatter.GetShortFormattedTime(ServerConfig.inst.Config.Common.UnlimitedEnergyTime[2]);

        // Called directly with the default NoEvent so the first state is drawn; the event fires
        // only on later changes.
        UpdateEnergyCount();

        AnalyticsController.inst.RegisterPopupView("EnergyShopPopup");
        AnalyticsController.inst.RegisterEnergyShopOpened(LevelTitle);
    }

    public void BuyPack1()
    {
        BuyPack(0);
    }

    public void BuyPack2()
    {
        BuyPack(1);
    }

    public void BuyPack3()
    {
        BuyPack(2);
    }

    /// <summary>
    /// Pack 0 is the restore, and packs 1 and 2 index straight into the config arrays. When coins
    /// are short, the early return skips Back, so FromLevel stays set and OpenShop runs once the
    /// disappear animation ends.
    /// </summary>
    void BuyPack(int pack)
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);

        if (pack == 0)
        {
            // Recomputed at click time so the charge matches the current energy, not the price
            // text shown earlier.
            int price = CalculateRestorePrice();
            if (price > PlayerProgressManager.inst.Coins)
            {
                ViewManager.inst.HidePopup(this);
                PopupBaseUtils.Disappear(gameObject, background, tint, OpenShop);
                return;
            }

            PlayerProgressManager.inst.Coins -= price;
            EnergyController.inst.RefillEnergy();
            AnalyticsController.inst.RegisterCoinsSpent("RestoreEnergy");
        }
        else
        {
            int price = ServerConfig.inst.Config.Prices.EnergyPrices[pack];
            if (price > PlayerProgressManager.inst.Coins)
            {
                ViewManager.inst.HidePopup(this);
                PopupBaseUtils.Disappear(gameObject, background, tint, OpenShop);
                return;
            }

            PlayerProgressManager.inst.Coins -= price;
            EnergyController.inst.EnableUnlimitedEnergy(ServerConfig.inst.Config.Common.UnlimitedEnergyTime[pack]);

            AnalyticsController.inst.RegisterCoinsSpent("UnlimitedEnergy" + pack);
            AnalyticsController.inst.RegisterUnlimitedEnergyPurchased(pack, LevelTitle);
        }

        // Reached only after a successful purchase. It closes the popup and returns to the
        // start-level popup if one is pending.
        Back();
    }

    void OpenShop()
    {
        // Keeps the shop from being shown again when it is already the current view.
        if (ViewManager.inst.CurrentView != ShopView.inst)
        {
            ShopView.inst.CloseContext = new ShopCloseContext {Popup = ShopCloseContext.PopupToOpen.EnergyStore};

            ViewManager.inst.ShowView(ShopView.inst, false);
        }
    }

    /// <summary>
    /// For example, NominalEnergy 5, EnergyCount 2 and EnergyPrices[0] 10 give (5 - 2) * 10 = 30
    /// coins. The result is 0 while energy is unlimited, and 0 or less when energy is at or above
    /// nominal.
    /// </summary>
    int CalculateRestorePrice()
    {
        if (EnergyController.inst.IsEnergyUnlimited)
            return 0;

        return (ServerConfig.inst.Config.Common.NominalEnergy - EnergyController.inst.EnergyCount) *
               ServerConfig.inst.Config.Prices.EnergyPrices[0];
    }

    /// <summary>
    /// The parameter is ignored. Its default lets the method serve as both the event handler and a
    /// direct call.
    /// </summary>
    void UpdateEnergyCount(EnergyController.EnergyCountUpdateType updateType = EnergyController.EnergyCountUpdateType.NoEvent)
    {
        UpdateRestorePack();
        UpdateEnergy();
    }

    void UpdateRestorePack()
    {
        int priceForRestore = CalculateRestorePrice();
        // With nothing to restore, the restore pack is hidden and the title text takes its place.
        if (priceForRestore <= 0)
        {
            restorePack.SetActive(false);
            titleText.gameObject.SetActive(true);
            return;
        }

        restorePack.SetActive(true);
        titleText.gameObject.SetActive(false);
        restorePriceText.text = priceForRestore.ToString();
    }

    void UpdateEnergy()
    {
        energyAmount.text = EnergyController.inst.EnergyCount.ToString();
        // The fill shows the missing fraction, so 2 of 5 energy gives 1 - 0.4 = 0.6. The float
        // cast avoids integer division.
        energyFillImage.fillAmount = 1.0f - (float)EnergyController.inst.EnergyCount / ServerConfig.inst.Config.Common.NominalEnergy;
        if (EnergyController.inst.EnergyCount < ServerConfig.inst.Config.Common.NominalEnergy)
        {
            energyTimer.gameObject.SetActive(true);
            UpdateEnergyTimer();
            StartCoroutine(EnergyCountdown());
        }
        else
        {
            energyTimer.gameObject.SetActive(false);
        }
    }

    void UpdateEnergyTimer()
    {
        energyTimer.text = TimeFormatter.GetFormattedTime(EnergyController.inst.NextEnergyTimer);
    }

    /// <summary>
    /// Polls every 0.2 s and refreshes the countdown text. When energy reaches nominal, it hides
    /// the timer and ends. Unity also stops it if the popup's object is deactivated.
    /// </summary>
    IEnumerator EnergyCountdown()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            if (EnergyController.inst.EnergyCount >= ServerConfig.inst.Config.Common.NominalEnergy)
            {
                energyTimer.gameObject.SetActive(false);
                yield break;
            }

            UpdateEnergyTimer();
        }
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

    /// <summary>
    /// Intentionally empty: hiding is done by the PopupBaseUtils.Disappear calls in Back and
    /// BuyPack.
    /// </summary>
    public void Hide()
    {		
    }

    public bool isActive()
    {
        return gameObject.activeSelf;
    }

    public void Back()
    {
        System.Action closeAction = null;

        ViewManager.inst.HidePopup(this);
        if (FromLevel != null)
        {
            // The level is copied to a local before the property is cleared, so the delayed
            // callback still has it.
            var llii = FromLevel;
            closeAction = () => StartLevelPopup.inst.ShowPopup(llii);
            FromLevel = null;
        }

        PopupBaseUtils.Disappear(gameObject, background, tint, closeAction);
    }
}
