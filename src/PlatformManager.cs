/*
 * Fetches and caches downloadable level data from a levels web service. One persistent instance
 * registers the device's push token. It also requests the levels published since the stored
 * revision and merges their number-to-URL pairs into the "LevelChangeList" preference. CheckLevel
 * downloads a level only when it appears there; the text is written to a file, DES-encrypted
 * outside the editor, and the entry removed. Requests run as coroutines that add access,
 * app-version and device headers and give up after 30 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using TinyJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Target type for each decoded element of the published-levels response; number becomes the
/// dictionary key and path the download URL.
/// </summary>
public class LevelModel {
    public int number;
    public string path;
}

public class PlatformManager : MonoBehaviour {
    private const int VERSION = 1;
    private const long REVISION = 20;
    private const string ACCESS_KEY = "YOUR_ACCESS_KEY";
    private const string SERVER = "http://levels-platform.example/api/";
    private const string LEVELS_URL = "levels/published?revision=";
    private const string GAME_ACCESS_HEADER = "X-GAME-ACCESS-KEY";
    private const string DEVICE_HEADER = "X-GAME-DEVICE-ID";
    private const string GAME_REVISION_HEADER = "X-GAME-REVISION-KEY";
    private const string APP_VERSION_HEADER = "X-APP-VERSION-KEY";
    private const string REVISION_KEY = "REVISION";

    private string deviceId;
    /// <summary>
    /// Only read in the editor, where true writes downloaded levels unencrypted into the project's
    /// Resources folder.
    /// </summary>
    private bool isNeedDownLoad = true;
    /// <summary>
    /// Set when a download starts and cleared when it finishes or fails; CheckLevel also resets it
    /// before deciding.
    /// </summary>
    public bool isDownloadActive = false;

    public static PlatformManager Instance {
        get;
        private set;
    }

    void Awake() {
        // A newer instance wins: the previous one's whole GameObject is destroyed before this one
        // becomes Instance and survives scene loads.
        if(Instance != null) {
            Destroy(Instance.gameObject);
            Instance = null;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);

        deviceId = SystemInfo.deviceUniqueIdentifier;
    }

    public void LoadLevelInfoFromServer() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        // The callback gets null on timeout or error; on success the body is merged and the
        // server's revision header is stored for PrepareURL to send next time.
        MakeRequest(PrepareURL(), null, (result) => {
            if (result == null) {
                return;
            }
            ParseResponse(result.text);
            var revisionId = result.responseHeaders[GAME_REVISION_HEADER];
            PlayerPrefs.SetString(REVISION_KEY, revisionId);
        });
    }

    private void ParseResponse(string response) {
        List<LevelModel> li = TinyJSON.Decoder.Decode(response).Make<List<LevelModel>>();

        Dictionary<int, string> newLevelsList = new Dictionary<int, string>();
        foreach (LevelModel lm in li) {
            // Dictionary.Add throws if the response lists the same level number twice.
            newLevelsList.Add(lm.number, lm.path);
        }
        Dictionary<int, string> savedList = null;

        if (PlayerPrefs.HasKey("LevelChangeList")) {
            savedList = BasePrefs.Get<Dictionary<int, string>>("LevelChangeList");
            // New entries overwrite saved ones with the same number, so a level still pending
            // download keeps only its latest URL.
            foreach (KeyValuePair<int, string> pair in newLevelsList) {
                if (savedList.ContainsKey(pair.Key)) {
                    savedList[pair.Key] = pair.Value;
                } else {
                    savedList.Add(pair.Key, pair.Value);
                }
            }
            BasePrefs.Set<Dictionary<int, string>>("LevelChangeList", savedList);
        } else {
            BasePrefs.Set<Dictionary<int, string>>("LevelChangeList", newLevelsList);
        }
    }

    private string PrepareURL() {
        if (!PlayerPrefs.HasKey(REVISION_KEY)) {
            // With no stored revision the query starts from the compiled REVISION, e.g.
            // "levels/published?revision=20".
            return LEVELS_URL + REVISION;
        }
        return LEVELS_URL + PlayerPrefs.GetString(REVISION_KEY);
    }

    public void GotRegistrationToken(string token) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        Debug.Log("PLATFORM GotRegistrationToken invoked");

        string plat = string.Empty;
        if (Application.platform == RuntimePlatform.Android) {
            plat = "ANDROID";
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            plat = "IOS";
        } else throw new Exception("Illegal platform Type");

        string json = "{\"deviceId\":\"" + deviceId + "\", \"pushToken\": \"" + token + "\", \"platform\":\"" + plat + "\"}";
        string path = "devices/register";
        byte[] customData = System.Text.Encoding.UTF8.GetBytes(json);
        // Passing a non-null body makes the WWW request a POST; the registration result is only
        // logged.
        MakeRequest(path, customData, (result) => {
            if (result == null) {
                Debug.Log("DONE with empty result");
            } else {
                Debug.Log("REGISTER DONE " + result.text);
            }
        });
    }

    public void DownloadLevel(int levelNumber) {
        isDownloadActive = true;
        string tempDir = Application.temporaryCachePath + "/MapData";
        if (!Directory.Exists(tempDir)) {
            Directory.CreateDirectory(tempDir);
        }
        Dictionary<int, string> changeList = null;
        if (PlayerPrefs.HasKey("LevelChangeList")) {
            changeList = BasePrefs.Get<Dictionary<int, string>>("LevelChangeList");
            // The indexer throws KeyNotFoundException for a level not in the list; CheckLevel
            // checks this before calling.
            string downloadPath = changeList[levelNumber];
            string fileName = string.Format("L{0}", levelNumber);
            StartCoroutine(DownLoadLevelData(levelNumber, downloadPath, (result) => {
                string encrResult = result;
                string endPath = string.Empty;
                // In the editor with isNeedDownLoad the plain text goes into
                // Assets/Game/Resources/MapData; on a device the encrypted text goes into the
                // temporary cache folder created above.
                if (Application.isEditor && isNeedDownLoad) {
                    endPath = Application.dataPath + "/Game/Resources/MapData/" + fileName + ".txt";
                } else if (!Application.isEditor) {
                    endPath = Application.temporaryCachePath + "/MapData/" + fileName + ".txt";
                    encrResult = Encrypt(result);
                }
                System.IO.File.WriteAllText(endPath, encrResult);

                // Removing the entry after the write keeps CheckLevel from fetching this level
                // again until a later response lists it.
                changeList.Remove(levelNumber);
                BasePrefs.Set<Dictionary<int, string>>("LevelChangeList", changeList);
                Debug.Log("DownLoad finished " + fileName);

                isDownloadActive = false;
            }));
            // Runs right after the coroutine starts, before the download has completed.
            LevelEntity.ClearLevelEntity();
        }
    }

    private IEnumerator DownLoadLevelData(int levelNumber, string downloadPath, Action<string> result) {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add(GAME_ACCESS_HEADER, ACCESS_KEY);
        headers.Add(APP_VERSION_HEADER, VERSION.ToString());
        headers.Add(DEVICE_HEADER, deviceId);

        WWW dldData = new WWW(downloadPath, null, headers);
        float elapsedTime = 0;
        // Time.deltaTime is scaled game time, so the 30-second limit stretches if the time scale
        // is slowed.
        while (!dldData.isDone) {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 30) {
                break;
            }
            yield return null;
        }

        // On timeout or error the callback is never invoked, so the change-list entry stays and
        // the level can be retried.
        if (!dldData.isDone || !string.IsNullOrEmpty(dldData.error)) {
            Debug.LogError("DownLoad level : " + levelNumber + " Failed " + dldData.error);
            isDownloadActive = false;
            yield break;
        }
        result(dldData.text);
    }

    private void MakeRequest(string url, byte[] data, Action<WWW> result) {
        StartCoroutine(CreateEnumerateRequest(url, data, result));
    }

    private IEnumerator CreateEnumerateRequest(string url, byte[] data, Action<WWW> result) {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add(GAME_ACCESS_HEADER, ACCESS_KEY);
        headers.Add(APP_VERSION_HEADER, VERSION.ToString());
        headers.Add(DEVICE_HEADER, deviceId);
        headers.Add("Content-Type", "application/json");

        WWW www = new WWW(SERVER + url, data, headers);
        float elapsedTime = 0;
        while (!www.isDone) {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 30) {
                break;
            }
            yield return null;
        }

        if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
            Debug.LogError("Load Failed " + www.error);
            // Callers get null for both timeout and HTTP error and cannot tell them apart.
            result(null);
            yield break;
        }
        result(www);
    }

    public static string Encrypt(string originalString) {
        if (String.IsNullOrEmpty(originalString)) {
            return String.Empty;
        }

        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        MemoryStream memoryStream = new MemoryStream();
        // The same 8-byte static array serves as DES key and IV, which Decrypt must match to
        // reverse this.
        CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(bytes, bytes), CryptoStreamMode.Write);
        StreamWriter writer = new StreamWriter(cryptoStream);
        writer.Write(originalString);
        writer.Flush();
        cryptoStream.FlushFinalBlock();
        writer.Flush();
        // GetBuffer can be longer than the written data, so only Length bytes are encoded into
        // Base64.
        return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }

    public static string Decrypt(string cryptedString) {
        // Input must be Base64 text produced by Encrypt; empty input returns an empty string
        // instead of throwing.
        if (String.IsNullOrEmpty(cryptedString)) {
            return String.Empty;
        }

        var des = new DESCryptoServiceProvider();
        MemoryStream memorystream = new MemoryStream(Convert.FromBase64String(cryptedString));
        CryptoStream cryptoStream = new CryptoStream(memorystream, des.CreateDecryptor(bytes, bytes), CryptoStreamMode.Read);
        StreamReader reader = new StreamReader(cryptoStream);
        return reader.ReadToEnd();
    }

    public void CheckLevel(int levelNumber) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return;
        }
        Dictionary<int, string> savedList = BasePrefs.Get<Dictionary<int, string>>("LevelChangeList", new Dictionary<int, string>());
        isDownloadActive = false;
        if (savedList != null && savedList.ContainsKey(levelNumber)) {
            DownloadLevel(levelNumber);
        }
    }

    /// <summary>
    /// Static field initializers run before any static method is used, so placing this last still
    /// gives Encrypt and Decrypt the array.
    /// </summary>
    private static byte[] bytes = ASCIIEncoding.ASCII.GetBytes("PLACEHLD");
}
