/*
 * Shows the popup before a chosen level in one of three looks: not enough energy, untimed level or
 * timed level, each with its own frog graphic and energy cost. ShowPopup stores the level and sets
 * noEnergyMode. StartLevel later reads noEnergyMode to either open the energy store or start the
 * game. Both paths close the popup through the view manager and run the follow-up only after the
 * disappear animation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StartLevelPopup : Singleton<StartLevelPopup>, IPopup
{
    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;

    private LevelListItemInfo llii;
    public Text levelText;
    public Text limitedTimeText;
    public Text energyNoTimeText;
    public Text energyTimeText;
    public Text okText;
    public GameObject frogNoTime;
    public GameObject frogTime;
    public GameObject frogEnergy;


    void Awake()
    {
        levelText.font = ApplicationController.inst.ActualFont;
        limitedTimeText.font = ApplicationController.inst.ActualFont;
        okText.font = ApplicationController.inst.ActualFont;
        limitedTimeText.text = Localization.GetText("game_limitedTime");
    }

    /// <summary>
    /// Set by each ShowPopup; true when energy is not unlimited and the level's energy cost exceeds
    /// the current energy.
    /// </summary>
    bool noEnergyMode;
    public void ShowPopup(LevelListItemInfo level)
    {
        llii = level;
        
        if(!EnergyController.inst.IsEnergyUnlimited && llii.ActualEnergy > EnergyController.inst.EnergyCount)
        {
            levelText.text = Localization.GetText("game_noEnergy");
            okText.text = Localization.GetText("util_buy");
            limitedTimeText.gameObject.SetActive(false);
            frogEnergy.SetActive(true);
            frogNoTime.SetActive(false);
            frogTime.SetActive(false);
            noEnergyMode = true;
        }
        else
        {
            // Keeps the text after the first '-': title 3-5 shows 5. A title without '-' gives
            // IndexOf -1, so the whole title is used.
            levelText.text = Localization.GetText("game_level") + llii.title.Substring(llii.title.IndexOf('-') + 1);
            okText.text = Localization.GetText("game_start");

            // A level is timed when the server config lists a LevelTime entry whose id equals its
            // title.
            if(ServerConfig.inst.Config.Common.LevelTime.FirstOrDefault(lt => lt.id == llii.title) == null)
            {
                limitedTimeText.gameObject.SetActive(false);
                frogEnergy.SetActive(false);
                frogNoTime.SetActive(true);
                frogTime.SetActive(false);
                energyNoTimeText.text = "-" + llii.ActualEnergy.ToString();
            }
            else
            {
                limitedTimeText.gameObject.SetActive(true);
                frogEnergy.SetActive(false);
                frogNoTime.SetActive(false);
                frogTime.SetActive(true);
                energyTimeText.text = "-" + llii.ActualEnergy.ToString();
            }
            noEnergyMode = false;
        }

        ViewManager.inst.ShowPopup(this);

        if(noEnergyMode)
            AnalyticsController.inst.RegisterNoEnergy(llii.title);

        AnalyticsController.inst.RegisterPopupView("StartLevelPopup."+llii.title);
    }

    public void StartLevel()
    {
        AudioController.inst.PlaySound(SoundType.ButtonClick);

        if(noEnergyMode)
        {
            ViewManager.inst.HidePopup(this);
            PopupBaseUtils.Disappear(gameObject, background, tint, OpenEnergyStore);
        }
        else
        {
            // Energy is checked again at click time instead of relying on the ShowPopup result.
            if(EnergyController.inst.IsEnergyUnlimited)
            {
                ViewManager.inst.HidePopup(this);
                PopupBaseUtils.Disappear(gameObject, background, tint, StartLevelInternal);
            }
            else if(EnergyController.inst.EnergyCount >= llii.ActualEnergy)
            {
                ViewManager.inst.HidePopup(this);
                // Energy is spent as the popup starts closing, before the game starts; unlimited
                // energy skips this.
                EnergyController.inst.DecreaseEnergy(llii.ActualEnergy);
                PopupBaseUtils.Disappear(gameObject, background, tint, StartLevelInternal);
            }
            else
            {
                ViewManager.inst.HidePopup(this);
                PopupBaseUtils.Disappear(gameObject, background, tint, OpenEnergyStore);
            }
        }
    }

    void StartLevelInternal()
    {
        GameView.inst.StartGame(llii);
    }

    void OpenEnergyStore()
    {
        // The store receives the level before it is shown.
        EnergyStorePopup.inst.FromLevel = llii;
        EnergyStorePopup.inst.ShowPopup();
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
        // Closing through Back runs no follow-up, so neither the level nor the store opens.
        PopupBaseUtils.Disappear(gameObject, background, tint);
    }
}
