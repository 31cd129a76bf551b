/*
 * Manages Google Play Games sign-in through an on/off setting stored in PlayerPrefs, which a
 * build-level disable flag overrides. Toggling the setting raises OnPlayGamesStateChanged and then
 * signs in or out. Sign-in tries silent authentication first and then an interactive prompt; if
 * both fail, it turns the setting off without signing out. Opening achievements records whether
 * the user was signed in, so the next resume can spot a sign-out made inside that UI and switch
 * the feature off.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PlayGamesController : Singleton<PlayGamesController>
{
    public event Action OnPlayGamesStateChanged;

    /// <summary>
    /// Set only by OpenAchievements and used up by the next resume.
    /// </summary>
    private bool checkAuthAfterPause;

    public bool IsPlayGamesEnabled
    {
        // A missing key counts as enabled (default 1).
        get { return !BuildConfigurator.Instance.Common.PlayGamesDisabled && PlayerPrefs.GetInt("playgames", 1) > 0; }
        set
        {
            if (BuildConfigurator.Instance.Common.PlayGamesDisabled)
                return;
            SwitchPlayGames(value);
        }
    }

    /// <summary>
    /// noLogout records the new state and notifies listeners but skips the sign-in or sign-out
    /// step.
    /// </summary>
    private void SwitchPlayGames(bool enable, bool noLogout = false)
    {
        if (BuildConfigurator.Instance.Common.PlayGamesDisabled)
            return;
        PlayerPrefs.SetInt("playgames", enable ? 1 : 0);
        if (OnPlayGamesStateChanged != null)
            OnPlayGamesStateChanged();
        if (noLogout)
            return;
        if (enable)
            LoginPlayGames();
        else
            LogoutPlayGames();
    }

    public void LoginPlayGames()
    {
        if (!IsPlayGamesEnabled)
            return;
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            return;
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        // The trailing true asks for silent authentication; the nested call passes false to show
        // the interactive prompt.
        PlayGamesPlatform.Instance.Authenticate(
            (silentSuccess, error) =>
            {
                Debug.Log("GM, success silent = " + silentSuccess);
                if (!silentSuccess)
                {
                    Debug.Log("GM, error = " + error);
                    PlayGamesPlatform.Instance.Authenticate(
                        (normalSuccess, error1) =>
                        {
                            Debug.Log("GM, success normal = " + normalSuccess);
                            if (!normalSuccess)
                            {
                                Debug.Log("GM, error = " + error1);
                                // Stores the off state without a sign-out, since no sign-in
                                // happened.
                                SwitchPlayGames(false, true);
                            }
                            else
                            {
                                Debug.Log("GM, userName = " + Social.localUser.userName);
                                Debug.Log("GM, id = " + Social.localUser.id);
                            }
                        }, false);
                }
                else
                {
                    Debug.Log("GM, userName = " + Social.localUser.userName);
                    Debug.Log("GM, id = " + Social.localUser.id);
                }
            }, true);
    }

    public void LogoutPlayGames(bool force = false)
    {
        // force lets the resume check sign out even when Social already reports the user as
        // unauthenticated.
        if (!Social.localUser.authenticated && !force)
            return;
        PlayGamesPlatform.Instance.SignOut();
    }

    public void UnlockAchievement(string achievId)
    {
        if (!IsPlayGamesEnabled)
            return;
        if (!Social.localUser.authenticated)
            return;
        if (!string.IsNullOrEmpty(achievId))
            Social.ReportProgress(achievId, 100, success => { Debug.Log("GM, achiev = " + achievId + ", success = " + success); });
    }

    public void OpenAchievements()
    {
        if (BuildConfigurator.Instance.Common.PlayGamesDisabled)
            return;
        checkAuthAfterPause = Social.localUser.authenticated;
        Social.ShowAchievementsUI();
    }

    public void OnApplicationPause(bool pause)
    {
        Debug.Log("GM, GPG,  check = " + checkAuthAfterPause);
        Debug.Log("GM, GPG,  pause = " + pause);
        if (!pause && checkAuthAfterPause)
        {
            // Checks authentication half a second after resume. If the user is no longer signed
            // in, it turns the setting off and forces a sign-out.
            LeanTween.delayedCall(0.50f, () =>
            {
                Debug.Log("GM, GPG,  auth = " + Social.localUser.authenticated);
                if (!Social.localUser.authenticated)
                {
                    Debug.Log("GM, GPG,  autologout");
                    SwitchPlayGames(false, false);
                    LogoutPlayGames(true);
                }
            });
            // Cleared at once, so only the first resume after opening achievements is checked.
            checkAuthAfterPause = false;
        }
    }
}
