/*
 * Holds one player's whole saved profile as a single serializable object, with a static instance
 * that Init fills by loading the default profile. Load runs a read task and parses the JSON. If
 * that fails, it builds a fresh profile from the GameResInfo tables and starts an asynchronous
 * save of it. It then rebuilds the achievement list when the tables hold more achievements than
 * the save. Save and SaveAsync write every field as JSON to a file path taken from userID.
 * GameResInfo.instance must be ready before Load or CreateNewUser run, since both read its ball
 * and achievement tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SWS;

[Serializable]
public class UserData
{

    /// <summary>
    /// Name of the default profile; it is also the starting userID and the base of the save file
    /// name, giving DefaultUser.json through GetSavePath.
    /// </summary>
    public const string DEFAULT_USER = "DefaultUser";                     //user working data
    /// <summary>
    /// Static, so JsonUtility leaves it out of the saved JSON; Init sets it, and CreateNewGame and
    /// SetOrldUserData work on it rather than on this.
    /// </summary>
    public static UserData instance;                                      //user information
    public string version;
    public int m_FirstDay;//首次游戏时间
    public float _TotalDamage; //总伤害
    public int _TotalDamageIndex; //总伤害索引
    public bool adoptTips;//是否显示飘窗
    public int adoptTipsIndex;//飘窗id
    public int m_PrestigeTipsIndex; //必胜气赛飘窗id
    public bool InGetEvaluat;//给好评
    public int gameTime;//完成多个关卡
    public int levelTime;//完成关卡
    public int EvaluateBoolIndex;//引导评价弹窗
    public bool removeADS;//移除屏蔽
    public float Ramdom_SpeedTime;//随机加速倍率时间
    public float Ramdom_PowerTime;//随机威力倍率时间
    public int Bouns_powerLevel;//随机威力倍率等级
    public float Bouns_DieTime;//随机时间
    public float Bouns_MaxDieTime;//最大T台
    public float Power_Multiple;//伤害翻倍
    public float DestoryProfitLevel;//清理星星收益成长
    public float OfflineRevenueLevel;//离线收益成长
    public int autoAtkTimeIndex;//自动攻击时间
    public bool firstGame = true;//第一次游戏
    public string userID = DEFAULT_USER;                                  //user ID
    public bool audio = true;
    public int currentGameLanguage = 1; //0 简体 1 英语 2 繁体 
    public int gameGold = 100;                                                                    //user money
    public int freeCount = 4;                                             //opening a box join count in the game
    public int currentfreeCount = 4;                                      //current can opening box join count
    public float freeRefreshTime;                                         //refresh time of the free box
    public int level = 1;                                                 //user level
    public int m_LockLevel= 1;                                               // 锁定等级
    public float currentSquareHP = 7f;                                    //current square hp
    public int currentClickLevel = 1;                                     //the level   of click
    public float gold;                                                     //collect gold
    public int goldIndex;                                                   //collect gold Index
    public int currentMultiple;                                           //current star multiple
    public int temporaryMultiple;                                         //the purchased star than multiple time is up,the existed limit the maximum multiple is multipled
    public float tapXSixTime;                                                //the temporary acquisition of the 6 times player values of remaining hours
    public float speedDoubleTime;                                            //the temporary acquisition of the double speed, remaining time
    public float revenueDoubleTime;                                          //the temporary acquisition of the double income, remaining time
    public float currentCollect;                                          //the current collection amount
    public int currentCollectIndex;                                          //the current collection amount Index
    public float bossCurrentHp = -1f;                                     //the current boss hp,activation boss used the data
    public int currentSquareHPIndex;                                      //the current square hp的索引
    public int bigBallCount;                                              // count of big ball
    public int bigMaxIndex;                                               //big ball max level index
    public int BossClearanceLevel;                                          //boss depth
    public string dateTimeStr;                                              //game exit time
    public float _SquareTotalHP; //方块总血量
    public int _SquareTotalHPIndex; //方块总血量索引
    public float _CurrentHitDamage; //当前小球总伤害
    public int _CurrentHitDamageIndex; //当前小球总伤害索引
    public int bossCurrentHpIndex = -1;                                  //the current boss hp index
    /// <summary>
    /// The six small-ball lists are parallel, one entry per BallBodyData item in table order,
    /// filled by CreateNewUser and rebuilt by CreateNewGame; each float list travels with a
    /// matching int index list.
    /// </summary>
    public List<bool> unlockBall = new List<bool>();                      //ball unlock
    public List<float> currentBallDamage = new List<float>();             //current ball damage
    public List<int> currentBallLevel = new List<int>();                  //current ball level
    public List<float> currentBallCost = new List<float>();               //current ball cost
    public List<int> currentBallDamageIndex = new List<int>();            //current ball damage index
    public List<int> currentBallCostIndex = new List<int>();              //current ball cost index
    /// <summary>
    /// Big-ball counterparts of the lists above, one entry per BigBallBodyData item.
    /// </summary>
    public List<bool> unlockBigBall = new List<bool>();                   //big ball unlock
    public List<float> currentBigBallDamage = new List<float>();          //current big ball damage
    public List<int> currentBigBallLevel = new List<int>();               //current big ball level
    public List<float> currentBigBallCost = new List<float>();            //current big ball cost
    public List<int> currentBigBallDamageIndex = new List<int>();         //current big ball damage index
    public List<int> currentBigBallCostIndex = new List<int>();           //current big ball cost index
    /// <summary>
    /// A fresh profile starts with fifteen entries in each list (7 and 0); Init refills a list that
    /// loaded empty.
    /// </summary>
    public List<float> currentSquareHPList = new List<float>();           //current square hp   data
    public List<int> currentSquareHPIndexList = new List<int>();         //current square hp   index data

    /// <summary>
    /// One record per GameAchieveData item, with ID equal to its position; Load rebuilds it when
    /// the table grows.
    /// </summary>
    public List<PlayerAchieveData> PlayerAchieveDataList = new List<PlayerAchieveData>();//玩家的成就数据

    public StarInfo BlockInfoDic;                                   //基地星星预制件信息，里面有3个List，贴图数量，BLOCK类型，多倍列表
    public int firstVedioCount; //观看第一个视频的次数
    public int secondVedioCount; //观看第二个视频的次数
    public int newPlayerIndexCount; //新手指引是观看广告的次数
    public BallItem currentBallItem; //当前使用的小球数据
    public bool IsGuideState; //引导次数
    public int ClickCount; //点击次数
    public bool IsRight = true; //是否向右滑动
    public bool IsVibrate; //是否震动
    public bool IsShowFrozenStar; //是否已显示体力引导

    /// <summary>
    /// Loads the default profile into instance and patches square HP lists that loaded empty; it
    /// must run after GameResInfo is ready and before other code reads instance.
    /// </summary>
    public static void Init()
    {
        instance = Load(DEFAULT_USER);

        // Each list is filled up to fifteen entries, one a block, holding the current scalar value.
        if (instance.currentSquareHPList.Count == 0 || instance.currentSquareHPIndexList.Count == 0)
        {
            for(int i = 0; i < 15; i++)
            {
                if (instance.currentSquareHPList.Count < 15) instance.currentSquareHPList.Add(instance.currentSquareHP);
                if (instance.currentSquareHPIndexList.Count < 15) instance.currentSquareHPIndexList.Add(instance.currentSquareHPIndex);
            }
        }
        // Overrides the saved value, so freeCount is 4 after every start while currentfreeCount
        // keeps its loaded value.
        instance.freeCount = 4;
    }

    /// <summary>
    /// Builds the write task from the current field values and submits it instead of running it
    /// here; the task is returned so the caller can follow it.
    /// </summary>
    public PersistTask SaveAsync()
    {
        var task = CreateSaveTask(this);
        task.Submit();
        return task;
    }

    /// <summary>
    /// Runs the write through Execute before returning, unlike SaveAsync.
    /// </summary>
    public void Save()
    {
        var task = CreateSaveTask(this);
        task.Execute();
    }

    /// <summary>
    /// Always returns a profile: any exception during the read or the parse is caught and logged,
    /// and a new profile takes its place.
    /// </summary>
    public static UserData Load(string userID = DEFAULT_USER)
    {
        UserData userData = null;
        try
        {
            var task = CreateLoadTask(userID);
            task.Execute();
            userData = JsonUtility.FromJson<UserData>(task.data);
        }
        catch
        {
            Debug.Log(typeof(UserData) + ": Error occur while loading UserData");
        }

        // Reached when the read or parse threw; the new profile is saved asynchronously so the
        // next Load finds a file.
        if (userData == null)
        {
            Debug.Log(typeof(UserData) + ": Create new UserData");
            userData = CreateNewUser();
            userData.SaveAsync();
        }

        //重新加载时，如果成就数量不对，那么便重新写入
        if (GameResInfo.instance.GameAchieveData.Count > userData.PlayerAchieveDataList.Count)
        {
            List<PlayerAchieveData> __PlayerAchieveDataList = new List<PlayerAchieveData>();
            // Rebuilds the list to the table's length: entries 0 to 3 keep their old progress,
            // entry 4 starts blank, and each later entry i copies old entry i-1. Example: 6 saved
            // entries and a table of 7 give new 5 from old 4 and new 6 from old 5. An entry whose
            // old one the save does not hold starts blank.
            for (int i = 0; i < GameResInfo.instance.GameAchieveData.Count; i++)
            {
                var playerData = new PlayerAchieveData();
                if (i < 4 && i < userData.PlayerAchieveDataList.Count)
                {
                    playerData.ID = i;
                    playerData.Counter = userData.PlayerAchieveDataList[i].Counter;
                    playerData.CollectLevel = userData.PlayerAchieveDataList[i].CollectLevel;
                }
                else if (i <= 4 || i > userData.PlayerAchieveDataList.Count)
                {
                    playerData.ID = i;
                }
                else
                {
                    playerData.ID = i;
                    playerData.Counter = userData.PlayerAchieveDataList[playerData.ID - 1].Counter;
                    playerData.CollectLevel = userData.PlayerAchieveDataList[playerData.ID - 1].CollectLevel;
                }
                __PlayerAchieveDataList.Add(playerData);
            }
            // Replaced in memory only; the file changes on the next save.
            userData.PlayerAchieveDataList = __PlayerAchieveDataList;
        }

        return userData;
    }

    /// <summary>
    /// Only builds the read task; the caller executes it and then reads its data.
    /// </summary>
    public static PersistTask CreateLoadTask(string userID = DEFAULT_USER)
    {
        return new PersistTask(PersistTask.Type.Read, GetSavePath(userID));
    }

    public static PersistTask CreateSaveTask(UserData userData)
    {
        // The true argument asks JsonUtility for indented output; the path follows the profile's
        // own userID, not DEFAULT_USER.
        return new PersistTask(PersistTask.Type.Write, GetSavePath(userData.userID), JsonUtility.ToJson(userData, true));
    }

    /// <summary>
    /// Only builds the delete task; nothing is removed until the caller runs it.
    /// </summary>
    public static PersistTask DeleteUserData(string userID = DEFAULT_USER)
    {
        return new PersistTask(PersistTask.Type.Delete, GetSavePath(userID));
    }

    public static string GetSavePath(string userID = DEFAULT_USER)
    {
        // Appends .json to the user ID and lets GamePersist place it, so the default profile maps
        // to DefaultUser.json.
        return GamePersist.GetSavePath(userID + ".json");
    }

    /// <summary>
    /// Builds a fresh profile in memory without saving it; gameGold is set to 0 here although its
    /// field initializer gives 100.
    /// </summary>
    public static UserData CreateNewUser()
    {
        var userData = new UserData();
        GameResInfo gameres = GameResInfo.instance;

        // version holds the local creation time as text.
        userData.version = System.DateTime.Now.ToString();
        userData.EvaluateBoolIndex = 0;
        userData.gameTime = 0;
        userData.levelTime = 0;
        userData.adoptTips = true;
        userData.m_PrestigeTipsIndex = 0;
        userData.audio = true;
        userData.removeADS = false;
        userData.InGetEvaluat = false;
        userData.gameGold = 0;
        userData.freeCount = 4;
        userData.currentfreeCount = 4;
        userData.autoAtkTimeIndex = 0;
        userData.freeRefreshTime = 0;
        userData.gold = 0;
        userData.tapXSixTime = 0;
        userData.speedDoubleTime = 0;
        userData.revenueDoubleTime = 0;
        userData.currentMultiple = 0;
        userData.temporaryMultiple = 0;
        userData.currentCollect = 0;
        userData.level = 1;
        userData.currentSquareHP = 7;
        userData.currentClickLevel = 1;
        userData.BossClearanceLevel = 0;
        userData.firstVedioCount = 0;
        userData.secondVedioCount = 0;
        userData.dateTimeStr = string.Empty;
        userData.newPlayerIndexCount = 0;
        userData.IsGuideState = true;
        userData.bigBallCount = 0;
        userData.bigMaxIndex = 0;
        userData.ClickCount = 0;
        userData.Bouns_DieTime = 0f;
        userData.Power_Multiple = 0f;
        userData.BlockInfoDic = new StarInfo();
        // Seeds each ball's unlock flag, damage and cost from the table at level 1, keeping list
        // order equal to table order.
        for (int i = 0; i < gameres.BallBodyData.Count; i++)
        {
            userData.unlockBall.Add(gameres.BallBodyData[i].islock);
            userData.currentBallDamage.Add(gameres.BallBodyData[i].damage);
            userData.currentBallDamageIndex.Add(gameres.BallBodyData[i].damageindex);
            userData.currentBallLevel.Add(1);
            userData.currentBallCost.Add(gameres.BallBodyData[i].cost);
            userData.currentBallCostIndex.Add(gameres.BallBodyData[i].costindex);
        }
        for (int i = 0; i < gameres.BigBallBodyData.Count; i++)
        {
            userData.unlockBigBall.Add(gameres.BigBallBodyData[i].islock);
            userData.currentBigBallLevel.Add(1);
            userData.currentBigBallDamage.Add(gameres.BigBallBodyData[i].damage);
            userData.currentBigBallDamageIndex.Add(gameres.BigBallBodyData[i].damageindex);
            userData.currentBigBallCost.Add(gameres.BigBallBodyData[i].cost);
            userData.currentBigBallCostIndex.Add(gameres.BigBallBodyData[i].costindex);
        }

        // Fifteen square HP slots, each starting at 7 with index 0, matching currentSquareHP.
        for (int i = 0; i < 15; i++)
        {
            userData.currentSquareHPList.Add(7);
            userData.currentSquareHPIndexList.Add(0);
        }

        // Blank records with IDs 0 to n-1, so the count check in Load does not trigger for a new
        // profile.
        for (int i = 0; i < GameResInfo.instance.GameAchieveData.Count; i++)
        {
            var playerData = new PlayerAchieveData();
            playerData.ID = i;
            userData.PlayerAchieveDataList.Add(playerData);
        }

        return userData;
    }

    /// <summary>
    /// Works on the static instance: each pass pads any big-ball list shorter than the table by one
    /// table default. Then, for a big ball whose damage is 1 or less, it appends the table damage
    /// and index again.
    /// </summary>
    private static void SetOrldUserData()
    {
        UserData userData = instance;
        GameResInfo gameres = GameResInfo.instance;

        for (int i = 0; i < gameres.BigBallBodyData.Count; i++)
        {
            if (userData.unlockBigBall.Count < gameres.BigBallBodyData.Count) userData.unlockBigBall.Add(gameres.BigBallBodyData[i].islock);
            if (userData.currentBigBallLevel.Count < gameres.BigBallBodyData.Count) userData.currentBigBallLevel.Add(1);
            if (userData.currentBigBallDamage.Count < gameres.BigBallBodyData.Count) userData.currentBigBallDamage.Add(gameres.BigBallBodyData[i].damage);
            if (userData.currentBigBallDamageIndex.Count < gameres.BigBallBodyData.Count) userData.currentBigBallDamageIndex.Add(gameres.BigBallBodyData[i].damageindex);
            if (userData.currentBigBallCost.Count < gameres.BigBallBodyData.Count) userData.currentBigBallCost.Add(gameres.BigBallBodyData[i].cost);
            if (userData.currentBigBallCostIndex.Count < gameres.BigBallBodyData.Count) userData.currentBigBallCostIndex.Add(gameres.BigBallBodyData[i].costindex);
            if (userData.currentBigBallDamage[i] <= 1)
            {
                userData.currentBigBallDamage.Add(gameres.BigBallBodyData[i].damage);
                userData.currentBigBallDamageIndex.Add(gameres.BigBallBodyData[i].damageindex);
            }
        }
        Debug.Log("SetOrldUserData");
    }

    /// <summary>
    /// Resets only the small-ball lists, level, square HP, square HP index and click level of the
    /// static instance; gold, big balls, achievements and settings are kept, and nothing is saved.
    /// </summary>
    public void CreateNewGame()
    {
        UserData userData = instance;
        GameResInfo gameres = GameResInfo.instance;

        // New lists rather than Clear, so any other reference to the old lists keeps the old
        // contents.
        userData.unlockBall = new List<bool>();
        userData.currentBallLevel = new List<int>();
        userData.currentBallDamage = new List<float>();
        userData.currentBallDamageIndex = new List<int>();
        userData.currentBallCost = new List<float>();
        userData.currentBallCostIndex = new List<int>();

        userData.level = 1;
        userData.currentSquareHP = 7;
        userData.currentSquareHPIndex = 0;
        userData.currentClickLevel = 1;
        // Refills the lists in table order with level 1 and the table's unlock, damage and cost
        // values, as CreateNewUser does.
        for (int i = 0; i < gameres.BallBodyData.Count; i++)
        {
            userData.unlockBall.Add(gameres.BallBodyData[i].islock);
            userData.currentBallLevel.Add(1);
            userData.currentBallDamage.Add(gameres.BallBodyData[i].damage);
            userData.currentBallDamageIndex.Add(gameres.BallBodyData[i].damageindex);
            userData.currentBallCost.Add(gameres.BallBodyData[i].cost);
            userData.currentBallCostIndex.Add(gameres.BallBodyData[i].costindex);
        }
    }

}

/// <summary>
/// Block layout data; the constructor makes every list non-null and empty, while Block_PointsID
/// stays 0.
/// </summary>
[System.Serializable]
public class StarInfo
{
    public int Block_PointsID;//基地星星预制件的ID
    public List<string> Block_PointSprite;//基地星星预制件的精灵路径
    public List<int> type;//类型
    public List<float> multipleList;//多倍列表
    public List<Vector3> blockVector3; //位置

    public StarInfo()
    {
        Block_PointSprite = new List<string>();
        type = new List<int>();
        multipleList = new List<float>();
        blockVector3 = new List<Vector3>();
    }
}
