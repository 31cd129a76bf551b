/*
 * Holds app-wide state kept in PlayerPrefs, such as the version code and the notification and
 * rating flags, plus values taken from the device: the locale font and the screen aspect ratio.
 * Awake treats a missing version code as a first run, stores the current version and seeds default
 * preferences. Start then caps tween events and opens the main menu. Changing the notification
 * setting notifies listeners and reports the change to AnalyticsController.
 */
using UnityEngine;

using BraviNor.PlatformUtils;

public class ApplicationController : Singleton<ApplicationController>
{

    public int CurrentVersion
    {
        get
        {
            // -1 means no version was ever stored; Awake uses this as its first-run marker.
            return PlayerPrefs.HasKey("version_code") ? PlayerPrefs.GetInt("version_code") : -1;
        }
        set
        {
            PlayerPrefs.SetInt("version_code", value);
        }
    }

    public bool IsNotificationsEnabled
    {
        get
        {
            return PlayerPrefs.GetInt("notifications", 0) > 0;
        }
        set
        {
            PlayerPrefs.SetInt("notifications", value ? 1 : 0);
            if (OnNotificationStateChanged != null)
            {
                OnNotificationStateChanged();
            }
            Singleton<AnalyticsController>.inst.RegisterNotifications(value);
        }
    }

    public bool IsGameRated
    {
        get
        {
            return PlayerPrefs.GetInt("game_rated", 0) > 0;
        }
    }

    public event System.Action OnNotificationStateChanged;

    public void SetGameRated()
    {
        PlayerPrefs.SetInt("game_rated", 1);
    }

    public bool IsInternetAvailable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    private Font actualFont;

    public Font ActualFont
    {

        get
        {
            // The font is loaded once and cached: Japanese and Russian locales get their own
            // fonts, every other locale the default, and the locale is not rechecked after the
            // first load.
            if (actualFont == null)
            {
                if (IsJaLocale)
                {
                    actualFont = Resources.Load<Font>("Fonts/jaFont");
                }
                else if (IsRuLocale)
                {
                    actualFont = Resources.Load<Font>("Fonts/ChalkboardSE-Bold");
                }
                else
                {
                    actualFont = Resources.Load<Font>("Fonts/Skranji");
                }
            }

            return actualFont;
        }
    }

    public bool IsJaLocale
    {
        get
        {
            return Common.GetDeviceShortLocale() == "ja";
        }
    }

    public bool IsRuLocale
    {
        get
        {
            return Common.GetDeviceShortLocale() == "ru";
        }
    }

    private float contentRatio = 0;

    public float ContentRatio
    {
        get
        {
            // Computed on first use and cached, so later resolution changes are not picked up;
            // zero doubles as the not-yet-computed marker.
            if(contentRatio == 0)
            {
                contentRatio = (float)Screen.width / Screen.height;
            }
            return contentRatio;
        }
    }

    public bool IsPad
    {
        // A width/height ratio of at least 0.74 counts as a pad, e.g. 1536x2048 gives 0.75 (pad)
        // while 1080x1920 gives 0.5625 (not a pad).
        get { return ContentRatio >= 0.74f; }
    }

    void Awake()
    {
        Input.multiTouchEnabled = false; //For white buttons, its default value in unity, but there is hidden position change when enabling for the first time

        // Only on first run is the version recorded and SetDefaultPrefs run; later launches skip
        // both.
        if (CurrentVersion == -1)
        {
            CurrentVersion = Common.GetAppVersionNumber();
            SetDefaultPrefs();
        }
        Application.targetFrameRate = 60;
        LeanTween.init();
    }

    public bool CheckFromHintsToCoins()
    {
        int version = Common.GetAppVersionNumber();

        // True only when upgrading from a stored version of 160 or lower to 195 or higher with the
        // exchange popup flag unset, e.g. stored 150 and current 200. CurrentVersion is
        // overwritten right after, so a later call returns false.
        bool result = CurrentVersion <= 160 && version >= 195 && PlayerPrefs.GetInt("exchange_popup_shown_", 0) == 0;
        CurrentVersion = version;

        if (result)
        {
            // Players with unlimited hints or no hints left have nothing to exchange, so the popup
            // is marked shown and false is returned.
            if (Singleton<PlayerProgressManager>.inst.IsUnlimitedHints || Singleton<PlayerProgressManager>.inst.GetHintsAvalible() == 0)
            {
                PlayerPrefs.SetInt("exchange_popup_shown_", 1);
                return false;
            }
        }
        return result;
    }

    void Start()
    {
        LeanTween.EVENTS_MAX = 50;
        Singleton<ViewManager>.inst.ShowView(Singleton<MainMenu>.inst, true);
        Screen.fullScreen = true;
    }

    void SetDefaultPrefs()
    {
        // Only absent keys are written, each as 1 (on), so existing choices are kept.
        if (!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetInt("sound", 1);
        }
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music", 1);
        }
        if (!PlayerPrefs.HasKey("notifications"))
        {
            PlayerPrefs.SetInt("notifications", 1);
        }
        if (!PlayerPrefs.HasKey("playgames"))
        {
            PlayerPrefs.SetInt("playgames", 1);
        }
    }
}
