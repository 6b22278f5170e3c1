/*
 * Loads the game's configuration once at startup and keeps it in the static instance. Load first
 * reads the GameResInfo resource with JsonUtility, which fills the version field. It then parses
 * each bundled CSV table through CsvData into a typed list. InitDic then builds lookups from those
 * lists, so Init must run before anything reads instance, LanguageDIC or GameLanguageDataDIC.
 * UpdateUnLockBallData later copies each ball's islock flag into UserData by list position.
 */
using SimpleJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameResInfo
{
    public const string RES_COMPANYDATA_PATH = "Config/CompanyData";
    public const string RES_GAININFO_PATH = "Config/GainInfo";
    public const string RES_SHIPINFO_PATH = "Config/OldShopInfo";
    public const string RES_GAMELANGUAGEDATA_PATH = "Config/GameLanguageData";
    public const string RES_GAMEACHIEVE_PATH = "Config/AchieveData";
    public const string RES_GAMEBOUNS_PATH = "Config/BounsData";
    //语言数据
    public static Dictionary<string, List<string>> LanguageDIC { get; private set; }
    /// <summary>
    /// Disk path of the same JSON file that Load reads through Resources under RES_NAME.
    /// </summary>
    public static string RES_ROOT_PATH = Application.dataPath + "/Resources";
    public static string RES_NAME = "GameResInfo";
    public static string RES_PATH = RES_ROOT_PATH + "/" + RES_NAME + ".json";
    //数据文件路径
    public static string RES_BALLBODYDATA_PATH = "Config/BallBodyData";
    public static string RES_BIGBALLBODYDATA_PATH = "Config/BigBallBodyData";
    public static GameResInfo instance;

    //资源版本号
    public string version;

    public static void Init()
    {
        // Load has to finish before InitDic, because InitDic reads GameLanguageData, which only
        // Load sets; a missing resource makes Load throw on text.text.
        instance = Load();
        instance.InitDic();
        mGameData.buriedJsonData = SimpleJson.SimpleJson.DeserializeObject<Dictionary<string, List<string>>>(Resources.Load<TextAsset>("Config/BuriedPointData").text);
    }

    /// <summary>
    /// 珠子数据
    /// </summary>
    public List<BallBodyData> BallBodyData { get; private set; }

    public List<BigBallBodyData> BigBallBodyData { get; private set; }

    public List<CompanyData> CompanyData { get; private set; }

    /// <summary>
    /// 商店数据
    /// </summary>
    public List<ShopInfo> ShopInfo { get; private set; }

    public List<GainInfo> GainInfo { get; private set; }
    public List<GameLanguageData> GameLanguageData { get; private set; }
    public List<AchieveData> GameAchieveData { get; private set; }
    public List<BounsData> GameBounsData { get; private set; }
    public Dictionary<string, GameLanguageData> GameLanguageDataDIC { get; private set; }

    private void InitDic()
    {
        var GameLanguageList = GameLanguageData;
        // ToDictionary throws on a repeated id, so every row of GameLanguageData must have a
        // unique id.
        GameLanguageDataDIC = GameLanguageList.ToDictionary(l => l.id);
        LoadNewTextName();
    }
    public void LoadNewTextName()
    {
        // The dictionary is recreated first, so a missing asset leaves LanguageDIC empty rather
        // than null and a reload drops earlier entries.
        LanguageDIC = new Dictionary<string, List<string>>();
        TextAsset text = Resources.Load<TextAsset>("Config/Language");
        if (text == null)
        {
            Debug.LogError("text is null");
            return;
        }
        var array = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(text.text);
        for (int i = 0; i < array.Count; i++)
        {
            var Table = array[i] as JsonObject;
            List<string> TextList = new List<string>();
            for (int j = 0; j < Table.Count; j++)
            {
                // Column 0 is the key and empty cells are skipped, so a row "k","Hello","","Hola"
                // gives key "k" with ["Hello","Hola"], and list positions shift past blanks.
                if (Table[j].ToString() != string.Empty && j != 0)
                {
                    TextList.Add(Table[j].ToString());
                }
            }
            // Add throws if two rows share the same first value.
            LanguageDIC.Add(Table[0].ToString(), TextList);
        }
    }
    public static GameResInfo Load()
    {
        TextAsset text = Resources.Load<TextAsset>(RES_NAME);
        // JsonUtility fills only serialized fields such as version; the table lists are
        // properties, so they are set one by one below.
        var gameResInfo = JsonUtility.FromJson<GameResInfo>(text.text);

        text = Resources.Load<TextAsset>(RES_BALLBODYDATA_PATH);
        // CsvData maps each CSV column to the field of the same name in the row type.
        gameResInfo.BallBodyData = new GameBasic.IO.CsvData(text.text).Parse<BallBodyData>().datas;

        text = Resources.Load<TextAsset>(RES_BIGBALLBODYDATA_PATH);
        gameResInfo.BigBallBodyData = new GameBasic.IO.CsvData(text.text).Parse<BigBallBodyData>().datas;

        text = Resources.Load<TextAsset>(RES_COMPANYDATA_PATH);
        gameResInfo.CompanyData = new GameBasic.IO.CsvData(text.text).Parse<CompanyData>().datas;

        text = Resources.Load<TextAsset>(RES_GAININFO_PATH);
        gameResInfo.GainInfo = new GameBasic.IO.CsvData(text.text).Parse<GainInfo>().datas;

        text = Resources.Load<TextAsset>(RES_SHIPINFO_PATH);
        gameResInfo.ShopInfo = new GameBasic.IO.CsvData(text.text).Parse<ShopInfo>().datas;

        text = Resources.Load<TextAsset>(RES_GAMELANGUAGEDATA_PATH);
        gameResInfo.GameLanguageData = new GameBasic.IO.CsvData(text.text).Parse<GameLanguageData>().datas;

        text = Resources.Load<TextAsset>(RES_GAMEACHIEVE_PATH);
        gameResInfo.GameAchieveData = new GameBasic.IO.CsvData(text.text).Parse<AchieveData>().datas;


        text = Resources.Load<TextAsset>(RES_GAMEBOUNS_PATH);
        gameResInfo.GameBounsData = new GameBasic.IO.CsvData(text.text).Parse<BounsData>().datas;
        return gameResInfo;
    }



    public void Save(string path, bool prettyPrint = false)
    {
        // JsonUtility skips properties, so the saved JSON holds version but none of the loaded
        // tables.
        string json = JsonUtility.ToJson(this, prettyPrint);
        new PersistTask(PersistTask.Type.Write, path, json).Execute();
    }

    public void UpdateUnLockBallData()
    {
        for (int i = 0; i < BallBodyData.Count; i++)
        {
            // Index i of BallBodyData pairs with index i of unlockBall, so unlockBall needs at
            // least as many entries as there are ball rows.
            UserData.instance.unlockBall[i] = BallBodyData[i].islock;
        }
    }
}
