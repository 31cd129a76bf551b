/*
 * Shows a one-screen tutorial before specific levels. The constructor builds a table that maps
 * each level title to a localized title key, a message key and an index into tutorialImages.
 * CheckAndShow looks the level up and, when it is listed and has no uncompleted game, fills and
 * opens the popup. The banner ad is hidden while the popup is up and shown again after it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : Singleton<TutorialPopup>, IPopup
{
    /// <summary>
    /// Localization keys for one tutorial, plus the index of the sprite to use.
    /// </summary>
    public class EducationLevelInfo
    {
        public string titleId;
        public string messageId;
        public int imageIndex;
    }

    public RectTransform background;
    public RectTransform tint;
    public RectTransform body;
    public Text headerText;
    public Text messageText;
    public Image tutorImage;
    public Text okText;

    /// <summary>
    /// Keys are level titles such as 1-4; Add throws on a duplicate key.
    /// </summary>
    Dictionary<string, EducationLevelInfo> educationLevels = new Dictionary<string, EducationLevelInfo>();

    /// <summary>
    /// Must hold at least six sprites, since the table uses image indices 0 to 5.
    /// </summary>
    public List<Sprite> tutorialImages;

    public TutorialPopup()
    {
        educationLevels.Add("1-1", new EducationLevelInfo
            {
                titleId = "game_tutorial_1_title",
                messageId = "game_tutorial_1_message",
                imageIndex = 0
            }
        );
        educationLevels.Add("1-4", new EducationLevelInfo
            {
                titleId = "game_tutorial_2_title",
                messageId = "game_tutorial_2_message",
                imageIndex = 1
            }
        );
        educationLevels.Add("1-7", new EducationLevelInfo
            {
                titleId = "game_tutorial_3_title",
                messageId = "game_tutorial_3_message",
                imageIndex = 2
            }
        );
        educationLevels.Add("3-1", new EducationLevelInfo
            {
                titleId = "game_tutorial_4_title",
                messageId = "game_tutorial_4_message",
                imageIndex = 3
            }
        );
        educationLevels.Add("6-1", new EducationLevelInfo
            {
                titleId = "game_tutorial_5_title",
                messageId = "game_tutorial_5_message",
                imageIndex = 4
            }
        );
        educationLevels.Add("6-2", new EducationLevelInfo
            {
                titleId = "game_tutorial_6_title",
                messageId = "game_tutorial_6_message",
                imageIndex = 5
            }
        );
    }

    void Awake()
    {
        headerText.font = ApplicationController.inst.ActualFont;
        messageText.font = ApplicationController.inst.ActualFont;
        okText.font = ApplicationController.inst.ActualFont;
        okText.text = Localization.GetText("util_ok");
    }

    void ShowPopup(string title, Sprite image, string message)
    {
        // Hidden here and restored in the disappear callback in Back.
        AdsController.inst.HideBannerAd();

        headerText.text = title;
        messageText.text = message;
        tutorImage.sprite = image;
        ViewManager.inst.ShowPopup(this);
    }

    public void CheckAndShow(string levelTitle)
    {
        // Skipped when the player has an uncompleted game for this title.
        if(educationLevels.ContainsKey(levelTitle)
                && !PlayerProgressManager.inst.HasUncompletedGameForTitle(levelTitle))
        {
            var titleText = Localization.GetText(educationLevels[levelTitle].titleId);
            var messageText = Localization.GetText(educationLevels[levelTitle].messageId);
            var image = tutorialImages[educationLevels[levelTitle].imageIndex];

            // Goes through the singleton instance rather than this component.
            TutorialPopup.inst.ShowPopup(titleText, image, messageText);
            AnalyticsController.inst.RegisterPopupView("TutorialPopup."+levelTitle);
            // Analytics records the tutorial as completed as soon as it is shown.
            AnalyticsController.inst.RegisterTutorialCompleted(levelTitle);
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
                    AdsController.inst.ShowBannerAd();
                });
    }
}
