/*
 * Builds and refreshes the scrolling list of packs, scrolls it to the last unlocked pack and plays
 * a pending unlock animation. The first refresh instantiates one PackView per pack and lays them
 * out top to bottom with measurements taken from the prefab and the scroll area, and later
 * refreshes refill the existing views. The id of a pack waiting for its unlock animation is kept
 * in PlayerPrefs and passed to FillPack as forceLocked until RefreshContent plays the animation,
 * records it and clears the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class PacksMenuView : Singleton<PacksMenuView>, IView
{
	private float packHeight;
	private float startOffset;
	private float startOffsetCorrection;
	private float packMargin;
	/// <summary>
	/// Negative margin: each gap is minus 6% of the pack height, so neighbouring packs overlap.
	/// </summary>
	private float PacksMarginCoeff = -0.06f;
	public TopPanelFacade topPanel;
    public GameObject packViewPrefab;
    public RectTransform contentHolder;
    public ScrollRect scrollRect;
    public TextEqualer titlesTextEqualer;
    public string PackIdToOpenAnimate
    {
        // Kept in PlayerPrefs, so a pending unlock animation survives leaving the screen or
        // restarting.
        get { return PlayerPrefs.GetString("pack_to_animate_", null); }
        set { PlayerPrefs.SetString("pack_to_animate_", value); }
    }
    private float StartOffsetCoeff
    {
        get 
        {
            // Fraction of the pack height left as padding above the first and below the last pack:
            // 0.3 on pads, 0.5 otherwise.
            if (Singleton<ApplicationController>.inst.IsPad)
            {
				return 0.3f;
            }
            else
            {
                return 0.5f;
            }
        }
    }
    private List<PackView> packViews = new List<PackView>();
    private PackView activePackView;

    void Start()
    {
        topPanel.HeaderText.font = Singleton<ApplicationController>.inst.ActualFont;
        topPanel.HeaderText.text = Localization.GetText("packs_packs");
    }
    private void FillPacksInfo()
	{
        // Only the first refresh builds views; later refreshes never add any, and packs without a
        // matching view are skipped.
        if (packViews.Count == 0)
        {
            FreshFillPacks();
            titlesTextEqualer.EqualTexts();
        }
        else 
        {
            foreach (PackInfo pack in Singleton<LevelSerialization>.inst.Packs)
            {
                var packView = packViews.Find(pa => pa.packInfo.packId == pack.packId);
                if (packView != null)
                {
                    packView.FillPack(pack, PackIdToOpenAnimate == pack.packId);
                }
            }
        }
    }

    private void SetActivePackView()
    {
        // The active pack is the last unlocked one in list order; with none unlocked,
        // activePackView keeps its previous value.
        var activePack = Singleton<LevelSerialization>.inst.Packs
                                                      .Where(p => !Singleton<LevelSerialization>.inst.IsPackLocked(p.packId))
                                                      .LastOrDefault();
        if (activePack == null)
        {
            return;
        }

        activePackView = packViews.Find(pa => pa.packInfo.packId == activePack.packId);
    }

    private void ScrollToActivePack()
    {
        ScrollToPack(activePackView);
    }

    private void ScrollToPack(PackView packView)
    {
        if (packView == null)
        {
            return;
        }

        // The first and last packs snap to the scroll ends instead of using the offset formula.
        if (packView == packViews.First())
        {
            scrollRect.verticalNormalizedPosition = 1.0f;
            return;
        }

        if (packView == packViews.Last())
        {
            scrollRect.verticalNormalizedPosition = 0.0f;
            return;            
        }

        // With 5 packs, pack height 400, margin -24 and correction 200, the view at index 1 has 3
        // packs below, so pos = -1200 + 72 + 200 = -928; positive results are clamped to 0.
        int packsBellowCount = Singleton<LevelSerialization>.inst.Packs.Count - packViews.IndexOf(packView) - 1;
        float pos = -packHeight * packsBellowCount - packMargin * packsBellowCount + startOffsetCorrection;
        if (pos > 0.0f)
        {
            pos = 0.0f;
        }

        contentHolder.anchoredPosition = new Vector3(0.0f, pos, 0.0f);
    }

	private void FreshFillPacks()
	{
		// Layout values are measured once, on the first fill, and reused by ScrollToPack.
		packHeight = ((RectTransform)packViewPrefab.transform).GetHeight();
		startOffset = packHeight * StartOffsetCoeff;
		// The correction centres a pack in the scroll area: a 1200-high area with 400-high packs
		// and a 200 start offset gives (1200 - 400) / 2 - 200 = 200.
		startOffsetCorrection = (scrollRect.GetComponent<RectTransform>().GetHeight() - packHeight) / 2 - startOffset;
		packMargin = packHeight * PacksMarginCoeff;
		// With 5 packs of 400 and a start offset of 200: 200 * 2 + 2000 + (-24) * 4 = 2304.
		float holderHeight = startOffset * 2f + packHeight * Singleton<LevelSerialization>.inst.Packs.Count 
            + packMargin * (Singleton<LevelSerialization>.inst.Packs.Count - 1);
		contentHolder.SetHeight(holderHeight);
		// The first pack's centre sits startOffset plus half a pack below the top, 2304 - 200 -
		// 200 = 1904, and each next pack is 376 lower, which puts the last one at 400.
		float posY = holderHeight - startOffset - 0.5f * packHeight;
        for (Int32 i = 0; i < Singleton<LevelSerialization>.inst.Packs.Count; i++)
        {
            var pi = Singleton<LevelSerialization>.inst.Packs[i];
            var po = UnityEngine.Object.Instantiate(packViewPrefab);
            var pt = (RectTransform)po.transform;
            pt.SetParent(contentHolder);
            // Each new pack is inserted at sibling index 1, so earlier packs end up later in the
            // order and draw over the packs below them where they overlap, while child 0 stays
            // first.
            pt.SetSiblingIndex(1);
            pt.localScale = Vector3.one;
            pt.localPosition = new Vector3(0f, posY, 0f); 
            var pv = po.GetComponent<PackView>();
			pv.FillPack(pi, pi.packId == PackIdToOpenAnimate);
			packViews.Add(pv);
			// Pack names are collected for the text equaler, which FillPacksInfo runs once right
			// after this build.
			titlesTextEqualer.Texts.Add(pv.styler.packName);
            posY -= packHeight + packMargin;
        }

    }

	public void ToShop()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.inst.ShowView(Singleton<ShopView>.inst, false);
    }

	public void ToMainMenu()
    {
        Singleton<AudioController>.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }

    private void ShowReviewRequest()
    {
        // Skipped once the game is marked rated.
        if (Singleton<ApplicationController>.inst.IsGameRated)
        {
            return;
        }

        if (BuildConfigurator.Instance.Common.ShowRatePopup)
        {
            Singleton<PopUp>.inst.Popup(Localization.GetText("common_rate_msg"),
                                        () => 
                                        {                                                        
                                            Singleton<SyncController>.inst.BlockNextFullUpdate = true;

                                            BraviNor.PlatformUtils.Common.OpenAppPageInStore (BuildConfigurator.Instance.Common.RateUri);
                                        },
                                        () => 
                                        { },
                                        Localization.GetText("common_rate_rate"),
                                        null);

            Singleton<AnalyticsController>.inst.RegisterPopupView("GameRatePopup");
            // Marked rated as soon as the popup is shown, whichever button the player then picks.
            Singleton<ApplicationController>.inst.SetGameRated();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        RefreshContent();
        Singleton<AnalyticsController>.inst.RegisterScreenView("Packs");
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
        Singleton<ViewManager>.inst.ShowView(Singleton<MainMenu>.inst, false);
    }

    public void RefreshContent()
    {
        // A pending id whose animation is already recorded is dropped, so the unlock is not
        // replayed.
        if (!String.IsNullOrEmpty(PackIdToOpenAnimate) && Singleton<PlayerProgressManager>.inst.IsPackUnlockAnimated(PackIdToOpenAnimate))
        {
            PackIdToOpenAnimate = null;
        }

        FillPacksInfo();
        SetActivePackView();
		ScrollToActivePack();

        // For a pending unlock, resets the daily goal, scrolls to that pack and after 0.5 s plays
        // its unlock, records it and clears the id; the achievement and, for pack2, the rate
        // prompt wait for the unlock animation's callback.
        if (!String.IsNullOrEmpty(PackIdToOpenAnimate))
        {
            Singleton<DailyGoal>.inst.ResetDailyGoal();
            // The view is looked up by the stored id now, while the delayed call below reads the
            // id again when it fires.
            var pack = packViews.Find(pa => pa.packInfo.packId == PackIdToOpenAnimate);
			ScrollToPack(pack);           
            LeanTween.delayedCall(0.5f, () => 
            {
                pack.AnimateUnlock(() => {
                    Singleton<PlayGamesController>.inst.UnlockAchievement(pack.packInfo.achievementId);
                    if (pack.packInfo.packId == "pack2") {
                        ShowReviewRequest();
                    }
                });
                Singleton<PlayerProgressManager>.inst.SetPackUnlockAnimated(PackIdToOpenAnimate);
                Singleton<AnalyticsController>.inst.RegisterPackUnlocked(PackIdToOpenAnimate);
                PackIdToOpenAnimate = null;
            });
        }
        else
        {
            activePackView.AnimateActivePack();
        }
    }
}
