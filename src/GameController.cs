/*
 * Scene-level singleton that wires up shared services in Awake and builds GameMain once if it is
 * missing. It then opens the main UI and opens and closes several other panels. Each frame it
 * drives the LogicScheduler with a running frame counter. The OpenX methods wrap
 * PanelManager.OpenPanel with fixed names and Resources paths, all as Open_NotDisable.
 */
using UnityEngine;
using CommonWorkFlow;
using CommonWorkFlow.UIBase;

public class GameController : MonoBehaviour
{
    public static GameController _instance;
    public ShakeCamera shakeCamera;
    [HideInInspector] public Purchaser m_Purchaser; //IAP管理器
    /// <summary>
    /// NewPlayerGuide queues delayed actions here, and Update advances it once per frame.
    /// </summary>
    public LogicScheduler mLogicScheduler = new LogicScheduler();
    /// <summary>
    /// Counts Update calls; the scheduler receives the value before it is incremented, so the first
    /// frame passes 0.
    /// </summary>
    int mLogicLoopIndex = 0; 
    [HideInInspector]
    public int logicLoopIndex {
        get { return mLogicLoopIndex; }
    }

    [HideInInspector] public PanelManager pm;
    public WorldRoot _worldRoot;
    [HideInInspector] public BaseView currentView;
    [HideInInspector] public AudioSource m_AudioSource;
    public bool m_EditTest = false;
    public AudioSource audioCtrl;
    [HideInInspector] public WebRequestMonitor _webRequestMonitor;
    public UIAwardTip awardTip;
    private void Awake()
    {
        _instance = this;
        m_Purchaser = GetComponent<Purchaser>();
        _webRequestMonitor = GetComponent<WebRequestMonitor>();
        // The frame rate comes from TimeHelper.GameIndex, and vSync is turned off next so the
        // target rate is not tied to the display's vSync.
        Application.targetFrameRate = TimeHelper.GameIndex;
        QualitySettings.vSyncCount = 0;
        m_AudioSource = GetComponent<AudioSource>();

        LoadDB();

        initGameCtrl();
    }

    void initGameCtrl()
    {
        pm = PanelManager.instance;
        //新增gameMain挂载持久化读取数据
        if(GameMain.instance==null){
            GamePersist.Init();
            GameResInfo.Init();
            GameObject mainGameObj = new GameObject("GameMain", typeof(GameMain));
            GameMain mainGame = mainGameObj.GetComponent<GameMain>();
            mainGame.InitGameMain();
        }
        OpenUiMain();
        _worldRoot.InitRoot();
        
        // Each of these five panels is opened and immediately followed by pm.CloseCurrentPanel, so
        // none is left showing after startup; UIShopPanel also plays its door sound here.
        OpenUIRamdomRewardPanel();
        pm.CloseCurrentPanel();
        OpenUIAchievePanel();
        pm.CloseCurrentPanel();
        OpenUIAwardTip();
        pm.CloseCurrentPanel();
        OpenUIShopPanel();
        pm.CloseCurrentPanel();
        OpenUIBulletPower();
        pm.CloseCurrentPanel();
    }

    void Update()
    {
        OnLocalLoop();
        mLogicLoopIndex++;
    }

    void OnLocalLoop()
    {
        mLogicScheduler.OnLoginLoop(mLogicLoopIndex);
    }

    void LoadDB()
    {

    }

    public void OpenUiMain()
    {
        pm.OpenPanel<UIMain>("UIMain", "Prefabs/UI/UIMain", OpenPanelType.Open_NotDisable, true, null, false);
    }
    //收集周卡的弹窗
    public void OpenUICollectMaskPanel()
    {
        pm.OpenPanel<UICollectMaskPanel>("UICollectMaskPanel", "Prefabs/UI/CollectMask", OpenPanelType.Open_NotDisable, true, null, false).ShowTween();
        
    }
    //精准付费弹窗
    public UIPerstigeTipsPanel OpenUIPerstigeTipsPanel()
    {
        UIPerstigeTipsPanel panel = pm.OpenPanel<UIPerstigeTipsPanel>("UIPerstigeTipsPanel", "Prefabs/UI/PerstigeTipsPanle", OpenPanelType.Open_NotDisable, true, null, false);
        return panel;
    }
    //红包打分弹窗
    public UIEvaluatePanel OpenUIEvaluatePanel()
    {
        UIEvaluatePanel panel = pm.OpenPanel<UIEvaluatePanel>("UIEvaluatePanel", "Prefabs/UI/EvaluatePanel", OpenPanelType.Open_NotDisable, true, null, false);
        return panel;
    }

    //收集卡片红包
    public UIRamdomRewardPanel OpenUIRamdomRewardPanel()
    {
        UIRamdomRewardPanel panel = pm.OpenPanel<UIRamdomRewardPanel>("UIRamdomRewardPanel", "Prefabs/UI/RamdomRewardPanel", OpenPanelType.Open_NotDisable, true, null, false);
        return panel;
    }

    //打开成就列表
    public void OpenUIAchievePanel()
    {
        pm.OpenPanel<UIAchievement>("UIAchievement", "Prefabs/UI/UIAchievement", OpenPanelType.Open_NotDisable, true, null, false).ShowTween();
    }

    //打开通用提示介绍
    public void OpenUIAwardTip()
    {
        pm.OpenPanel<UIAwardTip>("UIAwardTip", "Prefabs/UI/UIAwardTip", OpenPanelType.Open_NotDisable, true, null, false);
    }
    //打开主角主界面
    public void OpenUIShopPanel()
    {
        GameSoundManager._Ins.PlaySound("MachineDoor", 1f);
        pm.OpenPanel<UIShopPanel>("UIShopPanel", "Prefabs/UI/UIShopPanel", OpenPanelType.Open_NotDisable, true, null, false).ShowTween();
    }
    //打开子弹商城panel
    public void OpenUIBulletPower()
    {
        pm.OpenPanel<UIBulletPower>("UIBulletPower", "Prefabs/UI/UIBulletPower", OpenPanelType.Open_NotDisable, true, null, false).ShowTween();
    }

    /// <summary>
    /// True only when Unity reports no reachability at all; a carrier or local network connection
    /// counts as online.
    /// </summary>
    public bool NotNetWork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return true;
        return false;
    }

    void OnApplicationQuit()
    {
        UserData.instance.SaveAsync();
    }
    
}
