/*
 * Keeps the player's progress in step with a remote progress service over HTTP. Each public entry
 * point first runs CheckLogin, which needs sync switched on and the active state manager logged
 * in. It then downloads server data under a method name, merges that data into local progress
 * through SaveFullData or SaveHintsData, and uploads the result. Every request is a SyncDO
 * serialized to JSON and encrypted with Blowfish under a key derived from the sync user id, and
 * responses are decrypted the same way. IsUpdating is the shared flag that keeps a full sync from
 * running while a partial download-and-upload is in flight, and the enabled state lives in the
 * "sync" PlayerPrefs key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using BraviNor;
using Bravinor;
using JsonFx.Json;
using UnityEngine;

public class SyncController : Singleton<SyncController>
{
    #region Urls

    /// <summary>
    /// The format slots are the app id, the sync user id and the sync type, and SendRequest fills
    /// the last one with "FB".
    /// </summary>
    private const string ProgressUrl = "https://games.example/services/progress/reg_progress.php?app={0}&syncid={1}&synctype={2}";

    #endregion

    #region Values

    /// <summary>
    /// SendUncompletedGame puts this sentinel in both the hints and purchasesCount fields of an
    /// upload, in place of real values.
    /// </summary>
    private const int HintsIgnoreValue = -888;

    #region Methods

    /// <summary>
    /// These values are written to SyncDO.method to name the operation. MethodDownloadFull is used
    /// only by SyncFullProgress, and MethodDownloadHints by the three Send methods that download
    /// before uploading.
    /// </summary>
    private const string MethodUpload = "upload";
    private const string MethodDownloadFull = "download_full";
    private const string MethodDownloadHints = "download_hints";

    #endregion

    #endregion

    #region Data objects

    /// <summary>
    /// Progress payload exchanged with the server. On download it carries server state; before a
    /// full-sync upload, SaveFullData rewrites completedLevels so it holds only the levels the
    /// server lacks.
    /// </summary>
    private class SyncProgressDO
    {
        /// <summary>
        /// May be null in a response, and callers replace null with an empty list before adding to
        /// it.
        /// </summary>
        public List<string> completedLevels;
        /// <summary>
        /// SaveHintsData treats -999 as unlimited hints, and HintsIgnoreValue marks an upload that
        /// carries no real count.
        /// </summary>
        public int hints;
        public bool removedAds;
        public bool pp1Unlocked;
        public bool pp2Unlocked;
        public bool pp3Unlocked;
        public bool pp4Unlocked;
        public bool pp5Unlocked;
        /// <summary>
        /// Holds DateTime ticks, and a zero in a download is not applied.
        /// </summary>
        public long firstLaunchTime;
        /// <summary>
        /// Merged by keeping the larger of the local and server values.
        /// </summary>
        public int purchasesCount;

        /// <summary>
        /// When this is non-empty and differs from the local value, SaveFullData adopts it as the
        /// local UserId.
        /// </summary>
        public string serverUserId;
    }

    /// <summary>
    /// Client metadata that the SyncDO constructor fills from the current device and player.
    /// </summary>
    private class SyncInfoDO
    {
        public string p; //platform
        public string l; //locale
        public string v; //version
        public string b; //build
        public string u; //sync user id
        public string d; //device user identificator
    }

    /// <summary>
    /// Envelope for one request or response. Method and token are set just before sending, and
    /// resultCode is read from responses, where DownloadProgress counts any non-zero value as
    /// failure.
    /// </summary>
    private class SyncDO
    {
        public string token;
        public string method;
        public SyncProgressDO syncProgressDO;
        public SyncInfoDO syncInfoDO;
        public int resultCode;

        /// <summary>
        /// The constructor reads several singletons, so building a SyncDO needs BuildConfigurator,
        /// PlatformUtils and PlayerProgressManager to be available.
        /// </summary>
        public SyncDO()
        {
            syncInfoDO = new SyncInfoDO
            {
                p = BuildConfigurator.Instance.Common.PlatformId,
                l = PlatformUtils.Common.GetDeviceLocale(),
                v = PlatformUtils.Common.GetAppVersionString(),
                b = BuildConfigurator.Instance.CurrentBuildType.ToString(),
                u = Singleton<PlayerProgressManager>.inst.UserId,
                d = Singleton<PlayerProgressManager>.inst.DeviceId
            };
        }

        /// <summary>
        /// Creates the progress object if it is absent and overwrites hints, ad removal, the five
        /// paid-pack flags, first launch time and purchase count with local values. It leaves
        /// completedLevels and serverUserId untouched and returns this so calls can be chained.
        /// </summary>
        public SyncDO FillFlags()
        {
            if (syncProgressDO == null)
                syncProgressDO = new SyncProgressDO();

            syncProgressDO.hints = Singleton<PlayerProgressManager>.inst.GetHintsAvalible();
            syncProgressDO.removedAds = Singleton<PlayerProgressManager>.inst.IsRemovedAds;
            syncProgressDO.pp1Unlocked = Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack1));
            syncProgressDO.pp2Unlocked = Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack2));
            syncProgressDO.pp3Unlocked = Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack3));
            syncProgressDO.pp4Unlocked = Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack4));
            syncProgressDO.pp5Unlocked = Singleton<PlayerProgressManager>.inst.IsPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack5));
            // Stored as ticks so that SaveFullData can rebuild the date with new DateTime(ticks).
            syncProgressDO.firstLaunchTime = PlayerPrefsUtils.GetDateTime(Singleton<ConsoleUtils>.inst.firstLaunchDatePrefsKey).Ticks;
            syncProgressDO.purchasesCount = PlayerPrefs.GetInt("purchases_count", 0);
            return this;
        }

        /// <summary>
        /// Returns a new dictionary whose values are UTF-8 encoded and then Base64 encoded, with
        /// keys copied unchanged; for example, the value "ab" becomes "YWI=".
        /// </summary>
        public static Dictionary<string, string> DicToBase64(Dictionary<string, string> dic)
        {
            var base64Dic = new Dictionary<string, string>();
            foreach (string key in dic.Keys)
            {
                byte[] bytesToEncode = Encoding.UTF8.GetBytes(dic[key]);
                base64Dic[key] = System.Convert.ToBase64String(bytesToEncode);
            }
            return base64Dic;
        }

        /// <summary>
        /// This is the inverse of DicToBase64. Convert.FromBase64String throws FormatException on a
        /// value that is not valid Base64, and nothing here catches it.
        /// </summary>
        public static Dictionary<string, string> DicFromBase64(Dictionary<string, string> dic)
        {
            var base64Dic = new Dictionary<string, string>();
            foreach (string key in dic.Keys)
            {
                byte[] decodedBytes = System.Convert.FromBase64String(dic[key]);
                base64Dic[key] = Encoding.UTF8.GetString(decodedBytes);
            }
            return base64Dic;
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// SwitchSync raises this after writing the "sync" preference, whether sync was turned on or
    /// off.
    /// </summary>
    public event Action OnSyncStateChanged;

    #endregion

    #region Variables and properties

    /// <summary>
    /// When set, the next focus gain skips its full sync, and OnApplicationFocus clears the flag on
    /// every focus gain.
    /// </summary>
    public bool BlockNextFullUpdate { get; set; }

    /// <summary>
    /// Supplies login state, the access token and the user id, and every sync path dereferences it,
    /// so it must hold a manager before sync is enabled or any sync method runs.
    /// </summary>
    private ISyncStateManager activeStateManager = null;

    /// <summary>
    /// The hint-based Send methods hold this for their whole download-and-upload cycle.
    /// SyncFullProgress checks it before and after its download and gives up if it is set.
    /// </summary>
    private bool IsUpdating { get; set; }

    /// <summary>
    /// The getter treats any positive stored value as on. Setting true while not logged in shows a
    /// login popup and enables sync only if that login succeeds, so the getter can still return
    /// false right after the assignment; setting false turns sync off at once.
    /// </summary>
    public bool IsSyncEnabled
    {
        get { return PlayerPrefs.GetInt("sync", 0) > 0; }
        set
        {
            if (value) //Включаем синхронизацию
            {
                //При первом входе при включении синхронизации необходимо убедиться, что пользователь залогинен в сервиса синхронизации
                if (activeStateManager.IsLoggedInForSync())
                {
                    //Если залогинен, то включаем синхронизацию
                    SwitchSync(true);
                }
                else
                {
                    var settingDict = new Dictionary<string, object>
                    {
                            { "Levels", Singleton<PlayerProgressManager>.inst.CompletedLevelsCount }
                        };
                    //Если не залогинен, то сначала логинимся, а потом включаем синхронизацию
                    Singleton<PopUp>.inst.Popup(Localization.GetText("settings_sync_login"), () => activeStateManager.LoginForSync(result =>
                    {
                        // On a failed login sync stays off, and the user sees only the request
                        // error popup.
                        if (result)
                            SwitchSync(true);
                        else
                            Singleton<PopUp>.inst.PopupInfo(Localization.GetText("util_requestError"), null, null);
                    }));
                }
            }
            else
            {
                //Выключаем синхронизацию
                SwitchSync(false);
                var settingDict = new Dictionary<string, object>
                    {
                            { "Levels", Singleton<PlayerProgressManager>.inst.CompletedLevelsCount }
                        };
            }
        }
    }

    #endregion

    #region Unity methods

    /// <summary>
    /// Starts with no state manager, so one has to be assigned before any sync call.
    /// </summary>
    private void Awake()
    {
        activeStateManager = null;
    }

    /// <summary>
    /// Persists the flag and then notifies listeners. On enable it starts a full sync right away so
    /// that local and server progress are merged; CheckLogin calls this with false when the user is
    /// no longer logged in.
    /// </summary>
    private void SwitchSync(bool enable)
    {
        PlayerPrefs.SetInt("sync", enable ? 1 : 0);

        if (OnSyncStateChanged != null)
            OnSyncStateChanged();

        if (enable)
            SyncFullProgress();
    }

    /// <summary>
    /// A full sync runs on each focus gain unless BlockNextFullUpdate was set. The flag is cleared
    /// either way, so setting it once suppresses exactly one focus-triggered sync.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (!Singleton<SyncController>.inst.BlockNextFullUpdate)
            {
                Singleton<SyncController>.inst.SyncFullProgress();
            }
            Singleton<SyncController>.inst.BlockNextFullUpdate = false;
        }
    }

    #endregion

    #region Common public methods

    /// <summary>
    /// Checks login, downloads with the full method, merges server data into local state through
    /// SaveFullData and uploads what that returns. Unlike the Send methods it never sets
    /// IsUpdating; it simply returns when a partial update is running and waits for a later
    /// trigger.
    /// </summary>
    public void SyncFullProgress()
    {
        StartCoroutine(CheckLogin(result =>
        {
            if (!result)
                return;

            if (IsUpdating)
                return;//Придется подождать следующего обновления

            StartCoroutine(DownloadProgress(MethodDownloadFull, (result1, syncDO) =>
            {
                if (!result1)
                    return;

                // Checked again because a partial update may have started while the download was
                // pending.
                if (IsUpdating)
                    return;

                // The returned object carries only the locally completed levels that are missing
                // on the server, plus the merged local flags.
                syncDO = SaveFullData(syncDO);
                StartCoroutine(UploadProgress(syncDO));
            }));
        }));
    }

    /// <summary>
    /// Downloads with the hints method, applies the hints, appends the level title to the
    /// completedLevels list the server returned and uploads the result.
    /// </summary>
    public void SendLevelCompleted(string levelCompleted, string treasure)
    {
        StartCoroutine(CheckLogin(result =>
        {
            if (!result)
                return;

            // Released here on download failure, or by UploadProgressThenRelease after the upload,
            // and a full sync started in the meantime returns early.
            IsUpdating = true;
            StartCoroutine(DownloadProgress(MethodDownloadHints, (result1, syncDO) =>
            {
                if (!result1)
                {
                    IsUpdating = false;
                    return;
                }

                SaveHintsData(syncDO);

                if (syncDO.syncProgressDO.completedLevels == null)
                    syncDO.syncProgressDO.completedLevels = new List<string>();
                syncDO.syncProgressDO.completedLevels.Add(levelCompleted);
                StartCoroutine(UploadProgressThenRelease(syncDO));
            }));
        }));
    }

    /// <summary>
    /// Uploads without downloading first, sending a fresh progress object whose completedLevels is
    /// null, whose flags are defaults and whose hints and purchasesCount hold HintsIgnoreValue.
    /// This method neither checks nor sets IsUpdating.
    /// </summary>
    public void SendUncompletedGame()
    {
        StartCoroutine(CheckLogin(result =>
        {
            if (!result)
                return;

            var syncDO = new SyncDO();
            syncDO.syncProgressDO = new SyncProgressDO();
            syncDO.syncProgressDO.hints = HintsIgnoreValue;
            syncDO.syncProgressDO.purchasesCount = HintsIgnoreValue;
            StartCoroutine(UploadProgress(syncDO));
        }));
    }

    /// <summary>
    /// Follows the same cycle as SendHints, but FillFlags first replaces the downloaded pack, ad,
    /// launch-time and purchase-count fields with local values, so the upload carries the local
    /// purchases.
    /// </summary>
    public void SendIAP()
    {
        StartCoroutine(CheckLogin(result =>
        {
            if (!result)
                return;

            IsUpdating = true;
            StartCoroutine(DownloadProgress(MethodDownloadHints, (result1, syncDO) =>
            {
                if (!result1)
                {
                    IsUpdating = false;
                    return;
                }

                SaveHintsData(syncDO);
                syncDO.FillFlags();
                StartCoroutine(UploadProgressThenRelease(syncDO));
            }));
        }));
    }

    /// <summary>
    /// Downloads with the hints method and lets SaveHintsData replace the hints field with the
    /// local count, or switch on unlimited hints. It then uploads the object as it otherwise
    /// arrived.
    /// </summary>
    public void SendHints()
    {
        StartCoroutine(CheckLogin(result =>
        {
            if (!result)
                return;

            IsUpdating = true;
            StartCoroutine(DownloadProgress(MethodDownloadHints, (result1, syncDO) =>
            {
                if (!result1)
                {
                    IsUpdating = false;
                    return;
                }

                SaveHintsData(syncDO);
                StartCoroutine(UploadProgressThenRelease(syncDO));
            }));
        }));
    }

    #endregion

    #region Private methods

    #region Coroutines
    /// <summary>
    /// Reports false at once when sync is off. After the initialization wait below, a manager that
    /// is not logged in turns sync off through SwitchSync before false is reported.
    /// </summary>
    private IEnumerator CheckLogin(Action<bool> resultCallback)
    {
        if (!IsSyncEnabled)
        {
            if (resultCallback != null)
            {
                resultCallback(false);
            }
            yield break;
        }

        // Allows up to 10 IsInitialized checks with a one-second wait after each of the first
        // nine, so at most about nine seconds. When the limit is hit the loop exits and the login
        // check still runs.
        var counter = 0;
        while (!activeStateManager.IsInitialized())
        {
            counter++;
            if (counter >= 10)
                break;
            yield return new WaitForSeconds(1f);
        }
        if (!activeStateManager.IsLoggedInForSync())
        {
            SwitchSync(false);
            if (resultCallback != null)
            {
                resultCallback(false);
            }
            yield break;
        }

        if (resultCallback != null)
        {
            resultCallback(true);
        }
    }

    /// <summary>
    /// Sends a request carrying only the method, the token and client info, then decrypts,
    /// deserializes and checks the response. It reports success only for a non-null object with
    /// resultCode 0 and a progress payload; a transport error, a JSON exception or any other
    /// failure reports (false, null).
    /// </summary>
    private IEnumerator DownloadProgress(string method, Action<bool, SyncDO> resultCallback)
    {
        var syncDO = new SyncDO();
        syncDO.method = method;
        syncDO.token = activeStateManager.GetAccessToken();
        var www = SendRequest(syncDO);

        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("GM, Download progress, response error = " + www.error);

            if (resultCallback != null)
                resultCallback(false, null);

            yield break;
        }

        // The key comes from the same user id that SendRequest puts in the URL and encrypts with.
        var responseString = Decrypt(www.bytes, activeStateManager.GetUserId());

        Debug.Log("GM, Download progress, response string = " + responseString);

        try
        {
            syncDO = JsonReader.Deserialize<SyncDO>(responseString);
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            syncDO = null;
        }

        if (syncDO == null || syncDO.resultCode != 0 || syncDO.syncProgressDO == null)
        {
            if (resultCallback != null)
                resultCallback(false, null);

            yield break;
        }

        if (resultCallback != null)
        {
            resultCallback(true, syncDO);
        }
    }

    /// <summary>
    /// Returns the inner enumerator without starting it, so callers pass it to StartCoroutine.
    /// </summary>
    private IEnumerator UploadProgress(SyncDO syncDO)
    {
        return UploadProgress(syncDO, MethodUpload);
    }

    // IsUpdating is released only when the upload has finished, so a full sync can't overlap it.
    private IEnumerator UploadProgressThenRelease(SyncDO syncDO)
    {
        // Yielding the started coroutine makes this one wait until the upload ends, successfully
        // or not, before the flag is cleared.
        yield return StartCoroutine(UploadProgress(syncDO));
        IsUpdating = false;
    }

    /// <summary>
    /// Stamps the method and a fresh access token onto the object, sends it and only logs the
    /// outcome. No caller learns whether the upload succeeded, and the response body is not parsed.
    /// </summary>
    private IEnumerator UploadProgress(SyncDO syncDO, string method)
    {
        syncDO.method = method;
        syncDO.token = activeStateManager.GetAccessToken();
        var www = SendRequest(syncDO);

        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("GM, Upload progress, response = " + www.text);
        }
        else
        {
            Debug.Log("GM, Upload progress, response error = " + www.error);
            yield break;
        }
    }

    #endregion

    #region Save sync data

    /// <summary>
    /// Merges downloaded progress into local state and turns the object into the upload payload.
    /// For example, if the server lists A and B and A and C are done locally, B is saved locally
    /// and the upload lists only C.
    /// </summary>
    private SyncDO SaveFullData(SyncDO syncDO)
    {
        var syncProgressDO = syncDO.syncProgressDO;
        if (!string.IsNullOrEmpty(syncProgressDO.serverUserId) && syncProgressDO.serverUserId != Singleton<PlayerProgressManager>.inst.UserId)
        {
            Singleton<PlayerProgressManager>.inst.UserId = syncProgressDO.serverUserId;
        }

        //save completed levels
        var addedLevels = new List<string>();
        if (syncProgressDO.completedLevels != null)
        {
            foreach (var level in syncProgressDO.completedLevels)
            {
                if (!Singleton<PlayerProgressManager>.inst.IsLevelCompleted(level))
                {
                    Singleton<PlayerProgressManager>.inst.SaveLevelCompleted(level);

                    // Leaves the level screen when the level just marked completed from the server
                    // is the one being played.
                    if (Singleton<GameView>.inst.isActive() && Singleton<GameView>.inst.currentLevel != null && Singleton<GameView>.inst.currentLevel.title == level)
                        Singleton<GameView>.inst.DropToLevels();
                }
            }
        }
        else
        {
            syncProgressDO.completedLevels = new List<string>();
        }
        //Отправляем на сервер те уровни, которые завершены локально, но не учтены на сервере
        Singleton<PlayerProgressManager>.inst.RefreshAvailableLevels();
        // Only titles in AllLevelsList are considered, so a locally completed level absent from
        // that list is never uploaded.
        foreach (var level in Singleton<LevelSerialization>.inst.AllLevelsList)
        {
            if (Singleton<PlayerProgressManager>.inst.IsLevelCompleted(level.title) && !syncProgressDO.completedLevels.Contains(level.title))
                addedLevels.Add(level.title);
        }
        // From here on, completedLevels holds only the difference to upload, not the server's full
        // list.
        syncProgressDO.completedLevels = addedLevels;

        //restore ads disabled flag
        if (syncProgressDO.removedAds && !Singleton<PlayerProgressManager>.inst.IsRemovedAds)
        {
            Singleton<PlayerProgressManager>.inst.SetRemovedAds();
        }

        // Like removedAds, pack flags are only ever set and never cleared, so a false from the
        // server does not revoke a local unlock.
        if (syncProgressDO.pp1Unlocked)
            Singleton<PlayerProgressManager>.inst.SetPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack1));
        if (syncProgressDO.pp2Unlocked)
            Singleton<PlayerProgressManager>.inst.SetPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack2));
        if (syncProgressDO.pp3Unlocked)
            Singleton<PlayerProgressManager>.inst.SetPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack3));
        if (syncProgressDO.pp4Unlocked)
            Singleton<PlayerProgressManager>.inst.SetPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack4));
        if (syncProgressDO.pp5Unlocked)
            Singleton<PlayerProgressManager>.inst.SetPaidPackUnlocked(Singleton<LevelSerialization>.inst.GetPaidPackId(LevelSerialization.PaidPack.Pack5));

        //save first launch time
        if (syncProgressDO.firstLaunchTime != 0)
        {
            // The server value replaces the local date whenever it is non-zero, even if the local
            // date is earlier.
            PlayerPrefsUtils.SetDateTime(Singleton<ConsoleUtils>.inst.firstLaunchDatePrefsKey, new DateTime(syncProgressDO.firstLaunchTime));
        }

        //save purchases count
        if (PlayerPrefs.GetInt("purchases_count", 0) < syncProgressDO.purchasesCount)
        {
            // The count only grows: local 2 and server 5 stores 5, while local 5 and server 2
            // keeps 5.
            PlayerPrefs.SetInt("purchases_count", syncProgressDO.purchasesCount);
        }
        // This must run after the merges above, because SaveHintsData rewrites hints and FillFlags
        // then overwrites every flag with the merged local values for upload.
        SaveHintsData(syncDO);
        syncDO.FillFlags();
        return syncDO;
    }

    /// <summary>
    /// A server value of -999 switches local hints to unlimited. In every other case the hints
    /// field is replaced with the local count, so a downloaded number never changes local hints.
    /// Both branches refresh the packs, levels and shop views, so those singletons must exist.
    /// </summary>
    private void SaveHintsData(SyncDO syncDO)
    {
        var syncProgressDO = syncDO.syncProgressDO;
        if (syncProgressDO.hints == -999)
        {
            Singleton<PlayerProgressManager>.inst.SetUnlimitedHints();
        }
        else
        {
            if (!Singleton<PlayerProgressManager>.inst.IsUnlimitedHints && syncProgressDO.hints != HintsIgnoreValue)
            {
                //Нельзя просто обновить Hints в PlayerProgressManager, т.к. значения могут быть не синхронизированы вообще
            }
            syncProgressDO.hints = Singleton<PlayerProgressManager>.inst.GetHintsAvalible();
        }
        Singleton<PacksMenuView>.inst.RefreshContent();
        Singleton<LevelsMenuView>.inst.RefreshContent();
        Singleton<ShopView>.inst.RefreshContent();
    }

    #endregion

    #region Network

    /// <summary>
    /// Builds the URL from the app id and the sync user id, serializes the whole SyncDO to JSON and
    /// sends it encrypted as the body, which makes WWW issue a POST. The returned WWW is already
    /// running, so callers just yield on it.
    /// </summary>
    private WWW SendRequest(SyncDO syncDO)
    {
        var url = string.Format(ProgressUrl, Singleton<ConsoleUtils>.inst.appId, activeStateManager.GetUserId(), "FB");
        var serializedRequest = JsonWriter.Serialize(syncDO);
        Debug.Log("GM, Request url = " + url);

        Debug.Log("GM, Request method = " + syncDO.method);

        return new WWW(url, Encrypt(serializedRequest, activeStateManager.GetUserId()));
    }

    #endregion

    #region Encription

    /// <summary>
    /// The key is the lowercase hex SHA-1 of the UTF-8 key id, a 40-character string, and the text
    /// is encrypted in ECB mode. Only the same user id yields the same key in Decrypt.
    /// </summary>
    private byte[] Encrypt(string text, string keyId)
    {
        var shaAlgorithm = SHA1.Create();
        var hash = HexStringFromBytes(shaAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(keyId)));
        var bc = new BlowFishCS.BlowFish(hash);
        // Encrypt the string to an array of bytes.  
        var encrypted = bc.Encrypt_ECB(Encoding.UTF8.GetBytes(text));
        return encrypted;
    }

    /// <summary>
    /// Mirrors Encrypt with the same key derivation and ECB decryption, then reads the bytes back
    /// as UTF-8 text.
    /// </summary>
    private string Decrypt(byte[] data, string keyId)
    {
        var shaAlgorithm = SHA1.Create();
        var hash = HexStringFromBytes(shaAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(keyId)));
        var bc = new BlowFishCS.BlowFish(hash);
        var decrypted = bc.Decrypt_ECB(data);
        return Encoding.UTF8.GetString(decrypted);
    }

    /// <summary>
    /// Writes two lowercase hex digits per byte; for example, the bytes 0x0A and 0xFF give "0aff".
    /// </summary>
    private string HexStringFromBytes(byte[] bytes)
    {
        var sb = new StringBuilder();
        foreach (byte b in bytes)
        {
            var hex = b.ToString("x2");
            sb.Append(hex);
        }
        return sb.ToString();
    }
    #endregion

    #endregion
}
