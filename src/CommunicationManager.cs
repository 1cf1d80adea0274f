using System;
using System.Collections;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends the game's requests to the server, stores each table of the reply through its manager, and
/// keeps the stored user id encrypted (Rijndael with a 256-bit block).
/// </summary>
public class CommunicationManager : SingletonMonoBehaviour<CommunicationManager>
{
    /// <summary>
    /// The server's reply; a table left out of it stays null and is not stored.
    /// </summary>
    [Serializable]
    public class ResponseData
    {
        public UserMapModel user_map;
        public UserCharacterWordModel[] user_character_word;
        public MasterTextModel[] master_text;
        public UserTweetRecordModel user_tweet_record;
        public int learn_word_count;
        public TmpWordAnalysis[] word_analysis;
        public bool can_watch_ad;
    }

    /// <summary>
    /// The address the api name is added to, e.g. http://localhost:8000/ gives http://localhost:8000/home.
    /// </summary>
    public string serverURL = string.Empty;

    [SerializeField]
    private string encryptKey = "k7Qp2Vx9Lm4Rt8Wz1Nb6Hc3Jd5Fg0Sye";

    [SerializeField]
    private string encryptIV = "Ua8Ee2Ko5Ix7Yq1Tw4Pm9Zr3Bn6Vc0Lh";

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// POSTs the JSON of data (nothing for null or "") to serverURL + api; loading lasts until the
    /// reply is stored, then callback runs.
    /// </summary>
    public void RequestServerData(string api, object data, Action callback)
    {
        SingletonMonoBehaviour<LoadingManager>.Instance.SetLoading(true);
        var json = (data == null || string.Empty.Equals(data)) ? string.Empty : JsonUtility.ToJson(data);
        StartCoroutine(request(api, json, callback));
    }

    private IEnumerator request(string api, string json, Action callback)
    {
        var webRequest = UnityWebRequest.Post(serverURL + api, json);
        yield return webRequest.SendWebRequest();
        if (webRequest.error != null)
        {
            Debug.LogError(api + ": " + webRequest.error);
            SingletonMonoBehaviour<LoadingManager>.Instance.SetLoading(false);
            yield break;
        }
        var response = JsonUtility.FromJson<ResponseData>(webRequest.downloadHandler.text);
        if (response.user_map != null)
        {
            SingletonMonoBehaviour<UserMapModelManager>.Instance.Set(response.user_map);
        }
        if (response.user_character_word != null)
        {
            SingletonMonoBehaviour<UserCharacterWordModelManager>.Instance.Set(response.user_character_word);
        }
        if (response.master_text != null)
        {
            SingletonMonoBehaviour<MasterTextModelManager>.Instance.Set(response.master_text);
        }
        if (response.user_tweet_record != null)
        {
            SingletonMonoBehaviour<UserTweetRecordModelManager>.Instance.Set(response.user_tweet_record);
        }
        LocalDataManager.TmpLearnWordCount = response.learn_word_count;
        LocalDataManager.tmpWordAnalysisList = response.word_analysis;
        LocalDataManager.TmpCanWatchAd = response.can_watch_ad;
        SingletonMonoBehaviour<LoadingManager>.Instance.SetLoading(false);
        if (callback != null)
        {
            callback();
        }
    }

    public string EncryptRJ256(string plain_text)
    {
        return Convert.ToBase64String(rijndael(true, Encoding.UTF8.GetBytes(plain_text)));
    }

    public string DecryptRJ256(string encrypted_text)
    {
        return Encoding.UTF8.GetString(rijndael(false, Convert.FromBase64String(encrypted_text)));
    }

    private byte[] rijndael(bool encrypt, byte[] input)
    {
        var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(256)), new Pkcs7Padding());
        cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(Encoding.UTF8.GetBytes(encryptKey)), Encoding.UTF8.GetBytes(encryptIV)));
        return cipher.DoFinal(input);
    }
}
