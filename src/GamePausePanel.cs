/*
 * Runs the in-game pause popup. Reset, level list and continue each remove the popup from the view
 * manager first and then play its disappear animation. Their follow-up action runs only when that
 * animation completes. Continue and Back resume the highlight timer, and closing shows the banner
 * ad again.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePausePanel : MonoBehaviour, IOverlay, IPopup 
{	
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;
    public Text headerText;

    public GameObject finishBtnCont;

    public void Awake()
    {
        headerText.font = ApplicationController.inst.ActualFont;
        headerText.text = Localization.GetText("game_pause");
    }

    public void ResetLevel()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);

        ViewManager.inst.HidePopup(this);
        // The level reset runs only after the popup has finished disappearing.
        PopupBaseUtils.Disappear(gameObject, background, tint, () =>
        {
            GameView.inst.ResetLevel();
        });
    }

    public void GoToLevelListView()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);

        ViewManager.inst.HidePopup(this);
        PopupBaseUtils.Disappear(gameObject, background, tint, () =>
        {
            LevelsMenuView.inst.OpenPack(GameView.inst.currentLevel.pack);
        });
    }

    public void ContinuePlay()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);
        GameView.inst.PauseHighlightTimer(false);
        Close();
    }
		
    public void ShowPause()
    {
        ViewManager.inst.ShowPopup(this);
    }

    public void Close()
    {
        ViewManager.inst.HidePopup(this);
        // The banner ad is shown only once the popup has finished disappearing.
        PopupBaseUtils.Disappear(gameObject, background, tint, () =>
        {
            AdsController.inst.ShowBannerAd();
        });
    }

    public void Show()
    {
        PopupBaseUtils.Appear(gameObject, background, tint, body);
    }

    /// <summary>
    /// Intentionally empty: hiding is done by PopupBaseUtils.Disappear in the other actions.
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
        // Same as ContinuePlay, without the click sound.
        GameView.inst.PauseHighlightTimer(false);
        Close();
    }
}
