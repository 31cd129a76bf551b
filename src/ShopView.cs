/*
 * Runs the shop screen. It localizes labels, scales the content to the screen, decides on Show
 * whether to pop up the offer, and refreshes the offer button and loyalty bar. Code that opens the
 * shop can set CloseContext. Back then returns to the previous view and, half a second later,
 * reopens the energy store or a paid pack popup. showedOfferThisSession limits the automatic offer
 * to once per session.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCloseContext
{
    public enum PopupToOpen
    {
        EnergyStore,
        PaidPack,
    }

    public PopupToOpen Popup;
    /// <summary>
    /// For PaidPack this must be the PackInfo to show, because Back casts it directly.
    /// </summary>
    public object Context;
}

public class ShopView : Singleton<ShopView>, IView
{
    public TopPanelFacade topPanel;

    public Text hotText;
    public Text bestText;

    public Button offerBtn;

    public GameObject contentGO;
    public GameObject bottomContentGO;

    public LoyaltyScale loyaltyScale;

    /// <summary>
    /// Other classes can only write this; Back reads it and clears it so the follow-up popup opens
    /// once.
    /// </summary>
    public ShopCloseContext CloseContext
    {
        private get;
        set;
    }

    void Awake()
    {
        hotText.font = ApplicationController.inst.ActualFont;
        hotText.text = Localization.GetText("shop_hot");

        bestText.font = ApplicationController.inst.ActualFont;
        bestText.text = Localization.GetText("shop_best");
    }

    public bool showedOfferThisSession;

    void Start()
    {
        GameBoard.inst.Awake();
        SetScale();

        topPanel.HeaderText.font = ApplicationController.inst.ActualFont;
        topPanel.HeaderText.text = Localization.GetText("shop_title");
    }

    void SetScale()
    {
        var currentContentRatio = ApplicationController.inst.ContentRatio;
        // The scale factor k falls as the content ratio grows: 0.7 and above gives 0.7, 0.65 gives
        // 0.8, 0.6 gives 0.9, and lower ratios stay at 1. Pads move the content top down 170 units
        // but keep k.
        float k = 1f;
        if(currentContentRatio >= 0.7f)
        {
            k = 0.7f;
        }
        else if(currentContentRatio >= 0.65f)
        {
            k = 0.8f;
        }
        else if(currentContentRatio >= 0.6f)
        {
            k = 0.9f;
        }

        if(ApplicationController.inst.IsPad)
        {
            contentGO.transform.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -170);
        }
        
        for(int i = 0; i < contentGO.transform.childCount; i++)
        {
            contentGO.transform.GetChild(i).transform.localScale = new Vector3(k, k, 1.0f);
        }

        bottomContentGO.transform.localScale = new Vector3(k, k, 1.0f);
        var rt = bottomContentGO.GetComponent<RectTransform>();
        // Raises the scaled bottom block by half its scaled height; a 200-unit block at k 0.8 sits
        // at y 80.
        rt.anchoredPosition = new Vector3(0, rt.sizeDelta.y * k / 2, 0);
    }

    void LoadLocalPrices(bool success)
    {
        // Looks only at TextEqualer components on contentGO itself, not on its children.
        var tes = contentGO.GetComponents<TextEqualer>();

        foreach (TextEqualer te in tes)
        {
            te.EqualTexts();
        }
    }

    public void Close()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    public void OpenOffer()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        OfferPopup.inst.ShowPopupWithCheck();
        showedOfferThisSession = true;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The first-time check takes priority; if it showed nothing, the regular offer check runs
        // at most once per session.
        if(OfferPopup.inst.ShowPopupWithCheckFirstTime())
        {
            showedOfferThisSession = true;
        }
        else if(!showedOfferThisSession)
        {
            OfferPopup.inst.ShowPopupWithCheck();
            showedOfferThisSession = true;
        }
        
        RefreshContent();

        AnalyticsController.inst.RegisterScreenView("Shop");
        AnalyticsController.inst.RegisterShopOpened();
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
        // The previous view is restored first, so the follow-up popup opens on top of it.
        ViewManager.inst.Back();

        if(CloseContext != null)
        {
            System.Action action = null;
            switch(CloseContext.Popup)
            {
                case ShopCloseContext.PopupToOpen.EnergyStore:
                    action = delegate
                        {
                            EnergyStorePopup.inst.ShowPopup();
                        };
                    break;
                case ShopCloseContext.PopupToOpen.PaidPack:
                    var pi = (PackInfo)CloseContext.Context;
                    action = delegate
                        {
                            PaidPackPopup.inst.ShowPopup(pi);
                        };
                    break;
            }

            CloseContext = null;

            // The popup opens 0.5 s after the view switch.
            LeanTween.delayedCall(0.5f, action);
        }
    }

    public void RefreshContent()
    {
        offerBtn.gameObject.SetActive(OffersController.inst.ShowOffer());
        // The loyalty bar is checked 0.5 s after each refresh and animates only if the purchase
        // count has risen since it last updated.
        LeanTween.delayedCall(0.5f, loyaltyScale.UpdateProgress);
    }
}
