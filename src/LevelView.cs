/*
 * Draws one level button in a pack grid. FillLevel picks the locked, current or completed sprite
 * and shows the number and button only for available levels; OpenLevel resumes a saved game or
 * opens the start popup.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class LevelView : MonoBehaviour
{
    public Text levelTitle; 
    public Image background;
    private LevelListItemInfo levelInfo;
    private PackInfo packInfo;
    public Sprite levelAvalibleSprite;
    public Sprite levelLockedSprite;
    public Sprite levelCurrentSprite;
    private bool available;
    
    public GameObject chainBurst;

    public LevelListItemInfo LevelItemInfo
    {
        get
        {
            return levelInfo;
        }
    }

    private void Awake()
    {
        levelTitle.font = ApplicationController.inst.ActualFont;
    }
    
    public void FillLevel(LevelListItemInfo li, bool lockedForAnimation = false)
    {   
        levelInfo = li;
        PackInfo pack_info = levelInfo.pack;
        // lockedForAnimation draws an available level as locked until Refill redraws it after its
        // unlock animation.
        available = PlayerProgressManager.inst.IsLevelAvalible(levelInfo.title, pack_info) && !lockedForAnimation;
        bool isCompleted = available && PlayerProgressManager.inst.IsLevelCompleted(levelInfo.title);
        bool isCurrent = available && !isCompleted;
        
        // Available and uncompleted gets the current sprite, available and completed gets the
        // plain one, and everything else gets the locked one.
        background.sprite = available ? (isCurrent ? levelCurrentSprite : levelAvalibleSprite) : levelLockedSprite;
        levelTitle.gameObject.SetActive(available);
        GetComponent<Button>().enabled = available;
        
        levelTitle.text = GetLevelNumber();
    }

    public void Refill()
    {
        FillLevel(levelInfo);
    }
    
    [UsedImplicitly]
    public void OpenLevel()
    {
        // A build setting lets levels that are still locked be opened too.
        if (PlayerProgressManager.inst.IsLevelAvalible(levelInfo.title, levelInfo.pack) ||
            BuildTypeSettings.inst.LevelsUnlocked)
        {
            AudioController.inst.PlaySound(SoundType.ButtonClick);
            
            if (PlayerProgressManager.inst.HasUncompletedGameForTitle(levelInfo.title))
            {
                GameView.inst.StartGame(levelInfo);
            }
            else
            {
                StartLevelPopup.inst.ShowPopup(levelInfo);
            }
        }
    }
    
    private string GetLevelNumber()
    {
        // Example: "2-15" shows "15", and a title with no dash is shown whole.
        int splitter = levelInfo.title.IndexOf("-");
        if (splitter == -1)
        {
            return levelInfo.title;
        }
        return levelInfo.title.Remove(0, splitter + 1);
    }

    public void PlayUnlockAnimation()
    {
        chainBurst.SetActive(true);
        AudioController.inst.PlaySound(SoundType.ChainUnlock);
        // The chain burst is hidden again after two seconds.
        LeanTween.delayedCall(2.0f, () => 
        {
            chainBurst.SetActive(false);
        });
    }
}
