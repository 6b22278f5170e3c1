/*
 * Offers a random bonus chosen by uiMain.BounsID, either gold scaled from the world's total ball
 * damage or a fixed diamond amount. The player claims it by watching an ad, either at 1x or at a
 * multiplier that grows with bigBallCount. OnEnter builds the reward text and button state, plays
 * a sound and the tween. Each claim button waits for the current animation, plays its glow, then
 * asks for an ad whose callbacks grant the reward through UnityADSClass, logs analytics events and
 * closes the panel. m_Multiple and m_ButtonPosition are public fields set just before each ad
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow.UIBase;
using DG.Tweening;

public class UIRamdomRewardPanel : BaseView
{
    [Header("Center")]
    public Transform m_GoldBackground;
    public Text m_BannerText;
    public Text m_ExplainText;
    public Text m_AsetText;
    public Text m_AddGoldText;
    public Button m_CloseButton;
    public Button m_PlayADSButton;
    public Button m_PlayDoubleButton;
    public Text m_PlayADSBut_Text;
    Text giveMeButton;

    [Header("Num")]
    public float m_AddGold;
    public int m_AddGoldIndex;
    public int m_AddDiamond;
    public float m_Multiple;
    public float DOUBLEMultiple = 2;
    public int m_SpeedTime;
    public int m_PowerTime;
    public Vector3 m_ButtonPosition;

    public Image Gift_Pic;
    public List<Sprite> Sprite_Pic = new List<Sprite>();

    WorldRoot _worldRoot;
    public HCTweenRectTranPosition _hctTween;
    Animator CommonGlowList;
    Animator DoubleGlowList;

    public override void OnEnter()
    {
        InitGame();
        GameSoundManager._Ins.PlaySound("MachineLimb");
        ShowTween();
        base.OnEnter();
    }

    public override void OnExit()
    {
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
        GameSoundManager._Ins.PlaySound("MachineLimbClose");
        base.OnExit();
    }

    public void ShowTween()
    {
        _hctTween.PlayForward();
    }

    /// <summary>
    /// Refreshes the localized labels and reward text on every open. The double button is enabled
    /// in the editor test mode, or otherwise only when a screen or video ad is available.
    /// </summary>
    void InitGame()
    {
        m_AsetText.text = GameMain.instance.GetGameLanguageText("YouGet");
        giveMeButton = m_PlayADSButton.transform.Find("ButtonControl/Text").GetComponent<Text>();
        giveMeButton.text = GameMain.instance.GetGameLanguageText("GIVE_ME");
        ShowADSBouns(GameMain.instance.uiMain.BounsID);

        if (GameController._instance.m_EditTest)
        {
            m_PlayDoubleButton.interactable = true;
        }
        else
        {
            if (SDKSupervisorDemo._ins.HasScreenADS || SDKSupervisorDemo._ins.HasVideoADS)
            {
                m_PlayDoubleButton.interactable = true;
            }
            else
            {
                m_PlayDoubleButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Caches the world root and the two glow animators, which OnExit and ShowButtoneGlow rely on,
    /// and starts with both glows hidden.
    /// </summary>
    private void Awake()
    {
        _worldRoot = GameMain.instance.worldRoot;
        CommonGlowList = transform.Find("Background/CommonGlowList/CollectButton_glow").GetComponent<Animator>();
        DoubleGlowList = transform.Find("Background/DoubleGlowList/CollectButton_glow").GetComponent<Animator>();
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
    }

    private void Start()
    {
        m_CloseButton.onClick.AddListener(delegate ()
        {
            Close();
        });

        // A press is ignored while mGameData.PlayingAnimation is set, which stops repeated taps
        // from queuing several ad requests.
        m_PlayADSButton.onClick.AddListener(delegate ()
        {
            if (mGameData.PlayingAnimation)
            {
                return;
            }
            ShowButtoneGlow(0);
            GameMain.instance.AnimationCallBack(delegate ()
            {
                ShowFree_ADS();
            });
        });

        m_PlayDoubleButton.onClick.AddListener(delegate ()
        {
            if (mGameData.PlayingAnimation)
            {
                return;
            }
            ShowButtoneGlow(1);
            GameMain.instance.AnimationCallBack(delegate ()
            {
                ShowDouble_ADS();
            });
        });
    }

    private void Update()
    {
        // Spins the gold background at 10 degrees per second around z, scaled by frame time so the
        // speed does not depend on frame rate.
        m_GoldBackground.transform.Rotate(0, 0, Time.deltaTime * -10);
    }

    void Close()
    {
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_close"]);
        GameController._instance.pm.CloseCurrentPanel();
    }

    /// <summary>
    /// The plain claim grants RamdomReward(1) from all three ad callbacks, so the reward is given
    /// whichever callback fires. The panel closes right after the request, without waiting for the
    /// ad.
    /// </summary>
    void ShowFree_ADS()
    {
        m_Multiple = 1;
        m_ButtonPosition = m_AddGoldText.transform.position;
        SDKSupervisorDemo._ins.ShowADS(1, 2, delegate ()
        {
            UnityADSClass.m_Instance.RamdomReward(1);
        }, delegate ()
        {
            UnityADSClass.m_Instance.RamdomReward(1);
        }, delegate ()
        {
            UnityADSClass.m_Instance.RamdomReward(1);
        });
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_collect_ads"]);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_collect_behave"]);
        GameController._instance.pm.CloseCurrentPanel();
    }
    /// <summary>
    /// Only the first callback grants RamdomReward(2), and the other two do nothing, so the doubled
    /// reward depends on that callback firing.
    /// </summary>
    void ShowDouble_ADS()
    {
        m_Multiple = DOUBLEMultiple;
        m_ButtonPosition = m_AddGoldText.transform.position;
        SDKSupervisorDemo._ins.ShowADS(2, 2, delegate ()
        {
            UnityADSClass.m_Instance.RamdomReward(2);
        }, delegate ()
        {
        }, delegate ()
        {
        });
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_double_ads"]);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_double_behave"]);
        GameController._instance.pm.CloseCurrentPanel();
    }
    /// <summary>
    /// Rebuilds every reward value from zero on each call, so nothing from a previous bonus carries
    /// over.
    /// </summary>
    void ShowADSBouns(int BounsID)
    {
        string str = string.Empty;
        m_AddGold = 0;
        m_AddGoldIndex = 0;
        m_AddDiamond = 0;
        // Each big ball adds 2 to the multiplier. Example: bigBallCount 3 gives 2 + 3 * 2 = 8,
        // shown on the button as "X 8".
        DOUBLEMultiple = 2 + UserData.instance.bigBallCount * 2;

        m_PlayADSBut_Text.text = "X " + DOUBLEMultiple;
        int RewardType = GameResInfo.instance.GameBounsData[BounsID].RewardType;
        switch (RewardType)
        {
            // Cases 0 and 1 work the same way. The total ball damage is multiplied by RewardNum
            // and normalized by MathfExpand.AsForFloat with its exponent, and the new exponent is
            // read from MathfExpand.MathfForIndex right after that call.
            case 0:
                m_AddGold = _worldRoot.StatisticsBallDamage();
                m_AddGoldIndex = _worldRoot.totalDamageIndex;
                m_AddGold = MathfExpand.AsForFloat(m_AddGold * GameResInfo.instance.GameBounsData[BounsID].RewardNum, m_AddGoldIndex);
                m_AddGoldIndex = MathfExpand.MathfForIndex;
                m_AddGoldText.text = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
                str = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
                Gift_Pic.sprite = Sprite_Pic[0];
                Gift_Pic.SetNativeSize();
                break;
            case 1:
                m_AddGold = _worldRoot.StatisticsBallDamage();
                m_AddGoldIndex = _worldRoot.totalDamageIndex;
                m_AddGold = MathfExpand.AsForFloat(m_AddGold * GameResInfo.instance.GameBounsData[BounsID].RewardNum, m_AddGoldIndex);
                m_AddGoldIndex = MathfExpand.MathfForIndex;
                m_AddGoldText.text = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
                str = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
                Gift_Pic.sprite = Sprite_Pic[0];
                Gift_Pic.SetNativeSize();
                break;
            // The diamond case uses RewardNum directly, shows it with a "G" suffix and switches to
            // the second gift sprite.
            case 2:
                m_AddDiamond = GameResInfo.instance.GameBounsData[BounsID].RewardNum;
                str = GameResInfo.instance.GameBounsData[BounsID].RewardNum + string.Empty;

                m_AddGoldText.text = m_AddDiamond + "G";
                Gift_Pic.sprite = Sprite_Pic[1];
                Gift_Pic.SetNativeSize();
                break;
            default:
                break;
        }
        Gift_Pic.SetNativeSize();
        // The banner is set only when the title has a language entry; otherwise it keeps its
        // previous text.
        if (GameResInfo.LanguageDIC.ContainsKey(GameResInfo.instance.GameBounsData[BounsID].ENTitle))
        {
            m_BannerText.text = GameMain.instance.GetGameLanguageText(GameResInfo.instance.GameBounsData[BounsID].ENTitle);
        }

        // The description key is the title followed by " Description". The explanation joins that
        // text, the amount in a green rich-text color tag and ENExplain2.
        string title = GameResInfo.instance.GameBounsData[BounsID].ENTitle;
        string description = string.Empty;
        if (GameResInfo.LanguageDIC.ContainsKey(title + " Description"))
        {
            description = GameMain.instance.GetGameLanguageText(title + " Description");
        }
        m_ExplainText.text = description + "  <color=#05FB27>" + str + "</color>  " + GameResInfo.instance.GameBounsData[BounsID].ENExplain2;
    }

    /// <summary>
    /// Restarts the chosen glow from its first frame. ID 0 is the plain claim button and ID 1 the
    /// double button.
    /// </summary>
    void ShowButtoneGlow(int GlowID)
    {
        if (GlowID == 0)
        {
            CommonGlowList.gameObject.SetActive(false);
            CommonGlowList.gameObject.SetActive(true);
            CommonGlowList.Play("CollectButton_glow");
            CommonGlowList.Update(0);
        }
        else if (GlowID == 1)
        {
            DoubleGlowList.gameObject.SetActive(false);
            DoubleGlowList.gameObject.SetActive(true);
            DoubleGlowList.Play("CollectButton_glow");
            DoubleGlowList.Update(0);
        }
    }

}
