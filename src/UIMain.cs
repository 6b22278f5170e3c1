/*
 * Drives the main game screen's UI. Awake fits the layout to the screen, caches child objects,
 * wires the button listeners, picks the left or right shoot button and builds the spawn point
 * groups. Start then creates the bottom panels, fills the top bar and schedules the new-player
 * guide setup. Gold and diamond counters animate through TimeCounter objects that Update polls
 * every frame: callers set a start value and a duration, and Update interpolates toward the total
 * already stored in UserData. Bottom panels are addressed by their position in BOTTOM_PANEL_NAME,
 * so several methods reach fixed indices 0, 1 and 2 once InitBottomPanel has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;

using CommonWorkFlow;
using CommonWorkFlow.ResourcePool;
using CommonWorkFlow.UIBase;
using UnityEngine.SceneManagement;

using GameBasic;


public class UIMain : BaseView
{
    /// <summary>
    /// Panel names in creation order. Each name's index becomes the panel's _ID and its slot in
    /// _NewUIBottomPanels, so reordering changes which panel receives calls aimed at index 0, 1 or
    /// 2.
    /// </summary>
    public static string[] BOTTOM_PANEL_NAME = new string[]
    {
        "GainPanel",
        "BallPanel",
        "PrestigePanel",
        "SettingPanel"
    };

    [Header("EUAgreement")]
    public GameObject EUAgreement;

    [Header("Developer Mode")]
    public bool m_DeveloperMode = false;
    public RectTransform m_DeveloperModePanel;
    public Button m_TimeScaleButton;
    public Button m_AddGoldButton;
    public Button m_AddLevelButton;

    [Header("Tips & Mask")]
    //上遮挡
    public GameObject m_TopMask;
    //下遮挡
    public GameObject m_BottomMask;
    //按钮遮挡
    public GameObject m_ButtonMask;
    //按钮遮挡出生点
    public GameObject m_ButtonPos;

    [Header("TopPanel")]
    public RectTransform _TopPanelRect;
    //游戏金币
    public GameObject m_TopGameGold;
    public Text m_TopGameGoldText;

    public RectTransform m_TopGameBG;
    //资产总值
    public Text _AssetsText;
    public Image _AssetsImage;
    public Text _GoldTipsText;
    public Text _DiamondTipsText;
    //玩家当前战斗等级
    public Text _LevelText;
    //玩家当前战斗等级进度
    public Slider _LevelSlider;

    public Image _sliderImage;

    public Button _CollectButton;
    public Text _CollectButText;
    /// <summary>
    /// Glow animator under the collect button, found in Awake and restarted on every press-down.
    /// </summary>
    Animator _CollectGlow;
    /// <summary>
    /// Level-up glow animators, played round-robin; LevelGlowListID is the next one to play and
    /// wraps back to 0 in ShowLevelGlow.
    /// </summary>
    private List<Animator> LevelGlowList = new List<Animator>();
    private int LevelGlowListID = 0;

    [Header("BottomPanel")]
    public RectTransform _BottomPanelBody;
    public UIBottomToggle _BottomToggle;
    public GameObject _BottomContent;

    [Header("CenterPanel")]
    public RectTransform _CenterPanelBody;

    public Transform _ScreenCenter;

    public Transform _ALLPointGroup;
    [Header("Screen Point")]
    public Transform pointDL;
    public Transform pointDR;
    public Transform pointUL;
    public Transform pointUR;


    [Header("EvaluatePanel")]
    public UIEvaluatePanel _EvaluatePanel;

    [Header("CollectMask")]
    public UICollectMaskPanel _CollectMask;

    [Header("RamdomRewardPanel")]
    public UIRamdomRewardPanel m_RewardPanel;
    [Header("BounsReward")]
    public int BounsID;
    public BounsReward m_BounsReward;

    [Header("Prestige Tips")]
    private int m_BottomToggleIndex = 1;
    [Header("PerstigeTipsPanel")]
    public UIPerstigeTipsPanel _PerstigeTipsPanel;

    /// <summary>
    /// Set to false whenever a button opens another panel (gift, shop, power, prestige tips,
    /// collect mask); no code in this class sets it back to true.
    /// </summary>
    public bool IsShowBouns = true;

    [Header("Prefabs")]
    public GameObject _BottomPanelPrefab;

    public List<NewBottomPanel> _NewUIBottomPanels = new List<NewBottomPanel>();
    /// <summary>
    /// One PointGroupType per instantiated group, in PointGroup1..N order; RandomBlock_PointsID
    /// chooses among these entries.
    /// </summary>
    private List<PointGroupType> AllPointGroupsType = new List<PointGroupType>();

    /// <summary>
    /// Local position of each bottom panel right after instantiation, which OpenBottomPanel
    /// restores if the panel has moved.
    /// </summary>
    private Vector3[] bottomPanelsVectors;

    private UserData userdata;

    private int m_CurrentGameGold;
    private int m_TargetGameGold;

    /// <summary>
    /// Drives the collect-gold animation: while it runs, the collect button is disabled and the
    /// asset text counts up to userdata.gold.
    /// </summary>
    private TimeCounter timer = new TimeCounter();
    /// <summary>
    /// Drives the diamond counter animation in the top bar.
    /// </summary>
    private TimeCounter m_GameGoldTimer = new TimeCounter();
    /// <summary>
    /// Drives the collect button easing back to unit scale after release.
    /// </summary>
    private TimeCounter m_ButEffectTimer = new TimeCounter();

    private float currentChangeGold;
    private float currentGold;
    private float addGold;

    /// <summary>
    /// Start value and gain of the collect animation, set by the indexed LerpChangeGold overload.
    /// </summary>
    private float m_CurrentGold;
    private float m_AddGold;

    private int m_CurrentGoldIndex;
    private int m_AddGoldIndex;


    public Color m_Beige;
    public Vector2 m_FreeDOffset = new Vector2(-20, 0);
    public Vector2 m_FreeDStartPos;
    public Sprite m_FreeDStartImage;
    public Sprite m_FreerChangeImage;

    [Header("Shoot")]
    public ShootBullet LeftShootButtet;
    public ShootBullet RightShootButtet;
    public ShootBullet NowShootButtet;

    public GameObject m_GifeLight;
    public Vector3 m_StartPostion;
    public float m_AddADSGold;
    public int m_AddADSGoldIndex;
    public int m_AddADSDiamond;

    public Callback m_Action;

    public Button giftButton;
    Image giftButtonImage;
    public Button purchaseButton;
    public Button PowerButton;

    public WorldRoot worldRoot;
    public UIBulletPower _uiButtletPower;
    public Image shootButtonImage;
    public GameObject PowerLight;

    [Space(20)]
    [Header("DiamondsItem")]
    public TechnologyItem m_DiamondsItem;

    [Space(20)]
    [Header("DiamondsItem")]
    public GameObject m_ATKBuffObject;
    public Text m_ATKBuffText;

    public NewPlayerGuide _newPlayerGuide;
    public List<Image> guideImage = new List<Image>();

    private GameObject newCollect;

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
    private RectTransform gameBG;
    private GameObject overGameBG;
    private RectTransform topPanel;
    private RectTransform topPanelCollider;
    /// <summary>
    /// At two exact screen resolutions, lowers the game background's top edge by 150, shows the
    /// overlay image, and moves the top panel and its wall collider to y = -317 together so the
    /// collider stays aligned with the panel. Any other size, even one pixel off, keeps the prefab
    /// layout.
    /// </summary>
    void UpdateCanvas()
    {

        gameBG = transform.Find("CenteerBG/GameBg").GetComponent<RectTransform>();
        overGameBG =  transform.Find("CenteerBG/Image").gameObject;
        topPanel =  transform.Find("TopPanel").GetComponent<RectTransform>();
        topPanelCollider =  transform.Find("WallCollider_Top").GetComponent<RectTransform>();
        if (Screen.width == 828 && Screen.height == 1792)
        {
            gameBG.offsetMax = new Vector2(0,- 150);
            overGameBG.SetActive(true);
            topPanel.transform.localPosition = new Vector2(0,- 317);
            topPanelCollider.transform.localPosition = new Vector2(0,- 317);
        }
        else if (Screen.width == 1125 && Screen.height == 2436)
        {
            gameBG.offsetMax = new Vector2(0,- 150);
            overGameBG.SetActive(true);
            topPanel.transform.localPosition = new Vector2(0,- 317);
            topPanelCollider.transform.localPosition = new Vector2(0,- 317);
        }
    }

    /// <summary>
    /// Runs before Start, so listeners, cached references and point groups exist before
    /// InitBottomPanel and the guide setup use them. It registers itself in
    /// GameMain.instance.uiMain, so GameMain.instance must already exist.
    /// </summary>
    void Awake()
    {
        UpdateCanvas();

        _newPlayerGuide = transform.Find("UINewPlayerGuide").GetComponent<NewPlayerGuide>();
        giftButtonImage = giftButton.GetComponent<Image>();
        GameMain.instance.uiMain = this;

        PowerLight = transform.Find("CenteerBG/GameBg/EdgeGlow").gameObject;

        userdata = UserData.instance;

        m_TimeScaleButton.onClick.AddListener(GameMain.instance.AddTimeScale);
        // Adds 500 to the player's gold, which is kept as a value-plus-index pair. The 500 is
        // passed with the player's current index, and the result's index is read from
        // MathfExpand.ADDIndex immediately after ADD.
        m_AddGoldButton.onClick.AddListener(() =>
        {
            userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, 500, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.ADDIndex;
        });
        m_AddLevelButton.onClick.AddListener(() =>
        {
            // Relies on the third bottom panel, which only exists after InitBottomPanel has run in
            // Start.
            userdata.level += 10;
            _NewUIBottomPanels[2].UpDataBallItem();
        });

        // Falls back to the child path when the inspector field is empty. If neither is present,
        // InitBottomPanel creates no panels.
        if (_BottomContent == null)
        {
            Transform bottomContent = transform.Find("BottomPanel/Content");
            if (bottomContent != null)
            {
                _BottomContent = bottomContent.gameObject;
            }
        }

        if (_BottomPanelPrefab == null)
        {
            _BottomPanelPrefab = Resources.Load<GameObject>("Prefabs/UI/BottomPanel");
        }
        _CollectGlow = _CollectButton.transform.Find("CollectButton_glow").GetComponent<Animator>();
        _CollectGlow.gameObject.SetActive(false);
        Transform _GlowList = transform.Find("TopPanel/SliderBG/GlowList");
        if (_GlowList != null)
        {
            // Glows are found by the names Level_glow1..N up to childCount rather than by child
            // index, so children with other names are skipped.
            for (int i = 0; i < _GlowList.childCount; i++)
            {
                Transform findGlow = _GlowList.Find("Level_glow" + (i + 1));
                if (findGlow != null)
                {
                    Animator _glow = findGlow.GetComponent<Animator>();
                    LevelGlowList.Add(_glow);
                    _glow.gameObject.SetActive(false);
                }
            }
        }

        _CollectButton.onClick.AddListener(() =>
        {
            GameMain.instance._newPlayerGuide.GuideCondition(3);
            // Reports guide condition 3 on every click. The mask prefab is instantiated once under
            // WindowSwitch's first child, and later clicks only reactivate it.
            if (newCollect == null)
            {
                newCollect = Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BottomButton/NewCollectMask"), WindowSwitch.instance.transform.GetChild(0));
                newCollect.transform.GetChild(0).localPosition = Vector2.zero;
            }
            else
            {
                newCollect.SetActive(true);
            }
        });

        // Every timer starts with a zero target; the Lerp methods and EventTirggerPointUp give
        // them real durations later.
        timer.target = 0;
        timer.Start();

        m_GameGoldTimer.SetTarget(0);
        m_GameGoldTimer.Start();

        m_ButEffectTimer.SetTarget(0);
        m_ButEffectTimer.Start();

      
        // For the three listed resolution types, the top panel moves down 50 and grows 100, the
        // center panel moves down 25 and shrinks 150, and the bottom panel moves up 25 and grows
        // 50.
        if (GameMain.instance.m_ResLvingPowerType == GameMain.ResolvingPowerType.IphoneX ||
            GameMain.instance.m_ResLvingPowerType == GameMain.ResolvingPowerType.GooglePixel ||
            GameMain.instance.m_ResLvingPowerType == GameMain.ResolvingPowerType.AndroidAllScreen)
        {
            _TopPanelRect.anchoredPosition = new Vector2(_TopPanelRect.anchoredPosition.x , _TopPanelRect.anchoredPosition.y - 50);
            _TopPanelRect.sizeDelta = new Vector2(_TopPanelRect.sizeDelta.x , _TopPanelRect.sizeDelta.y + 100);
            _CenterPanelBody.anchoredPosition = new Vector2(_CenterPanelBody.anchoredPosition.x, _CenterPanelBody.anchoredPosition.y - 25);
            _CenterPanelBody.sizeDelta = new Vector2(_CenterPanelBody.sizeDelta.x, _CenterPanelBody.sizeDelta.y - 150);
            _BottomPanelBody.anchoredPosition = new Vector2(_BottomPanelBody.anchoredPosition.x, _BottomPanelBody.anchoredPosition.y + 25);
            _BottomPanelBody.sizeDelta = new Vector2(_BottomPanelBody.sizeDelta.x, _BottomPanelBody.sizeDelta.y + 50);
        }

        giftButton.onClick.AddListener(() =>
        {
            IsShowBouns = false;
            GameController._instance.OpenUIAchievePanel();
        });

        purchaseButton.onClick.AddListener(() =>
        {
            IsShowBouns = false;
            GameController._instance.OpenUIShopPanel();
        });

        PowerButton.onClick.AddListener(() =>
        {
            IsShowBouns = false;
            GameController._instance.OpenUIBulletPower();
            // At guide count 9, opening the power panel advances the count to 10 and reports
            // condition 10. InitGuideTarget sets a stored 10 back to 9.
            if (userdata.newPlayerIndexCount == 9)
            {
                userdata.newPlayerIndexCount++;
                GameMain.instance._newPlayerGuide.GuideCondition(10);
            }
        });
        OpenSkillButton();
        SwitchShootButton();

 

        // The agreement popup is created at the scene root, not under this view, and stays hidden
        // until something activates it.
        EUAgreement = Instantiate(Resources.Load<GameObject>("Prefabs/UI/UIEU/EUAgreement"));
        EUAgreement.SetActive(false);
        m_BounsReward.InitGame();

        // Fills AllPointGroupsType, which RandomBlock_PointsID and ReturnBlock_Points index.
        Init_ALLPointGroup();
    }

    /// <summary>
    /// Shows the power button from level 11 and the gift button from level 18; owning any big ball
    /// shows both at any level. Example: level 15 with no big balls shows only the power button.
    /// </summary>
    public void OpenSkillButton()
    {
        int tempLevel = userdata.level;
        if (tempLevel >= 11 || UserData.instance.bigBallCount > 0)
        {
            PowerButton.gameObject.SetActive(true);
        }
        else
        {
            PowerButton.gameObject.SetActive(false);
        }
         
        if (tempLevel >= 18|| UserData.instance.bigBallCount > 0)
        {
            giftButton.gameObject.SetActive(true);
        }
        else
        {
            giftButton.gameObject.SetActive(false);
        }
    }

    public void SwitchShootButton()
    {
        // Switches the auto glow off on the current button before the swap, then turns it on for
        // the newly chosen button if tapXSixTime is still positive.
        if (userdata.tapXSixTime > 0 && NowShootButtet != null)
        {
            NowShootButtet.ShowAutoGlow(false,0.1f);
        }

        // Enables the side chosen by IsRight and refreshes shootButtonImage, which InitGuideTarget
        // uses as a guide target. PowerLight is rotated 180 degrees about Y for the left side.
        if (userdata.IsRight)
        {
            RightShootButtet.gameObject.SetActive(true);
            LeftShootButtet.gameObject.SetActive(false);
            NowShootButtet = RightShootButtet;
            shootButtonImage = RightShootButtet.ShootButton.GetComponent<Image>();
            PowerLight.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            RightShootButtet.gameObject.SetActive(false);
            LeftShootButtet.gameObject.SetActive(true);
            NowShootButtet = LeftShootButtet;
            shootButtonImage = LeftShootButtet.ShootButton.GetComponent<Image>();
            PowerLight.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        if (userdata.tapXSixTime > 0)
        {
            NowShootButtet.ShowAutoGlow(true, 0.1f);
        }
    }

    public void ShowLevelGlow()
    {
        if (LevelGlowList.Count <= 0)
        {
            return;
        }

        if (LevelGlowListID >= LevelGlowList.Count)
        {
            LevelGlowListID = 0;
        }

        // Turning the object off and on, then playing from time 0 with Update(0), restarts the
        // animation at once even if it is mid-play. With three glows, successive calls use 0, 1,
        // 2, 0 and so on.
        LevelGlowList[LevelGlowListID].gameObject.SetActive(false);
        LevelGlowList[LevelGlowListID].gameObject.SetActive(true);
        LevelGlowList[LevelGlowListID].transform.Find("Level_Text").GetComponent<Text>().text = "lv." + UserData.instance.level;
        LevelGlowList[LevelGlowListID].Play("Level_glow", -1);
        LevelGlowList[LevelGlowListID].Update(0);
        LevelGlowListID++;
    }

    /// <summary>
    /// Runs after every Awake, so the bottom panels are built once the references and listeners are
    /// in place.
    /// </summary>
    void Start()
    {
        InitBottomPanel();
        UpdateGameGold();
        SwitchGiftLight(false);
             m_FreerChangeImage = Resources.Load<Sprite>("Textures/UI/ShopImage/ShopImage_11");
        _AssetsText.text = GameMain.instance.GetCompanyStr(userdata.gold, userdata.goldIndex);
        _LevelText.text = "lv." + userdata.level;
        _CollectButText.text = GameMain.instance.GetGameLanguageText("COLLECT") + "\n" + GameMain.instance.GetCompanyStr (GameMain.instance._CurrentGold,GameMain.instance._CurrentGoldIndex);
        // Sets the fill only when both saved damage and total HP are nonzero, which keeps the
        // division by _SquareTotalHP away from zero.
        if (userdata._CurrentHitDamage != 0 && userdata._SquareTotalHP != 0)
        {
            _sliderImage.fillAmount = MathfExpand.CompareMax(userdata._CurrentHitDamage, userdata._CurrentHitDamageIndex, userdata._SquareTotalHPIndex) / userdata._SquareTotalHP;
        }

        // Guide setup is deferred 0.3 through the logic scheduler, so it runs after the bottom
        // panels and their items exist.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            InitGuideTarget();
        }, 0.3f);
    }

    /// <summary>
    /// Instantiates the chosen point group prefabs under PointGroupList as PointGroup1..N,
    /// stretched to the parent with zero offsets. It then reads each group's children back into a
    /// PointGroupType, sorting them into slot 0, 1 or 2 by whether the name contains Small, Middle
    /// or Big. Children matching none of these are ignored.
    /// </summary>
    public void Init_ALLPointGroup()
    {
        _ALLPointGroup = transform.Find("CenterPanel/PointGroupList");
        
        Transform[] AllPointGroups = Resources.LoadAll<Transform>("Prefabs/PointGroups/CommonPoint");
        
        // Width over height selects the folder. For example, 1080x1920 gives 0.5625 and loads
        // 1080CreatPoint, while 1080x2340 gives about 0.46 and loads FullscreenPoint.
        if((float)Screen.width / Screen.height < 0.56f)
        {
            AllPointGroups = Resources.LoadAll<Transform>("Prefabs/PointGroups/FullscreenPoint");
        }
        else
        {
            AllPointGroups = Resources.LoadAll<Transform>("Prefabs/PointGroups/1080CreatPoint");
        }       

        int i=0;
        foreach (Transform item in AllPointGroups)
        {
            Transform _Points = Object.Instantiate(item);
            i++;
            _Points.name = "PointGroup" + i;
            _Points.transform.SetParent(_ALLPointGroup);
            RectTransform _pointsRect = _Points.GetComponent<RectTransform>();
            _pointsRect.sizeDelta = Vector2.zero;
            _pointsRect.offsetMax = Vector2.zero;
            _pointsRect.offsetMin = Vector2.zero;
        }

        // Each group is found by the name assigned above, so the list is expected to hold only
        // these PointGroup children.
        for (int i2 = 0; i2 < _ALLPointGroup.childCount; i2++)
        {
            Transform PointGroup = _ALLPointGroup.Find("PointGroup" + (i2 + 1));
            PointGroupType _pointGroup = new PointGroupType();
            for (int i3 = 0; i3 < PointGroup.childCount; i3++)
            {

                Vector3 temp = Camera.main.ScreenToViewportPoint(PointGroup.GetChild(i3).position);
                 // Scales viewport coordinates by screen size and aspect. At 1080x1920 the aspect
                 // factor is 1080/0.5625/1920 = 1, so viewport (0.5, 0.5) becomes 0.5*1080/192 =
                 // 2.8125 and 0.5*1920/192 = 5.
                 temp.x = temp.x*Screen.width /192 * (Screen.width/ 0.5625f / Screen.height ); 
                 temp.y = temp.y *Screen.height / 192 * (Screen.width/ 0.5625f / Screen.height ); 

                if (PointGroup.GetChild(i3).name.Contains("Small"))
                {
                    _pointGroup.InitPoints(0, temp);

                }
                else if (PointGroup.GetChild(i3).name.Contains("Middle"))
                {
                    _pointGroup.InitPoints(1, temp);

                }
                else if (PointGroup.GetChild(i3).name.Contains("Big"))
                {
                    _pointGroup.InitPoints(2, temp);

                }
            }
            AllPointGroupsType.Add(_pointGroup);
        }
    }

    public void ShowPowerLight(bool Isshow)
    {
        if (PowerLight.activeSelf != Isshow)
        {
            PowerLight.SetActive(Isshow);
        }
    }

    /// <summary>
    /// Restarts the collect glow from its first frame only while the button is enabled; during the
    /// collect animation the button is disabled and no glow plays.
    /// </summary>
    public void EventTirggerPointDown()
    {
        if (_CollectButton.interactable)
        {
            _CollectGlow.gameObject.SetActive(false);
            _CollectGlow.gameObject.SetActive(true);
            _CollectGlow.Play("CollectButton_glow", -1);
            _CollectGlow.Update(0);
        }
    }

    /// <summary>
    /// Starts a 0.5 timer during which Update eases the collect button's scale back to one.
    /// </summary>
    public void EventTirggerPointUp()
    {
        m_ButEffectTimer.SetTarget(0.5f);
        m_ButEffectTimer.Start();

    }

    void Update()
    {
        // On the first frame of the collect timer, the button is disabled and the gain tip shown;
        // the interactable check makes this happen only once. Each frame then lerps the asset text
        // from the start gold to the stored total. Example: start 100, stored 250, Completion 0.4
        // shows 160.
        if (timer.HasTarget() && !timer.ReachTarget())
        {
            timer.Update();
            if (_CollectButton.interactable)
            {
                _CollectButton.interactable = false;
                _GoldTipsText.gameObject.SetActive(true);
                _GoldTipsText.text = "+" + GameMain.instance.GetCompanyStr(m_AddGold,m_AddGoldIndex);
            }
             currentChangeGold = Mathf.Lerp(m_CurrentGold, userdata.gold, timer.Completion);
            _AssetsText.text = GameMain.instance.GetCompanyStr(currentChangeGold,userdata.goldIndex);
        }

        // When the timer ends, re-enables the button and hides the tip; the interactable check
        // keeps this from running every frame.
        if (timer.HasTarget() && timer.ReachTarget() && !_CollectButton.interactable)
        {
            _CollectButton.interactable = true;
            _GoldTipsText.gameObject.SetActive(false);
        }

        if (m_GameGoldTimer.HasTarget() && !m_GameGoldTimer.ReachTarget())
        {
            m_GameGoldTimer.Update();

            // The end value is userdata.gameGold, so it must already hold the new amount when the
            // timer starts. The "0" format drops fractions while counting.
            m_TopGameGoldText.text = Mathf.Lerp(m_CurrentGameGold, userdata.gameGold, m_GameGoldTimer.Completion).ToString("0");
        }

        if (m_GameGoldTimer.HasTarget() && m_GameGoldTimer.ReachTarget() && _DiamondTipsText.gameObject.activeSelf)
        {
            _DiamondTipsText.gameObject.SetActive(false);
        }

        if (m_ButEffectTimer.HasTarget() && !m_ButEffectTimer.ReachTarget())
        {
            m_ButEffectTimer.Update();
            // Lerping from the current scale with a rising Completion gives an eased return that
            // lands exactly on one when Completion reaches 1.
            _CollectButton.transform.localScale = Vector3.Lerp(_CollectButton.transform.localScale, Vector3.one, m_ButEffectTimer.Completion);
        }
    }

    /// <summary>
    /// Creates one panel per name from the prefab, setting its name and _ID and recording its
    /// starting local position. Clearing first keeps list indices matching BOTTOM_PANEL_NAME.
    /// </summary>
    void InitBottomPanel()
    {
        if (_BottomContent != null)
        {
            _NewUIBottomPanels.Clear();
            bottomPanelsVectors = new Vector3[BOTTOM_PANEL_NAME.Length];
            for (int i = 0; i < BOTTOM_PANEL_NAME.Length; i++)
            {
                NewBottomPanel _panel = Instantiate(_BottomPanelPrefab, _BottomContent.transform).GetComponent<NewBottomPanel>();
                _panel.name = BOTTOM_PANEL_NAME[i];
                _panel._ID = i;
                _NewUIBottomPanels.Add(_panel);
                bottomPanelsVectors[i] = _panel.transform.localPosition;
            }
        }
    }
    /// <summary>
    /// Shows only the panel at index, restoring its recorded position if it has moved and hiding
    /// its glow. Every other panel is deactivated, so an index outside the list hides them all.
    /// </summary>
    public void OpenBottomPanel(int index)
    {
        m_BottomToggleIndex = index;
        for (int i = 0; i < _NewUIBottomPanels.Count; i++)
        {
            if (i == index)
            {
                if (_NewUIBottomPanels[i].transform.localPosition != bottomPanelsVectors[i])
                {
                    _NewUIBottomPanels[i].transform.localPosition = bottomPanelsVectors[i];
                }
                _NewUIBottomPanels[i].gameObject.SetActive(true);
                _NewUIBottomPanels[i].HideGlow();
            }
            else
            {
                _NewUIBottomPanels[i].gameObject.SetActive(false);
            }
        }
    }

    public void SwitchPerstigeTipsPanel(bool onoff)
    {
        // Keeps the instance returned by GameController and plays its show tween.
        _PerstigeTipsPanel = GameController._instance.OpenUIPerstigeTipsPanel();
        IsShowBouns = false;
        _PerstigeTipsPanel.ShowTween();
    }

    public void SwitchCollectMask(bool on, bool isShop = false)
    {
        GameController._instance.OpenUICollectMaskPanel();
        IsShowBouns = false;
        // The mask reference is read from PanelManager after the open call, and isShop is then
        // passed on to it.
        _CollectMask = PanelManager.instance.uICollectMaskPanel;
        _CollectMask.m_IsShop = isShop;
    }

    /// <summary>
    /// Refreshes the top bar from the world's live damage and HP, then copies GameMain's current
    /// collect amount into userdata so the stored value matches what the button shows.
    /// </summary>
    public void UpdateTopPanelInfo()
    {
        _sliderImage.fillAmount = MathfExpand.CompareMax(GameMain.instance.worldRoot._CurrentHitDamage, GameMain.instance.worldRoot. _CurrentHitDamageIndex, GameMain.instance.worldRoot._LifeSquareTotalHPIndex) / GameMain.instance.worldRoot._LifeSquareTotalHP;

        _AssetsText.text = GameMain.instance.GetCompanyStr(userdata.gold, userdata.goldIndex);
        _LevelText.text = "lv." + userdata.level;
        userdata.currentCollect = GameMain.instance._CurrentGold; 
        userdata.currentCollectIndex = GameMain.instance._CurrentGoldIndex;
        _CollectButText.text = GameMain.instance.GetGameLanguageText("COLLECT") + "\n" + GameMain.instance.GetCompanyStr (GameMain.instance._CurrentGold,GameMain.instance._CurrentGoldIndex);
    }

    public void LerpChangeGold(float currentgold, float addgold)
    {
        currentGold = currentgold;
        addGold = addgold;

        timer.SetTarget(1.5f);
        timer.Start();
    }

    /// <summary>
    /// Stores the start gold and converts the gain with AsForFloat, reading its index from
    /// MathfExpand.MathfForIndex right after the call. Update takes the end value from
    /// userdata.gold, not from start plus gain.
    /// </summary>
    public void LerpChangeGold(float currentGold, int currentGoldIndex, float addGold, int addGoldIndex,float t = 1.5f)
    {
        m_CurrentGold = currentGold;
        m_CurrentGoldIndex = currentGoldIndex;
        m_AddGold = MathfExpand.AsForFloat(addGold, addGoldIndex);
        m_AddGoldIndex = MathfExpand.MathfForIndex;

        timer.SetTarget(t);
        timer.Start();
    }

    public void UpdateGameGold()
    {
        m_TopGameGoldText.text = userdata.gameGold.ToString("0");
        if (_NewUIBottomPanels.Count > 0)
        {
            _NewUIBottomPanels[0].SwitchTechnologyinteractable();
        }
    }

    /// <summary>
    /// Animates the diamond counter from a over t and re-evaluates panel 0's technology buttons.
    /// </summary>
    public void LerpUpGameGold(int a, int b, float t = 3f)
    {
        m_CurrentGameGold = a;
        m_TargetGameGold = b;

        m_GameGoldTimer.SetTarget(t);
        m_GameGoldTimer.Start();
        if (_NewUIBottomPanels.Count > 0)
        {
            _NewUIBottomPanels[0].SwitchTechnologyinteractable();
        }
    }

    /// <summary>
    /// Records the old count and adds a to userdata before starting the timer, so Update counts
    /// toward the new total. Example: 20 plus 5 counts from 20 to 25 over 3 and shows +5; the tip
    /// hides when the timer ends.
    /// </summary>
    public void LerpUpGameGold(int a,  float t = 3f)
    {
        m_CurrentGameGold = userdata.gameGold;

        userdata.gameGold += a;
        m_GameGoldTimer.SetTarget(t);
        m_GameGoldTimer.Start();

        _DiamondTipsText.text = "+" +a;
        _DiamondTipsText.gameObject.SetActive(true);

        if (_NewUIBottomPanels.Count > 0)
        {
            _NewUIBottomPanels[0].SwitchTechnologyinteractable();
        }
    }

    public void UpdateLevelSliderInfo()
    {
        _sliderImage.fillAmount = 0;
    }


    public void UpdateGameLanguage()
    {
       
    }

    /// <summary>
    /// Passing false still lights the gift if any achievement is complete, so false turns the light
    /// off only when no mission is complete. The sprite and native size change only when the
    /// light's active state actually differs.
    /// </summary>
    public void SwitchGiftLight(bool IsShow)
    {
        if (IsShow == false)
        {
            for (int i = 0; i < userdata.PlayerAchieveDataList.Count; i++)
            {
                if (userdata.PlayerAchieveDataList[i].MissionComplete())
                {
                    giftButtonImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Gift");
                    giftButtonImage.SetNativeSize();
                    IsShow = true;
                }
            }
        }
        

        if (m_GifeLight.activeSelf != IsShow)
        {
            if (IsShow)
            {
                giftButtonImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Gift");
            }
            else
            {
                giftButtonImage.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "GiftNull");
            }
            giftButtonImage.SetNativeSize();
            m_GifeLight.SetActive(IsShow);
        }
    }
    private int Block_PointsID;
    /// <summary>
    /// An explicit ID forces that group. The default -1 picks uniformly, because Random.Range with
    /// int arguments excludes the upper bound. The chosen ID is stored for ReturnBlock_Points, and
    /// an empty list yields 0.
    /// </summary>
    public int RandomBlock_PointsID(int ID = -1)
    {
        if (ID != -1)
        {
            Block_PointsID = ID;
            return Block_PointsID;
        }

        Block_PointsID = Random.Range(0, AllPointGroupsType.Count);

        return Block_PointsID;
    }
    public PointType ReturnBlock_Points(int ID)
    {
        // The group comes from the last RandomBlock_PointsID call, and ID selects the point within
        // that group.
        return AllPointGroupsType[Block_PointsID].ReturnPoint(ID);
    }

    public void GetFreeDiamonds()
    {
        // Adds 4 diamonds at once, without the counter animation.
        userdata.gameGold += 4;
        UpdateGameGold();
    }

    public void InitGuideTarget()
    {
        // Runs only while the guide count is below guideStep. guideImage is appended to, not
        // cleared, and the order of the Add calls sets each image's position in the list given to
        // the circle guidance controller; some images repeat at several positions. This needs
        // panels 0 to 2 and their item lists, which the delay after Start provides.
        if (userdata.newPlayerIndexCount < _newPlayerGuide.guideStep)
        {
            userdata.IsGuideState = true;
            Image _CollectButtonImage = _CollectButton.GetComponent<Image>();
            Image _BallPanelImage = _BottomToggle._ToggleList[0].GetComponent<Image>();
            Image _SettingPanelImage = _BottomToggle._ToggleList[2].GetComponent<Image>();
            Image _KillerBallButton = _NewUIBottomPanels[0]._TechnologyItemList[2]._ItemButton.GetComponent<Image>();
            Image _PowerButton = PowerButton.GetComponent<Image>();
            Image _AttackSpeedButton = _NewUIBottomPanels[0]._TechnologyItemList[0]._ItemButton.GetComponent<Image>();
            guideImage.Add(_NewUIBottomPanels[1]._NewBallItemList[1].ButtonImage);
            guideImage.Add(shootButtonImage);
            guideImage.Add(_NewUIBottomPanels[1]._NewBallItemList[1].ButtonImage);
            guideImage.Add(_CollectButtonImage);
            guideImage.Add(_NewUIBottomPanels[1]._NewBallItemList[2].ButtonImage);
            guideImage.Add(shootButtonImage);
            guideImage.Add(worldRoot._uiBossAwardPanel.doubleImage);
            guideImage.Add(_BallPanelImage);
            guideImage.Add(_KillerBallButton);
            guideImage.Add(_PowerButton);
            guideImage.Add(_uiButtletPower.ADSImage);
            guideImage.Add(_BallPanelImage);
            guideImage.Add(_AttackSpeedButton);
            guideImage.Add(_SettingPanelImage);
            guideImage.Add(_NewUIBottomPanels[2]._NewBigBallItemList[0].ButtonImage);
            _newPlayerGuide._circleGuidanceController.Target = guideImage;
            // A stored count of 10 is set back to 9 before the guide re-evaluates its condition.
            if (userdata.newPlayerIndexCount == 10)
            {
                userdata.newPlayerIndexCount = 9;
            }
            _newPlayerGuide.JudgeTheCondition();
        }
        else
        {
            userdata.IsGuideState = false;
        }
    }

    public void CreartNewBallItem()
    {
        // Panels 1 and 2 receive the call; before the panels exist this is a no-op, and the same
        // guard applies in the next two methods.
        if (_NewUIBottomPanels.Count == 0)
        {
            return;
        }
        _NewUIBottomPanels[1].CreartNewBallItem();
        _NewUIBottomPanels[2].CreartNewBallItem();
    }
    public void UpDataBallItem()
    {
        if (_NewUIBottomPanels.Count == 0)
        {
            return;
        }
        _NewUIBottomPanels[1].UpDataBallItem();
        _NewUIBottomPanels[2].UpDataBallItem();
    }
    public void RecoverBoolState()
    {
        if (_NewUIBottomPanels.Count == 0)
        {
            return;
        }
        _NewUIBottomPanels[1].RecoverBoolState();
        _NewUIBottomPanels[2].RecoverBoolState();
    }
    public void SwitchAutoAtk(bool IsShow)
    {
        // Forwards to panel 0 only once panels exist.
        if (_NewUIBottomPanels.Count > 0)
        {
            _NewUIBottomPanels[0].SwitchAutoAtk(IsShow);
        }
    }
}
