/*
 * Runs the welcome-back reward panel. OnEnter counts the shown gold up from 0 over three seconds,
 * keeping collect and close locked until it ends. In shop mode the buttons are hidden, and after
 * the count a TimedAction adds m_ShopGold to the player's gold and closes the panel. Otherwise
 * collect and double go through SDKSupervisorDemo ads and UnityADSClass.OfflineCollectDouble, with
 * the multiple field holding the double/X5 stage between clicks and openings. A separate diamonds
 * view, filled by SaveGameGoldLerpData, plays a gem effect and a gold count-up when collected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using DG.Tweening;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;

public class UICollectMaskPanel : BaseView
{
    [Header("GoldCollectPanel")]
    public GameObject m_GoldCollectPanel;
    public Text _WelcomeText;
    public Text _GoldText;
    private Text _collectText;
    private Text _doubleText;
    private Text diamondText;
    public Button _CollectButton, _DoubleGoldButton, _closeButton;
    private float _currentChangeGold;
    /// <summary>
    /// The amount shown during the count-up, kept as a value and index pair like the other gold
    /// amounts here.
    /// </summary>
    private int _currentChangeGoldIndex;

    public bool m_Receive;

    public int m_ShopIndex;
    public bool m_IsShop; // 是否是商城奖励进来的
    public float m_ShopGold; // 基础金币
    public int m_ShopGoldIndex;// 金币索引
    private bool m_CloseDelay;

    /// <summary>
    /// Drives the count-up; its Completion is the interpolation factor used in Update.
    /// </summary>
    private TimeCounter time = new TimeCounter();

    private TimedAction m_TimedAct; // 计时器

    //---Diamonds
    [Header("DiamondsPanel")]
    public GameObject m_DiamondsPanel;
    public Text m_D_WelcomeText;
    public Text m_D_DiamondsText;
    public Image m_D_DiamondsImage;
    public Button m_D_CollectButton;


    /// <summary>
    /// Kept from SaveGameGoldLerpData until the diamonds collect button uses them.
    /// </summary>
    private int m_SaveGameGold;
    private int m_LerpGameGold;
    private int m_AddGameGold;
    TimedAction m_DaimondsEffectTimeACT;
    public Transform m_DiamondsEffectObj;
    public BezierBase m_DiamondsEffectPrefab;
    public List<BezierBase> m_DiamondsEffectList = new List<BezierBase>();
    public HCTweenRectTranPosition _hctTween;

    /// <summary>
    /// Shop durations indexed by m_ShopIndex. Only the Cn array is read, so in Chinese the index
    /// must be 0 to 3.
    /// </summary>
    string[] m_ShopTipsTextCn = { "4小时", "24小时", "7天", "14天" };
    string[] m_ShopTipsTextEn = { "4Hour", "24Hour", "7Day", "14Day" };
    public override void OnExit()
    {

        base.OnExit();
    }

    private string GetWelcomeText()
    {
        switch (GameMain.instance._CurrentGameLanguage)
        {
            case GameLanguage.Cn:
                return "在您离开期间\n您获得了:";
            case GameLanguage.En:
                return "Welcome Back\nYou Get:";
        }
        return "Null";
    }

    private string GetShopTipsText(int index)
    {

        // Languages other than Cn and En fall through to the literal "Null".
        switch (GameMain.instance._CurrentGameLanguage)
        {
            case GameLanguage.Cn:
                return "经过 " + m_ShopTipsTextCn[index] + " \n您获得了:";
            case GameLanguage.En:
                return "Welcome Back\nYou Get:";
        }
        return "Null";
    }

    public void ShowTween()
    {
        _hctTween.PlayForward();
    }
    private void Awake()
    {
        time.SetTarget(0f);
        time.Start();
        _doubleText = _DoubleGoldButton.transform.Find("Text").GetComponent<Text>();
        _collectText = _CollectButton.transform.Find("Text").GetComponent<Text>();
        diamondText = transform.Find("Tween/DiamondsPanel/CollectButton/Text").GetComponent<Text>();
    }
    /// <summary>
    /// Double stage, kept across openings. It is 0 before any doubling and 2 after the first
    /// successful double, skipping 1. It returns to 0 once a doubled or X5 reward is granted.
    /// </summary>
    int multiple;
    public override void OnEnter()
    {
        base.OnEnter();
        // Labels are reset only at stage 0, so reopening at stage 2 keeps the "X 5" double label.
        if (multiple == 0)
        {
            _doubleText.text = GameMain.instance.GetGameLanguageText("Double");
            _collectText.text = GameMain.instance.GetGameLanguageText("COLLECT");
            diamondText.text = GameMain.instance.GetGameLanguageText("COLLECT");
        }
        // ReSetTimer starts the 3-second count-up and the typewriter loop. Clearing m_TimedAct
        // drops any shop payout still pending from an earlier opening.
        OpenPanel(1);
        UpdateMaskLanguage();
        ReSetTimer();
        m_TimedAct = null;

        // Shop rewards hide both buttons; the TimedAction built in Update pays out and closes
        // instead.
        _CollectButton.gameObject.SetActive(!m_IsShop);
        _DoubleGoldButton.gameObject.SetActive(!m_IsShop);

        if (GameController._instance.m_EditTest)
        {
            _DoubleGoldButton.interactable = true;
        }
        else
        {
            // Double is enabled only when a video ad is available, except in edit-test mode.
            _DoubleGoldButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
        }
        // Collect and close stay locked until Update sees the counter reach its target.
        ButtonInteractable(false);

        GameSoundManager._Ins.PlaySound("MachineLimb", 1);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["OutLineAppear"]);
    }
    private void Start()
    {
        _CollectButton.onClick.AddListener(() =>
        {
            CollectOnClick();
        });
        _DoubleGoldButton.onClick.AddListener(() =>
        {
            DoubleCollectOnClick();
        });

        _closeButton.onClick.AddListener(() =>
        {
            CollectOnClick();
        });


        m_D_CollectButton.onClick.AddListener(() =>
        {
            // The gem effect count is capped at 20: 35 added shows 20 gems, 8 shows 8.
            GameMain.instance.worldRoot.StartDiamondsEffect(m_AddGameGold <= 20 ? m_AddGameGold : 20, Vector2.zero, (Vector2)GameMain.instance.uiMain.m_TopGameGold.transform.position);

            // Animates the top bar from the saved to the target amount over 2 s while the panel
            // closes.
            GameMain.instance.uiMain.LerpUpGameGold(m_SaveGameGold, m_LerpGameGold, 2f);

            PanelManager.instance.CloseCurrentPanel();
            ShowButtoneGlow(2);
        });
    }



    /// <summary>
    ///  更新 语言文本显示
    /// </summary>
    public void UpdateMaskLanguage()
    {
        if (m_IsShop)
        {
            // m_ShopIndex picks the duration text; see m_ShopTipsTextCn for its range.
            _WelcomeText.text = GetShopTipsText(m_ShopIndex);
        }
        else
        {
            _WelcomeText.text = GameMain.instance.GetGameLanguageText("Welcome");
        }
    }


    /// <summary>
    /// The three are passed straight to LerpUpGameGold and the gem effect; only addGameGold is
    /// displayed.
    /// </summary>
    public void SaveGameGoldLerpData(int saveGameGold, int lerpGameGold, int addGameGold)
    {
        m_SaveGameGold = saveGameGold;
        m_LerpGameGold = lerpGameGold;
        m_AddGameGold = addGameGold;
        m_D_DiamondsText.text = addGameGold.ToString("0");
    }

    #region 面板打开、关闭、倒计时

    public void OpenPanel(int index = 1)
    {
        // Index 1 shows the gold view, 2 the diamonds view; any other value leaves both as they
        // are.
        if (index == 1)
        {
            m_GoldCollectPanel.SetActive(true);
            m_DiamondsPanel.SetActive(false);
        }
        else if (index == 2)
        {
            m_GoldCollectPanel.SetActive(false);
            m_DiamondsPanel.SetActive(true);
        }
    }
    public void ReSetTimer()
    {
        _currentChangeGold = 0;
        GameSoundManager._Ins.PlaySoundLoop("typewriter1", true);
        // Also zeroes the shown amount before the new 3 s count.
        time.SetTarget(3.0f);
        time.Start();
    }
    public void SetTimerTarGet(float time)
    {
        this.time.SetTarget(time);
        this.time.Start();
    }
    void Update()
    {
        // The shop payout timer is ticked only here, so it advances only while this component
        // updates.
        if (m_TimedAct != null)
        {
            m_TimedAct.Update();
        }
        if (time.HasTarget() && !time.ReachTarget())
        {
            time.Update();
            if (!m_CloseDelay)
            {
                if (m_IsShop)
                {
                    _GoldText.text = GameMain.instance.GetCompanyStr(Mathf.Lerp(0, m_ShopGold, time.Completion), m_ShopGoldIndex);
                }
                else
                {
                    // The shown total is pending damage scaled by 1 + 0.5 × multiple: 1x at stage
                    // 0, 2x at stage 2. The index is read from MathfExpand.MathfForIndex right
                    // after AsForFloat, the same pairing used with ADD and ADDIndex below.
                    float totalGold = (MathfExpand.AsForFloat(UserData.instance._TotalDamage * (1 + 0.5f * multiple), UserData.instance._TotalDamageIndex));
                    int totalGoldIndex = MathfExpand.MathfForIndex;
                    // Example: Completion 0.5 of a total of 800 shows 400.
                    _currentChangeGold = Mathf.Lerp(0, totalGold, time.Completion);
                    _currentChangeGoldIndex = totalGoldIndex;
                    _GoldText.text = GameMain.instance.GetCompanyStr(_currentChangeGold, _currentChangeGoldIndex);
                }

            }
        }

        // End of the count-up. Shop mode schedules its payout, the typewriter loop stops, collect
        // and close unlock, and the counter is retargeted to 0.
        if (time.HasTarget() && time.ReachTarget())
        {
            if (m_IsShop)
            {
                m_TimedAct = new TimedAction(() =>
                {
                    // LerpChangeGold gets the balance before it is increased, so the animation
                    // starts from the old amount.
                    GameMain.instance.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex, 1.5f);
                    UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex);
                    UserData.instance.goldIndex = MathfExpand.ADDIndex;
                    PanelManager.instance.CloseCurrentPanel();
                }, 1f, 1f);
                m_TimedAct.Start();
            }
            GameSoundManager._Ins.PlaySoundLoop("typewriter1", false);
            ButtonInteractable(true);
            SetTimerTarGet(0);
        }
    }
    public void CollectOnClick()
    {
        // Stops the count-up at once.
        SetTimerTarGet(0);
        ShowButtoneGlow(0);
        for (int i = 0; i < UserData.instance.unlockBigBall.Count; i++)
        {
            if (UserData.instance.unlockBigBall[i] == true)
            {
                break;
            }
        }

        if (GameController._instance.m_EditTest)
        {
            if (multiple == 2)
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(2);
            }
        }
        // Below stage 2 the single reward is requested from all three ad callbacks, so it is
        // granted whether the ad succeeds, is skipped or fails to load.
        if (multiple != 2)
        {
            SDKSupervisorDemo._ins.ShowADS(1, 1, () =>
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(1);
            }, () =>
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(1);
            }, () =>
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(1);
            }
                       );
        }
        else
        {
            // At stage 2 the doubled amount is granted here, or above in edit-test mode.
            if (!GameController._instance.m_EditTest)
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(2);
            }
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offlinex5_collect_behave"]);
            // Back to stage 0, so the next opening starts again from the plain double offer.
            multiple = 0;
        }
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["OutLineCollect"]);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offline_collect_behave"]);
    }
    public void COLLECTADS(int doubel = 1)
    {
        // doubel scales only the value, not its index: 150 at index 0 with doubel 2 adds 300 at
        // index 0.
        GameMain.instance.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex, 1.5f);
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        // Pending damage is cleared and a save is flagged, so the same offline amount is not
        // collected again.
        UserData.instance._TotalDamage = 0;
        UserData.instance._TotalDamageIndex = 0;
        GameMain.instance._CanSaveUserData = true;
        GameMain.instance.uiMain.UpDataBallItem();
        PanelManager.instance.CloseCurrentPanel();
    }
    private void DoubleCollectOnClick()
    {
        // A target just above 0 ends a running count-up on the next frame, which shows the full
        // amount and unlocks collect and close, whatever the ad then does.
        SetTimerTarGet(0.01f);
        // Edit-test mode runs the same stage logic as the ad success callback below without
        // waiting for the ad.
        if (GameController._instance.m_EditTest)
        {
            if (multiple == 2)
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(5);
                multiple = 0;
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offlinex5_x5_ads"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offlinex5_x5_behave"]);
            }
            else
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["OutLineDouble"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offline_double_behave"]);
                multiple++;
                if (multiple == 1)
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["offlinex5_appear"]);
                    multiple++;
                    ShowTween();
                    _doubleText.text = "X 5";
                }
            }
        }

        // Skip and failure do nothing, so the stage stays unchanged. On success at stage 2 the X5
        // reward is granted and the stage resets. Otherwise the stage jumps from 0 to 2, the tween
        // replays and the button becomes X 5.
        SDKSupervisorDemo._ins.ShowADS(2, 0, () =>
        {
            // 多倍广告奖励
            if (multiple == 2)
            {
                UnityADSClass.m_Instance.OfflineCollectDouble(5);
                multiple = 0;
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offlinex5_x5_ads"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offlinex5_x5_behave"]);
            }
            else
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["OutLineDouble"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_offline_double_behave"]);
                multiple++;
                if (multiple == 1)
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["offlinex5_appear"]);
                    multiple++;
                    ShowTween();
                    _doubleText.text = "X 5";
                }
            }

        }, () =>
        {
        }, () =>
        {
        });
    }
    private void OpenPanel()
    {
        GameController._instance.OpenUICollectMaskPanel();
    }
    private void ClosePanel()
    {

    }


    public void ButtonInteractable(bool on)
    {
        // The double button is left out here; OnEnter sets it from ad availability.
        _CollectButton.interactable = on;
        _closeButton.interactable = on;
    }
    private void ShowButtoneGlow(int GlowID)
    {
    }
    #endregion
}
