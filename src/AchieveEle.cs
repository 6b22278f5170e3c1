/*
 * Drives one achievement row in a list. InitData(id) reads the reward config from GameResInfo and
 * the player's progress from UserData. It caches the row's child buttons and computes the reward
 * through ResetData and ClaimRewardType. While IsShow is set, Update calls ResetButton every
 * frame, which enables or dims the buttons from MissionComplete and from whether a video ad is
 * available. A plain claim grants the reward at once. A double claim passes tripled amounts to
 * UIMain and UnityADSClass once the rewarded ad succeeds. Both kinds of claim advance the collect
 * level, send analytics events and pause the refresh for 0.2s.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CommonUtils;


public class AchieveEle : MonoBehaviour
{
    /// <summary>
    /// Used as an index into both GameResInfo.GameAchieveData and UserData.PlayerAchieveDataList,
    /// so both lists must hold this id.
    /// </summary>
    int m_ID = 0;

    public Text Achieve_Title;
    public Text Achieve_Explain;
    public Text Gift_Text;
    public Image Gift_Pic;

    Text gatherText;
    Text tripleGatherText;

    /// <summary>
    /// Gold is kept as a float value plus an index, the same pair form the UserData gold and the
    /// MathfExpand helpers use.
    /// </summary>
    private float m_AddGold = 0;
    private int m_AddGoldIndex;
    private int m_AddDiamond = 0;

    WorldRoot _worldRoot;
    UIMain _uIMain;

    public List<Sprite> SpriteList = new List<Sprite>();

    int RewardType;
    int RewardNum;
    int RewardNum2;
    public float ADSMultiple = 3f;

    Button ClaimButton;
    Button DoubleButton;

    Animation CommonGlowList;
    Animation DoubleGlowList;

    Text ClaimButton_Text;
    Text DoubleButton_Text;

    Image DoubleButton_Pic;
    Image doubleButtonImage;

    /// <summary>
    /// Gates the per-frame ResetButton. A click clears it and ReShowButton sets it again after
    /// 0.2s.
    /// </summary>
    bool IsShow = false;
    void Start()
    {
        // InitData fetches these again, so they are set even when InitData runs before Start.
        _worldRoot = GameMain.instance.worldRoot;
        _uIMain = GameMain.instance.uiMain;

    }

    void Update()
    {
        if (IsShow)
        {
            ResetButton();
        }
    }

    void onDisable()
    {
        IsShow = false;
    }

    public void InitData(int id)
    {
        m_ID = id;
        Achieve_Title.text = GameMain.instance.GetGameLanguageText(GameResInfo.instance.GameAchieveData[id].ENTitle);

        gatherText = transform.transform.Find("Button/ButtonControl/Text").GetComponent<Text>();
        tripleGatherText = transform.transform.Find("DoubleButton/ButtonControl/Text").GetComponent<Text>();
        gatherText.text = GameMain.instance.GetGameLanguageText("GATHER");
        // The double button is labelled with the same localized word plus "X3", matching the
        // tripled amounts the ad reward sends.
        tripleGatherText.text = gatherText.text + "X3";
        Achieve_Explain.text = UserData.instance.PlayerAchieveDataList[m_ID].GetAchieve();

        RewardType = GameResInfo.instance.GameAchieveData[id].RewardType;
        RewardNum = GameResInfo.instance.GameAchieveData[id].RewardNum;
        RewardNum2 = GameResInfo.instance.GameAchieveData[id].RewardNum2;

        // Reward type 2 uses SpriteList[1] at half scale and every other type uses SpriteList[0]
        // at quarter scale, so SpriteList needs at least two entries.
        if (RewardType == 2)
        {
            Gift_Pic.sprite = SpriteList[1];
            Gift_Pic.SetNativeSize();
            Gift_Pic.transform.localScale = 0.5f * Vector3.one;
        }
        else
        {
            Gift_Pic.sprite = SpriteList[0];
            Gift_Pic.SetNativeSize();
            Gift_Pic.transform.localScale = 0.25f * Vector3.one;
        }

        _worldRoot = GameMain.instance.worldRoot;
        _uIMain = GameMain.instance.uiMain;

        // Both buttons start non-interactable. The first Update after ResetData turns them on
        // through ResetButton if the mission is complete.
        ClaimButton = transform.Find("Button").GetComponent<Button>();
        ClaimButton.onClick.AddListener(OnClaim);
        ClaimButton.interactable = false;
        ClaimButton_Text = transform.Find("Button/ButtonControl/Text").GetComponent<Text>();

        DoubleButton = transform.Find("DoubleButton").GetComponent<Button>();
        DoubleButton.onClick.AddListener(OnDoubleCaim);
        DoubleButton.interactable = false;
        DoubleButton_Text = transform.Find("DoubleButton/ButtonControl/Text").GetComponent<Text>();
        DoubleButton_Pic = transform.Find("DoubleButton/ButtonControl/Image").GetComponent<Image>();
        doubleButtonImage = DoubleButton.GetComponent<Image>();

        CommonGlowList = transform.Find("CommonGlowList/CollectButton_glow").GetComponent<Animation>();
        DoubleGlowList = transform.Find("DoubleGlowList/CollectButton_glow").GetComponent<Animation>();
        // The glow animations stay hidden until ShowCommonGlow or ShowDoubleGlow turns them on at
        // click time.
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);

        ResetData();
    }


    /// <summary>
    /// Clears all amounts before recomputing them, so a value left over from an earlier reward type
    /// cannot leak into this one. It then turns the per-frame refresh on.
    /// </summary>
    public void ResetData()
    {
        m_AddGold = 0;
        m_AddGoldIndex = 0;
        m_AddDiamond = 0;

        ClaimRewardType(RewardType);
        IsShow = true;

    }

    /// <summary>
    /// A complete mission makes the claim button fully opaque and interactable. The double button
    /// follows SDKSupervisorDemo._ins.HasVideoADS and is dimmed to alpha 0.3 when no ad is ready.
    /// An incomplete mission dims and disables both. The explanation text is refreshed each call as
    /// well, so progress stays current.
    /// </summary>
    void ResetButton()
    {
        if (UserData.instance.PlayerAchieveDataList[m_ID].MissionComplete())
        {

            transform.Find("Button").GetComponent<Image>().color = new Color(1, 1, 1, 1);
            transform.Find("DoubleButton").GetComponent<Image>().color = new Color(1, 1, 1, 1);
            ClaimButton_Text.color = new Color(1, 1, 1, 1);
            ClaimButton.interactable = true;
            if (SDKSupervisorDemo._ins.HasVideoADS)
            {
                doubleButtonImage.color = new Color(1, 1, 1, 1);
                DoubleButton_Text.color = new Color(1, 1, 1, 1);
                DoubleButton_Pic.color = new Color(1, 1, 1, 1);
            }
            else
            {
                doubleButtonImage.color = new Color(1, 1, 1, 0.3f);
                DoubleButton_Text.color = new Color(1, 1, 1, 0.3f);
                DoubleButton_Pic.color = new Color(1, 1, 1, 0.3f);
            }
            DoubleButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
        }
        else
        {
            transform.Find("Button").GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            transform.Find("DoubleButton").GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);

            ClaimButton_Text.color = new Color(1, 1, 1, 0.3f);
            DoubleButton_Text.color = new Color(1, 1, 1, 0.3f);

            DoubleButton_Pic.color = new Color(1, 1, 1, 0.3f);
            doubleButtonImage.color = new Color(1, 1, 1, 0.3f);


            ClaimButton.interactable = false;
            DoubleButton.interactable = false;
        }
        Achieve_Explain.text = UserData.instance.PlayerAchieveDataList[m_ID].GetAchieve();
    }

    void ClaimRewardType(int type)
    {

        // Type 1 scales the current ball damage by RewardNum. Type 2 is a flat diamond count. Type
        // 3 takes gold and its index straight from RewardNum and RewardNum2 and leaves Gift_Text
        // unchanged. Any other type grants nothing.
        switch (type)
        {
            case 1:
                m_AddGold = _worldRoot.StatisticsBallDamage();
                m_AddGoldIndex = _worldRoot.totalDamageIndex;
                // AsForFloat reports the resulting index through the static
                // MathfExpand.MathfForIndex, so that field must be read right after this call.
                m_AddGold = MathfExpand.AsForFloat((m_AddGold * RewardNum), m_AddGoldIndex);
                m_AddGoldIndex = MathfExpand.MathfForIndex;
                Gift_Text.text = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
                break;
            case 2:
                m_AddDiamond = RewardNum;
                // For example, a RewardNum of 50 is shown as "50G".
                Gift_Text.text = m_AddDiamond + "G";
                break;
            case 3:
                m_AddGold = RewardNum;
                m_AddGoldIndex = RewardNum2;
                break;
            default:

                break;
        }
    }

    void OnClaim()
    {
        ShowCommonGlow();
        // The ad call is given empty callbacks, so the plain claim's reward never depends on how
        // the ad ends.
        SDKSupervisorDemo._ins.ShowADS(1, 2, () => { }, () => { }, () => { });

        if (m_AddGold > 0)
        {
            _worldRoot.StartGoldEffectOBJ(15, Gift_Text.transform.position, _uIMain._AssetsImage.transform.position, false);
            // The counter animation is started before the add, so it receives the old balance and
            // runs from there to the new total over 3s.
            _uIMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, m_AddGold, m_AddGoldIndex, 3f);

            // ADD returns the new value and leaves its index in the static MathfExpand.ADDIndex,
            // which the next line must read before any other ADD call.
            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, m_AddGold, m_AddGoldIndex);
            UserData.instance.goldIndex = MathfExpand.ADDIndex;

            _uIMain.UpDataBallItem();
            _uIMain.UpdateTopPanelInfo();
        }

        if (m_AddDiamond > 0)
        {
            _uIMain.LerpUpGameGold(m_AddDiamond, 3f);
            _worldRoot.StartDiamondsEffect(m_AddDiamond, Gift_Text.transform.position, _uIMain.m_TopGameGold.transform.position);
        }

        // Advances the achievement to its next collect level. Only ids 0 to 4 send analytics
        // events; any other id sends none.
        UserData.instance.PlayerAchieveDataList[m_ID].AddCollectLevel();
        if (m_ID == 0)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["FirstTaskSingleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_1_x1_behave"]);
        }
        else if (m_ID == 1)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["SecondTaskSingleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_2_x1_behave"]);
        }
        else if (m_ID == 2)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ThirdTaskSingleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_3_x1_behave"]);
        }
        else if (m_ID == 3)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ForthTaskSingleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_4_x1_behave"]);
        }
        else if (m_ID == 4)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["FifthTaskSingleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_5_x1_behave"]);
        }

        // Stops the refresh and locks the button at once, so a second tap cannot claim again
        // before ReShowButton runs 0.2s later.
        IsShow = false;
        ClaimButton.interactable = false;
        Invoke("ReShowButton", 0.2f);
    }

    /// <summary>
    /// Sends the amounts to UIMain and lets UnityADSClass.AchieveReward hand out the reward, rather
    /// than adding gold here.
    /// </summary>
    void OnDoubleCaim()
    {

        // With m_EditTest set, the reward is granted immediately using ADSMultiple (default 3)
        // without waiting for the ad. The ad below is still shown. Diamonds are truncated to int
        // after the float multiply, so 5 diamonds become 15.
        if (GameController._instance.m_EditTest)
        {
            _uIMain.m_AddADSGold = m_AddGold * ADSMultiple;
            _uIMain.m_AddADSGoldIndex = m_AddGoldIndex;
            _uIMain.m_AddADSDiamond = (int)(m_AddDiamond * ADSMultiple);
            _uIMain.m_StartPostion = Gift_Text.transform.position;
 
            UnityADSClass.m_Instance.AchieveReward(2, false);
            UserData.instance.PlayerAchieveDataList[m_ID].AddCollectLevel();
        }

        ShowDoubleGlow();
        // The success callback uses a fixed factor of 3 and advances the collect level only when
        // the ad completes. The other two callbacks do nothing.
        SDKSupervisorDemo._ins.ShowADS(2, 2, () =>
        {
            _uIMain.m_AddADSGold = m_AddGold * 3;
            _uIMain.m_AddADSGoldIndex = m_AddGoldIndex;
            _uIMain.m_AddADSDiamond = m_AddDiamond * 3;
             _uIMain.m_StartPostion = Gift_Text.transform.position;

            UnityADSClass.m_Instance.AchieveReward(2, false);
            UserData.instance.PlayerAchieveDataList[m_ID].AddCollectLevel();
        }, () => { }, () => { });


        if (m_ID == 0)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["FirstTaskDoubleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_1_x2_behave"]);
        }
        else if (m_ID == 1)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["SecondTaskDoubleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_2_x2_behave"]);
        }
        else if (m_ID == 2)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ThirdTaskDoubleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_3_x2_behave"]);
        }
        else if (m_ID == 3)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ForthTaskDoubleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_4_x2_behave"]);
        }
        else if (m_ID == 4)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["FifthTaskDoubleGain"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["mission_5_x2_behave"]);
        }

        // Locks the double button and pauses the refresh until ReShowButton runs.
        IsShow = false;
        DoubleButton.interactable = false;

        Invoke("ReShowButton", 0.2f);
    }

    /// <summary>
    /// Restarts the glow only when it is not already playing. It also queues its own ReShowButton,
    /// so a click queues two; both set the same state.
    /// </summary>
    void ShowCommonGlow()
    {
        if (!CommonGlowList.isPlaying)
        {
            CommonGlowList.gameObject.SetActive(true);
            CommonGlowList.Play();
        }
        IsShow = false;
        Invoke("ReShowButton", 0.2f);
    }

    void ShowDoubleGlow()
    {
        if (!DoubleGlowList.isPlaying)
        {
            DoubleGlowList.gameObject.SetActive(true);
            DoubleGlowList.Play();
        }
        IsShow = false;
        Invoke("ReShowButton", 0.2f);

    }

    /// <summary>
    /// Resumes the per-frame refresh but forces both buttons off. The next Update's ResetButton
    /// then re-enables them only if the updated achievement is complete again.
    /// </summary>
    void ReShowButton()
    {
        IsShow = true;
        ClaimButton.interactable = false;
        DoubleButton.interactable = false;
    }



}
