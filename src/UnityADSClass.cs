using UnityEngine;

/// <summary>
/// Grants the rewards that the game gives after an ad: the callers set what is given (on UIMain,
/// on the random reward panel, or the pending and offline gold) and call here from the ad's
/// callbacks.
/// </summary>
public class UnityADSClass
{
    public static UnityADSClass m_Instance = new UnityADSClass();

    /// <summary>
    /// With isAction, runs uiMain.m_Action; otherwise grants the gold and diamonds set on uiMain
    /// (m_AddADSGold, m_AddADSGoldIndex, m_AddADSDiamond), flying from m_StartPostion. The type is
    /// the kind of ad that was watched.
    /// </summary>
    public void AchieveReward(int type, bool isAction = true)
    {
        UIMain uiMain = GameMain.instance.uiMain;
        if (isAction)
        {
            if (uiMain.m_Action != null)
            {
                uiMain.m_Action();
            }
            return;
        }
        GrantReward(uiMain.m_AddADSGold, uiMain.m_AddADSGoldIndex, uiMain.m_AddADSDiamond, uiMain.m_StartPostion);
    }

    /// <summary>
    /// Banks the offline earnings times multiple and closes the collect panel.
    /// </summary>
    public void OfflineCollectDouble(int multiple)
    {
        GameMain.instance.uiMain._CollectMask.COLLECTADS(multiple);
    }

    /// <summary>
    /// Grants the reward shown on the random reward panel, times the panel's m_Multiple. The kind
    /// is 1 for the plain claim and 2 for the multiplied one.
    /// </summary>
    public void RamdomReward(int kind)
    {
        UIRamdomRewardPanel panel = GameMain.instance.uiMain.m_RewardPanel;
        float gold = MathfExpand.AsForFloat(panel.m_AddGold * panel.m_Multiple, panel.m_AddGoldIndex);
        GrantReward(gold, MathfExpand.MathfForIndex, (int)(panel.m_AddDiamond * panel.m_Multiple), panel.m_ButtonPosition);
    }

    /// <summary>
    /// Banks the pending gold times multiple. The kind is 0 for a plain collect and 1 after a video.
    /// </summary>
    public void CollectADSReward(int multiple, int kind)
    {
        GameMain.instance.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.instance._CurrentGold * multiple, GameMain.instance._CurrentGoldIndex);
        GameMain.instance.CurrengGoldSaveInUserData(multiple);
    }

    private void GrantReward(float gold, int goldIndex, int diamond, Vector3 from)
    {
        UIMain uiMain = GameMain.instance.uiMain;
        WorldRoot worldRoot = GameMain.instance.worldRoot;
        if (gold > 0)
        {
            worldRoot.StartGoldEffectOBJ(15, from, uiMain._AssetsImage.transform.position, false);
            uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, gold, goldIndex, 3f);
            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, gold, goldIndex);
            UserData.instance.goldIndex = MathfExpand.ADDIndex;
            uiMain.UpDataBallItem();
            uiMain.UpdateTopPanelInfo();
        }
        if (diamond > 0)
        {
            uiMain.LerpUpGameGold(diamond, 3f);
            // The diamond effect pool holds 20.
            worldRoot.StartDiamondsEffect(Mathf.Min(diamond, 20), from, uiMain.m_TopGameGold.transform.position);
        }
    }
}
