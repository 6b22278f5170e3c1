/*
 * Sells a timed bullet power boost. Each purchase is paid with DiamondNum from gameGold or
 * requested through an ad path, and it adds seconds to UserData.Bouns_DieTime, raises
 * Bouns_powerLevel and pushes the matching multiplier to BulletManager. OnEnter refreshes button
 * states, multiplier, level texts and countdown. Update then redraws the countdown every frame
 * until it hits zero, when ButtonText clears level, time and multiplier. SwitchArrow maps each
 * level to a gauge angle and to AddTime, the seconds the next purchase adds, so it must run before
 * any text that shows AddTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;
using DG.Tweening;

public class UIBulletPower : BaseView
{
    public Animator Arrow;
    public int DiamondNum = 5;
    /// <summary>
    /// MinAddTime scales the time added at levels 0 to 3 (2x to 5x); MaxAddTime is used from level
    /// 4 on, see SwitchArrow.
    /// </summary>
    public float MinAddTime = 60, MaxAddTime = 300;
    public Text BulletPower_Text;
    public Image SilderBar;
    public Text SilderText;
    public Text NextLevel;
    private Text tipText, title;
    /// <summary>
    /// Seconds the next purchase adds. SwitchArrow recomputes it from the level, so this initial 60
    /// only holds until the first SwitchLevelState call.
    /// </summary>
    private float AddTime = 60;
    public Button CloseButton;
    public Button DiamondButton;
    public Button ADSButton;
    public Image ADSButton_Pic;
    public Text ADSButton_Text;
    public Image ADSImage;
    /// <summary>
    /// While true, Update redraws the countdown each frame. OnEnter and every purchase set it;
    /// ButtonText clears it once the time has run out.
    /// </summary>
    private bool IsUpdataTime;
    private Animator CommonGlowList;
    public HCTweenRectTranPosition _hctTween;
    /// <summary>
    /// True only between Awake and Start, so a ShowTween call in that window skips the panel-open
    /// analytics event.
    /// </summary>
    bool OpenGame;
    public override void OnExit()
    {
        CommonGlowList.gameObject.SetActive(false);
        base.OnExit();
    }
    public override void OnEnter()
    {
        // Order matters. SwitchLevelState runs SwitchArrow, which sets AddTime before the level
        // texts read it. Its tween disables both buttons until it completes and calls
        // ResetButton_Instance again.
        ResetButton_Instance();
        SetBulletPower();
        SwitchLevelState();
        ButtonText();
        IsUpdataTime = true;
        GameSoundManager._Ins.PlaySound("MachineDoor", 1);
        base.OnEnter();

    }
    void Awake()
    {
        title = transform.Find("Tween/Achievement/Title").GetComponent<Text>();
        title.text = GameMain.instance.GetGameLanguageText("BULLET_POWER");
        tipText = transform.Find("Tween/Achievement/Buff/Tip").GetComponent<Text>();
        GameMain.instance.uiMain._uiButtletPower = this;
        ADSImage = ADSButton.GetComponent<Image>();
        ADSButton_Pic = ADSButton.transform.Find("ButtonControl/Image").GetComponent<Image>();
        ADSButton_Text = ADSButton.transform.Find("ButtonControl/Text").GetComponent<Text>();
        // The glow is found once here and kept hidden; ShowGlow restarts it after an ad click and
        // OnExit hides it again.
        CommonGlowList = this.transform.Find("Tween/CommonGlowList/CollectButton_glow").GetComponent<Animator>();
        CommonGlowList.gameObject.SetActive(false);
        OpenGame = true;
    }
    void Start()
    {
        CloseButton.onClick.AddListener(() => { Close(); });
        DiamondButton.onClick.AddListener(DelDiamondToBulletPower);
        ADSButton.onClick.AddListener(ADToBulletPower);
        // The price label is written once from DiamondNum at Start, so a later change to
        // DiamondNum is not shown on it.
        DiamondButton.transform.Find("ButtonControl/Text").GetComponent<Text>().text = DiamondNum + "";
        OpenGame = false;
    }
    void Update()
    {
        if (IsUpdataTime)
        {
            ButtonText();
        }
    }
    public void ShowTween()
    {
        if (!OpenGame)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelOpen"]);
        }

        _hctTween.PlayForward();
    }
    void SetBulletPower()
    {
        // The multiplier follows the level through ReturnPowerMultipl; with no BulletManager
        // present the level still changes but no multiplier is applied.
        if (BulletManager.instance != null)
            BulletManager.instance.SetPowerMultiple(ReturnPowerMultipl(UserData.instance.Bouns_powerLevel));
    }
    private void BulletPoweUp()
    {
        // AddTime is read before SwitchLevelState recomputes it for the new level, so the player
        // gets the amount the button showed. Example with MinAddTime 60 at level 0: 120 s is
        // added, the level becomes 1, and the button then offers +3 min (180 s).
        UserData.instance.Bouns_DieTime += AddTime;
        // The maximum is set to the new total rather than growing on its own.
        UserData.instance.Bouns_MaxDieTime = UserData.instance.Bouns_DieTime;
        UserData.instance.Bouns_powerLevel++;
        IsUpdataTime = true;
        SetBulletPower();
        if (BulletPowerHelp.instance != null)
        {
            BulletPowerHelp.instance.PowerUp();
        }
        SwitchLevelState();
    }
    private void DelDiamondToBulletPower()
    {
        // The cost is taken relying on the button state: ResetButton_Instance and the check below
        // disable the button whenever gameGold is below DiamondNum.
        UserData.instance.gameGold -= DiamondNum;
        GameMain.instance.uiMain.UpdateGameGold();
        BulletPoweUp();
        // Re-evaluated after paying. Example: DiamondNum 5 with 7 before the click leaves 2, which
        // disables the button.
        if (UserData.instance.gameGold < DiamondNum)
        {
            DiamondButton.interactable = false;
        }
        else
        {
            DiamondButton.interactable = true;
        }
    }
    private void ADToBulletPower()
    {
        // Guide step 10 takes its own path. The guide is told of the click, the current panel is
        // closed if the step reports done, and the reward is requested with no ad.
        if (UserData.instance.newPlayerIndexCount == 10)
        {
            bool stepDone = GameMain.instance._newPlayerGuide.BulletPowerClick(0);
            if (stepDone)
            {
                GameController._instance.pm.CloseCurrentPanel();
            }
            // m_Action is set to BulletPoweUp before every AchieveReward(1) call in this method.
            GameMain.instance.uiMain.m_Action = BulletPoweUp;
            UnityADSClass.m_Instance.AchieveReward(1);

        }
        else
        {
            GameMain.instance.uiMain.m_Action = BulletPoweUp;
            // At multiplier 1 the reward is requested directly; above it a video ad is shown
            // first.
            if (UserData.instance.Power_Multiple == 1f)
            {
                UnityADSClass.m_Instance.AchieveReward(1);
            }
            else
            {
                // The skip and failure callbacks recheck Power_Multiple when they fire. If it is
                // no longer 1, they only refresh the buttons and request no reward.
                SDKSupervisorDemo._ins.ShowADS(2, 2,
                    () =>
                    {
                        UnityADSClass.m_Instance.AchieveReward(1);
                    },//成功得到奖励
                    () =>
                    {
                        if (UserData.instance.Power_Multiple == 1f)
                        {

                            UnityADSClass.m_Instance.AchieveReward(1);


                        }
                        else
                        {
                            ResetButton_Instance();
                        }
                    },//跳过广告
                    () =>
                    {
                        if (UserData.instance.Power_Multiple == 1f)
                        {

                            UnityADSClass.m_Instance.AchieveReward(1);

                        }
                        else
                        {
                            ResetButton_Instance();
                        }

                    });//广告没得到加载出来 玩家得不到奖励

            }

            // The analytics events are picked by the multiplier at click time; a value other than
            // 1, 1.5, 2, 2.5 or 3 sends none.
            if (UserData.instance.Power_Multiple == 1)
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelX1Click"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bulletpower_x1_click_behave"]);
            }
            else if (UserData.instance.Power_Multiple == 1.5)
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelX1.5Click"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bulletpower_x1.5_click_behave"]);
            }
            else if (UserData.instance.Power_Multiple == 2)
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelX2Click"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bulletpower_x2_click_behave"]);
            }
            else if (UserData.instance.Power_Multiple == 2.5)
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelX2.5Click"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bulletpower_x2.5_click_behave"]);
            }
            else if (UserData.instance.Power_Multiple == 3)
            {
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelX3Click"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bulletpower_x3_click_behave"]);
            }
        }

        // The glow plays on every click, whether or not a reward follows.
        ShowGlow();
        // In edit-test mode a reward is requested here in addition to any requested above.
        if (GameController._instance.m_EditTest)
        {
            UnityADSClass.m_Instance.AchieveReward(1);
        }
    }//AD view 
    private void ResetButton_Instance()
    {
        // Same rule as after a diamond purchase: enabled only while gameGold is at least
        // DiamondNum.
        if (UserData.instance.gameGold < DiamondNum)
        {
            DiamondButton.interactable = false;
        }
        else
        {
            DiamondButton.interactable = true;
        }
        // Outside edit-test mode, the ad button depends on HasVideoADS only when the multiplier is
        // above 1 and the guide is not at step 10. In edit-test mode every branch enables it.
        if (!GameController._instance.m_EditTest)
        {
            if (UserData.instance.newPlayerIndexCount == 10)
            {
                ADSButton.interactable = true;
            }
            else
            {
                if (UserData.instance.Power_Multiple == 1f)
                {
                    ADSButton.interactable = true;
                }
                else
                {
                    ADSButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                }
            }
        }
        else
        {
            if (UserData.instance.newPlayerIndexCount == 10)
            {
                ADSButton.interactable = true;
            }
            else
            {
                if (UserData.instance.Power_Multiple == 1f)
                {
                    ADSButton.interactable = true;
                }
                else
                {
                    ADSButton.interactable = true;
                }
            }
        }
    }
    private void Close()
    {
        // The guide is notified only while it is active and at step 10.
        if (UserData.instance.IsGuideState && UserData.instance.newPlayerIndexCount == 10)
        {
            GameMain.instance._newPlayerGuide.BulletPowerClick(3);
        }
        GameSoundManager._Ins.PlaySound("MachineDoorClose", 1);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["BulletPanelClose"]);
        GameController._instance.pm.CloseCurrentPanel();
    }
    private void ButtonText()
    {
        if (BulletPowerHelp.instance == null)
        {
            return;
        }
        string CountSTR = string.Empty;
        // The cast applies to Bouns_DieTime before dividing, so both parts use whole seconds;
        // 125.7 s gives 2 and 5, shown as 02:05.
        int minutes = (int)UserData.instance.Bouns_DieTime / 60;
        CountSTR = minutes.ToString("00") + ":" + ((int)UserData.instance.Bouns_DieTime % 60).ToString("00");
        SilderText.text = CountSTR;
        // Lerp(0, 1, x) clamps x to 0..1, so the bar shows the remaining share; Completion 0.25
        // fills 0.75.
        SilderBar.fillAmount = 1 - Mathf.Lerp(0, 1, BulletPowerHelp.instance.Completion());
        // Once the time is used up the boost is cleared. The level returns to 0, SetBulletPower
        // restores multiplier 1, and the texts and gauge reset. Per-frame updates then stop until
        // the next purchase or OnEnter.
        if (UserData.instance.Bouns_DieTime <= 0)
        {
            IsUpdataTime = false;
            UserData.instance.Bouns_DieTime = 0;
            UserData.instance.Bouns_MaxDieTime = 0;
            UserData.instance.Bouns_powerLevel = 0;
            SilderBar.fillAmount = 0;
            SetBulletPower();
            SwitchLevelState();
        }
    }
    private void SwitchLevelState()
    {
        SwitchArrow(UserData.instance.Bouns_powerLevel);
        string next = " ";
        // AddTime has just been set by SwitchArrow; ToString("0") rounds to whole minutes, so 180
        // s gives 3.
        string time = (AddTime / 60).ToString("0");
        tipText.text =  GameMain.instance.GetGameLanguageText("BUFF_INCREASE");
        // The preview shows the multiplier one level up; from level 4 on it equals the current 3x
        // because ReturnPowerMultipl caps there.
        next = GameMain.instance.GetGameLanguageText("BULLET_POWER") + " x " + "<color=#05FB27>" + (ReturnPowerMultipl(UserData.instance.Bouns_powerLevel + 1)) + "</color>"+" , " + GameMain.instance.GetGameLanguageText("TIME")
            + " + " + "<color=#05FB27>" + (time) + "</color>" + GameMain.instance.GetGameLanguageText("MIN");
        NextLevel.text = next;
        BulletPower_Text.text = GameMain.instance.GetGameLanguageText("BULLET_POWER") +" x" + ReturnPowerMultipl(UserData.instance.Bouns_powerLevel);
    }
    private void SwitchArrow(int level)
    {
        // The arrow's animator is halted while the arrow turns. It restarts in the tween's
        // OnComplete for levels above 0, or right away when the angle is snapped.
        Arrow.speed = 0;
        if(!ADSButton_Pic.gameObject.activeSelf)
        {
            ADSButton_Pic.gameObject.SetActive(true);
        }
        // Each level sets a gauge angle and AddTime. With the defaults 60 and 300, AddTime runs
        // 120, 180, 240, 300, then stays at 300 from level 4 on. At level 0 the ad button's
        // picture is hidden.
        float arrowAngle = 78;
        switch (level)
        {
            case 0:
                arrowAngle = 78;
                AddTime = MinAddTime*2;
                ADSButton_Pic.gameObject.SetActive(false);
                break;
            case 1:
                arrowAngle = 46;
                AddTime = MinAddTime * 3;
                break;
            case 2:
                arrowAngle = 0;
                AddTime = MinAddTime * 4;
                break;
            case 3:
                arrowAngle = -46;
                AddTime = MinAddTime * 5;
                break;
            case 4:
                arrowAngle = -78;
                AddTime = MaxAddTime;
                break;
            case 5:
                arrowAngle = -94;
                AddTime = MaxAddTime;
                break;
            default:
                arrowAngle = -94;
                AddTime = MaxAddTime;
                break;
        }
        // Above level 5 the arrow snaps without a tween, so the buttons are not locked.
        if (level > 5)
        {
            Arrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, arrowAngle));
            Arrow.speed = 1;
        }
        else
        {
            Tween tween = Arrow.transform.DOLocalRotate(new Vector3(0, 0, arrowAngle), 0.5f);
            tween.SetEase(Ease.InOutCubic);
            // Both buttons stay disabled for the 0.5 s turn and are restored by
            // ResetButton_Instance when it completes, so a second purchase cannot start mid-turn.
            tween.OnStart(() =>
            {
                DiamondButton.interactable = false;
                ADSButton.interactable = false;
                Arrow.speed = 0;
            });
            tween.OnComplete(() =>
            {
                ResetButton_Instance();
                if (level > 0)
                {
                    Arrow.speed = 1;
                }

            });
        }
        ADSButton_Text.text = "+" + (AddTime / 60).ToString("0")+ GameMain.instance.GetGameLanguageText("MIN");
    }
    /// <summary>
    /// Levels 0 to 3 step by 0.5 from 1x; every other value, negatives included, gives 3x.
    /// </summary>
    private float ReturnPowerMultipl(int level)
    {
        switch (level)
        {
            case 0:
                return 1f;
            case 1:
                return 1.5f;
            case 2:
                return 2f;
            case 3:
                return 2.5f;
            default:
                return 3f;
        }
    }
    private void ShowGlow()
    {
        // Turning the object off and on, then Play with layer -1 and Update(0), restarts the glow
        // from its first frame on each call.
        CommonGlowList.gameObject.SetActive(false);
        CommonGlowList.gameObject.SetActive(true);
        CommonGlowList.Play("CollectButton_glow", -1);
        CommonGlowList.Update(0);
    }
}
