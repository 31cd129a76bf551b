/*
 * Lists one pack's levels as pooled LevelView buttons and acts on what other views queue for it.
 * LevelInfoAnimation names a level to draw locked and then unlock after a short delay, and
 * LevelInfoStartPopup names a level whose start popup opens once the grid is up. OpenPack sets the
 * pack and shows the view, and Show rebuilds the grid through RefreshContent. The screen lock is
 * held while these delayed steps run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelsMenuView : Singleton<LevelsMenuView>, IView
{
    public TopPanelFacade topPanel;
    
    public RectTransform contentHolder;

    public PackInfo currentPack;
    public GameObject finishBtnCont;

    public LevelListItemInfo LevelInfoStartPopup { get; set; }
    public LevelListItemInfo LevelInfoAnimation { get; set; }
    
    private List<LevelView> levelViews = new List<LevelView>();

    void Start()
    {
        SetScale();
        finishBtnCont.SetActive(BuildTypeSettings.inst.TestButtonEnabled);
    }

    private void SetScale()
    {
        // Wider content ratios shrink the grid: 0.7 or more scales it to 0.8, 0.65 up to 0.7
        // scales it to 0.9, and below that it stays at 1. For example, 0.68 gives 0.9.
        float ratio = ApplicationController.inst.ContentRatio;
        float value = 1f;
        if (ratio >= 0.7f)
        {
            value = 0.8f;
        }else if (ratio >= 0.65f)
        {
            value = 0.9f;
        }

        if (ApplicationController.inst.IsPad)
        {
            // Pads also move the grid 50 units down.
            contentHolder.localPosition = new Vector3(0, -50, 0);
        }
            
        contentHolder.transform.localScale = new Vector3(value, value, 1f);

    }

    public void InitByPack(PackInfo pack)
    {
        currentPack = pack;
        RefreshContent();
    }

    private void SetupHeader() 
    {
        topPanel.HeaderText.font = ApplicationController.inst.ActualFont;
        topPanel.HeaderText.text = currentPack.title;
    }

    private void FillLevelsInfo()
    {
        // Old buttons go back to the pool first, so a refill never duplicates the grid.
        ClearList();
        for(int i = 0; i < currentPack.levels.Count; i++)
        {
            LevelListItemInfo levInfo = currentPack.levels[i];
            GameObject levelObj = ObjectsPool.inst.GetObjectFromPool("Levels", Vector3.zero, Quaternion.identity);
            levelObj.SetActive(true);
            LevelView levView = levelObj.GetComponent<LevelView>();
            // The level queued for the unlock animation is drawn locked for now.
            levView.FillLevel(levInfo, LevelInfoAnimation == levInfo);

            levelViews.Add(levView);

            RectTransform levTransform = (RectTransform)levelObj.transform;
            // Passing false keeps the pooled object's local layout values, and SetAsLastSibling
            // keeps the buttons in pack order.
            levTransform.SetParent(contentHolder, false);
            levTransform.SetAsLastSibling();
        }
    }
    
    private void ClearList() {
        //list should contains prefabs as gameObjects
        foreach (LevelView lv in levelViews)
        {
            ObjectsPool.inst.ReturnObjectToPool(lv.gameObject);
        }
        levelViews.Clear();
    }

    public void ToPacks()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        Back();
    }
    
    public void ToShop()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        ViewManager.inst.ShowView(ShopView.inst, false);
    }

    public void CompletePack()
    {
        // Marks every level in the pack completed and redraws the grid, then queues the next pack
        // for the unlock animation in the packs menu.
        foreach(var levInfo in currentPack.levels)
        {
            PlayerProgressManager.inst.SaveLevelCompleted(levInfo.title);
        }

        PlayerProgressManager.inst.RefreshAvailableLevels(currentPack);
        RefreshContent();
        PacksMenuView.inst.PackIdToOpenAnimate = currentPack.nextPack;
    }

    public void OpenPack(PackInfo packInfo)
    {
        // Show refills the grid as this view comes up, so a new pack is only set here unless the view
        // is already shown; a second refill would schedule the unlock and the start popup twice.
        if (currentPack == null || currentPack.packId != packInfo.packId)
        {
            if (ViewManager.inst.CurrentView == this)
                LevelsMenuView.inst.InitByPack(packInfo);
            else
                currentPack = packInfo;
        }
        ViewManager.inst.ShowView(LevelsMenuView.inst, false);
    }

    public void Show()
    {
        // Without a pack there is nothing to list, so the packs menu is shown instead.
        if (currentPack == null)
        {
            ViewManager.inst.ShowView(PacksMenuView.inst, false);
            return;
        }
        gameObject.SetActive(true);
        RefreshContent();

        AnalyticsController.inst.RegisterScreenView("Levels." + currentPack.packId);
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
        ViewManager.inst.ShowView(PacksMenuView.inst, false);
    }

    public void RefreshContent()
    {
        if (currentPack == null)
        {
            return;
        }
        SetupHeader();
        FillLevelsInfo();

        // When the queued level is in the grid, input is locked, and after half a second its
        // unlock plays. The button is then redrawn unlocked, the queue is cleared and the start
        // popup follows. If the level is not in this grid, nothing further is scheduled.
        if (LevelInfoAnimation != null)
        {
            LevelView levelView = levelViews.FirstOrDefault(lv => lv.LevelItemInfo == LevelInfoAnimation);
            if (levelView != null)
            {
                ScreenLock.Instance.Activate(false);
                LeanTween.delayedCall(0.5f, () =>
                {
                    levelView.PlayUnlockAnimation();
                    levelView.Refill();
                    LevelInfoAnimation = null;
                    ShowLevelStartPopup();
                });
            }
        }
        else
        {
            ShowLevelStartPopup();
        }
    }

    private void ShowLevelStartPopup()
    {
        // Locks input, then 0.4 seconds later unlocks it, opens the queued start popup and clears
        // the queue; with nothing queued it unlocks at once.
        ScreenLock.Instance.Activate(false);
        if (LevelInfoStartPopup != null)
        {
            LeanTween.delayedCall(0.4f, () =>
            {
                ScreenLock.Instance.Deactivate(false);
                StartLevelPopup.inst.ShowPopup(LevelInfoStartPopup);
                LevelInfoStartPopup = null;
            });
        }
        else
        {
            ScreenLock.Instance.Deactivate(false);
        }
    }
}
