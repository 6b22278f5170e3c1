/*
 * Loads the language table into Config._languageDic and the saved language into Config.languageStr
 * when the object awakes, and writes the language back to PlayerPrefs whenever the app loses
 * focus. Player data is one JSON object under the key "UserData" that holds only the languageStr
 * field, named after that field. The static helpers read JSON from Resources text assets or from
 * PlayerPrefs strings, and return null when the asset or the saved string is missing.
 */
using GameBasic;
using SimpleJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 静态数据管理类
/// </summary>
public class DataManager : MonoBehaviour
{
    private void Awake()
    {
        LoadLanguageData();
        LoadUserData();
    }
    
    private void OnApplicationFocus(bool focusStatus)
    {
        // The empty statement makes gaining focus do nothing, so only losing focus, as when the
        // app goes to the background, saves.
        if (focusStatus) ;
        else
            SaveUserData();
    }

    #region 语言配置表

    /// <summary>
    /// 读取语言配置表
    /// </summary>
    private void LoadLanguageData()
    {
        JsonArray jsonArray = DeserializeObjectJsonArray("Config/Language");
        // The dictionary is replaced on every load, so calling this again drops all earlier
        // entries.
        Config._languageDic = new Dictionary<string, LanguageJsonData>();
        LanguageJsonData languageJsonData;
        if (jsonArray != null)
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                languageJsonData = new LanguageJsonData();
                JsonObject jsonObject = jsonArray[i] as JsonObject;
                languageJsonData.ID = jsonObject.GetString("ID");
                languageJsonData.languageDic = new Dictionary<string, string>();
                // Each row keeps only its CN and EN columns, keyed by the same codes that
                // Config.languageStr holds.
                languageJsonData.languageDic.Add("CN", jsonObject.GetString("CN"));
                languageJsonData.languageDic.Add("EN", jsonObject.GetString("EN"));
                
                // A repeated ID keeps the first row and only logs an error.
                if (!Config._languageDic.ContainsKey(languageJsonData.ID))
                {
                    Config._languageDic.Add(languageJsonData.ID, languageJsonData);
                }
                else
                {
                    Debug.LogError("语言表有重复ID:" + languageJsonData.ID);
                }
            }
        }
    }
    #endregion
    #region 玩家数据

    /// <summary>
    /// 读取玩家数据
    /// </summary>
    private void LoadUserData()
    {
        JsonObject jsonObject = IsOldUserJobj("UserData");
        if (jsonObject != null)
        {
            // The saved key is the literal field name, so renaming languageStr changes the key,
            // and earlier saves then stop loading.
            Config.languageStr = jsonObject.GetString(nameof(Config.languageStr));
        }
        else {
            // With nothing saved, the language is the default CN.
            Config.languageStr = "CN";
        }
    }

    /// <summary>
    /// 保存玩家数据
    /// </summary>
    private void SaveUserData()
    {
        JsonObject jo = new JsonObject();
        jo.Add(nameof(Config.languageStr), Config.languageStr);
        PlayerPrefsCustom("UserData", jo.ToString());
    }
    #endregion


    #region 

	/// <summary>
    /// 读取Json数据JsonObject格式
    /// </summary>
    /// <param name="Path">路径</param>
    /// <returns>数据</returns>
    public static JsonObject DeserializeObjectJsonObject(string Path)
    {
        // Resources.Load takes a path under a Resources folder without the extension and returns
        // null when no such asset exists; that case is logged and handed back to the caller as
        // null.
        TextAsset textAsset = Resources.Load<TextAsset>(Path);
        if (textAsset == null || textAsset.text == null)
        {
            Debug.LogError("配置表路径错误");
            return null;
        }
        var data = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(textAsset.text);
        return data;
    }

	/// <summary>
    /// 读取Json数据JsonArray格式
    /// </summary>
    /// <param name="Path">路径</param>
    /// <returns>数据</returns>
    public static JsonArray DeserializeObjectJsonArray(string Path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(Path);
        if (textAsset == null || textAsset.text == null)
        {
            Debug.LogError("配置表路径错误");
            return null;
        }
        var data = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(textAsset.text);
        return data;
    }

    #region PlayerPrefs

    /// <summary>
    /// 读取PlayerPrefs创建的JsonArray
    /// </summary>
    /// <param name="keyword">关键词</param>
    /// <returns>Json值</returns>
    private static JsonArray IsOldUser(string keyword)
    {

        // PlayerPrefs.GetString returns an empty string for a missing key, so an absent save and
        // an empty save both count as no data.
        if (PlayerPrefs.GetString(keyword) != null && !PlayerPrefs.GetString(keyword).Equals(string.Empty))
        {
            JsonArray datas = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(PlayerPrefs.GetString(keyword));
            return datas;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 读取PlayerPrefs创建的JsonObject
    /// </summary>
    /// <param name="keyword">关键词</param>
    /// <returns>JsonObject</returns>
    private static JsonObject IsOldUserJobj(string keyword)
    {

        if (PlayerPrefs.GetString(keyword) != null && !PlayerPrefs.GetString(keyword).Equals(string.Empty))
        {
            JsonObject datas = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(PlayerPrefs.GetString(keyword));
            return datas;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// PlayerPrefs写入 
    /// </summary>
    /// <param name="key">关键词</param>
    /// <param name="value">数据String类型</param>
    private static void PlayerPrefsCustom(string key, string value)
    {
        // SetString only stages the value; Save writes it to disk, so it survives the app being
        // killed in the background.
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
    #endregion
    #endregion
}
