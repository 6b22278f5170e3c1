/*
 * Runs the play field of an idle clicker level: it lays out a grid of block slots plus one boss
 * block, spawns the balls the save says are owned, turns finger touches into raycast hits, and
 * moves to the next level once the blocks or the boss are cleared. InitRoot has to run first; it
 * builds the effect pools, fills the ball slot lists with nulls and then calls StartingGame, which
 * sets up sprite choices, the block grid and the balls. HideSomeSquare decides per level whether
 * the boss or a set of blocks appears, and reveals blocks one slot per tick through TimedAction
 * callbacks that Update advances. CheckLevel, when called, detects a cleared level, raises block
 * HP and triggers the next HideSomeSquare. Large quantities travel as a float paired with an int
 * index, normalised through MathfExpand, and most of this state is mirrored into UserData.instance
 * so a level can be resumed.
 */
using CommonWorkFlow;
using DG.Tweening;
using GameAnalyticsSDK;
using GameBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class WorldRoot : MonoBehaviour
{
    [Header("Object")]
    public GameObject _SquarList;
    public GameObject _BallList;
    public GameObject _BigBallList;
    public Transform m_GoldEffectObj;
    public GoldEffectBezier m_GoldEffectPrefab;
    /// <summary>
    /// Pool of 50 coin effects made in InitRoot. They stay active and are hidden by a clear sprite
    /// colour, so showing one only means setting its colour back to white.
    /// </summary>
    public List<GoldEffectBezier> m_GoldEffectList = new List<GoldEffectBezier>();
    /// <summary>
    /// Timer that launches one pooled diamond per tick; its callback sets it to null after the last
    /// one, and Update ticks it only while it is non-null.
    /// </summary>
    TimedAction m_DaimondsEffectTimeACT;
    public Transform m_DiamondsEffectObj;
    public CommonWorkFlow.BezierBase m_DiamondsEffectPrefab;
    /// <summary>
    /// Only 20 diamond effects are created, so StartDiamondsEffect can launch at most 20 per call
    /// because it indexes the pool from 0.
    /// </summary>
    public List<CommonWorkFlow.BezierBase> m_DiamondsEffectList = new List<CommonWorkFlow.BezierBase>();

    [Header("")]
    public GameObject m_SquareBody;
    public GameObject m_BossBlock;
    /// <summary>
    /// Bonus block; ShowBounsSquare puts it at the grid centre of a dead slot and then shifts it by
    /// a random offset.
    /// </summary>
    public Transform m_BounsSuqare;
    /// <summary>
    /// Half a cell width minus squareRadiu, set in InitSqure; random block offsets fall between
    /// half of this and all of it.
    /// </summary>
    float offsetwidthDistance;
    float offsetHeigthDistance;
    public FrozenStar m_FrozenStar;

    /// <summary>
    /// Block slots in grid order. After InitSqure removes one cell, 15 remain, and index i here
    /// lines up with squareParentCopy[i] and with UserData's per-slot HP lists.
    /// </summary>
    public List<BlockBody> squareParent;
    /// <summary>
    /// The grid is sectionCountX by sectionCountY cells; they are floats because InitSqure divides
    /// by them and loops over them as floats.
    /// </summary>
    float sectionCountY = 4;
    float sectionCountX = 4;
    /// <summary>
    /// Base block radius in world units; it is taken off each half cell so a jittered block keeps
    /// that margin inside its cell.
    /// </summary>
    float squareRadiu = 0.39f;
    /// <summary>
    /// Unjittered centre of each cell at z 1, used to reset slot positions before new jitter and to
    /// place the bonus block.
    /// </summary>
    private List<Vector3> squareParentCopy = new List<Vector3>();



    int m_TipsSquareIndex;

    public List<BlockBody> _squareParent
    {
        get
        {
            return squareParent;
        }
        set
        {
            squareParent = value;
        }
    }

    [Header("Current Ball List")]
    public List<BallBody> _CurrentBallList = new List<BallBody>();
    public List<BigBallBody> _CurrentBigBallList = new List<BigBallBody>();







    [Header("Current Life Block")]
    float _currentHitDamage;
    int _currentHitDamageIndex;
    float _lifeSquareTotalHP;
    int _lifeSquareTotalHPIndex;
    float _bossTotalHP;
    int _bossTotalHPIndex;
    public float _CurrentHitDamage
    {
        get
        {
            return _currentHitDamage;
        }
        set
        {
            _currentHitDamage = value;
        }
    }
    public int _CurrentHitDamageIndex
    {
        get
        {
            return _currentHitDamageIndex;
        }
        set
        {
            _currentHitDamageIndex = value;
        }
    }
    public float _LifeSquareTotalHP
    {
        get
        {
            return _lifeSquareTotalHP;
        }
        set
        {
            _lifeSquareTotalHP = value;
        }
    }
    public int _LifeSquareTotalHPIndex
    {
        get
        {
            return _lifeSquareTotalHPIndex;
        }
        set
        {
            _lifeSquareTotalHPIndex = value;
        }
    }


    public float _BossTotalHP
    {
        get
        {
            return _bossTotalHP;
        }
        set
        {
            _bossTotalHP = value;
        }
    }

    public int _BossTotalHPIndex
    {
        get
        {
            return _bossTotalHPIndex;
        }
        set
        {
            _bossTotalHPIndex = value;
        }
    }


    [Header("Com UIMain")]
    private UIMain uimain;
    /// <summary>
    /// Cached UserData.instance, assigned in InitRoot; the methods below read the save through it
    /// or through UserData.instance directly.
    /// </summary>
    private UserData userdata;
    public UIBossAwardPanel _uiBossAwardPanel;

    /// <summary>
    /// Each TimedAction field is advanced by Update only while it is non-null; a callback ends its
    /// own run by setting its field to null.
    /// </summary>
    TimedAction m_TimedAct;
    TimedAction m_IsStartForDelay;
    TimedAction m_ForDelay;
    TimedAction m_GoldEffectTimeACT;
    public Transform m_Tips;
    /// <summary>
    /// True until the first HideSomeSquare call, which then rebuilds blocks from the saved
    /// BlockInfoDic instead of generating new ones. It is cleared when the save has no HP list or
    /// no gold, and RecordLevelInfo clears it after every level setup.
    /// </summary>
    public bool m_IsStart = true;
    /// <summary>
    /// Index of the dead slot the bonus block was put on; stays -1 until ShowBounsSquare finds a
    /// dead slot.
    /// </summary>
    private int BounsID = -1;
    public GameObject[] ballEffect;
    public BulletManager _BulletManager;
    public ParticleSystem tatter_boomPre;
    public Transform tatter_boomParent;
    /// <summary>
    /// Pool of break particle systems, 50 made by InitTatter_BoomStack; callers pop one and push it
    /// back when finished.
    /// </summary>
    public Stack<ParticleSystem> tatter_boomPreStack = new Stack<ParticleSystem>();

    [Header("Click Individual")]
    public int _ClickLevel = 1;
    public float _ClickDamage = 1f;
    public int _ClickDamageIndex;
    public float _ClickCost = 11.45f;
    public int _ClickCostIndex;

    /// <summary>
    /// Size multiplier ranges for big and small blocks; GainBallMultiple draws each block's scale
    /// from them.
    /// </summary>
    private float bigSquareRadiuStart = 1.5f;
    private float bigSquareRadiuEnd = 2f;
    private float smallSquareRadiuStart = 0.8f;
    private float smallSquareRadiuEnd = 1.2f;
    /// <summary>
    /// Counter for the coin drop: StartGoldEffectOBJ starts it with target 2, and once Update finds
    /// the target reached it calls IsGoldEffectDownSous.
    /// </summary>
    TimeCounter m_GoldEffectTime = new TimeCounter();
    /// <summary>
    /// Per-finger hold timers, 10 entries to match the touch limit checked in Update.
    /// </summary>
    List<float> m_TouchTimer = new List<float>();
    /// <summary>
    /// Screen position where each finger first touched; repeated hits while holding use this point,
    /// not the finger's current position.
    /// </summary>
    List<Vector2> m_InputOrgie = new List<Vector2>();
    int m_GoldEffectIndex;
    /// <summary>
    /// Guide steps 14 and 13 are shown at most once each for as long as this object lives, even if
    /// CheckLevel runs the guide check on several levels.
    /// </summary>
    private bool Newplayer14AldreadyGuide;
    private bool Newplayer13AldreadyGuide;
    /// <summary>
    /// Set by HideSomeSquare when the level shows the boss; CheckLevel clears it once the beaten
    /// boss has been recorded.
    /// </summary>
    private bool isBoss;

    void Awake()
    {
        // Registers with uiMain in Awake so other components can reach this object before InitRoot
        // runs.
        GameMain.instance.uiMain.worldRoot = this;
    }

    public bool isOpenBossAwardPanel = true;
    private object[] massage = new object[2];
    void Start()
    {
        // Reads userdata and bossItem, both assigned in InitRoot, so InitRoot has to have run
        // before this Start.
        JudgeAndOpenBossPanel();
    }
    void ShowBanner()
    {
        // Handles OnAdsChange only once: it shows the ad and then unsubscribes itself, so later
        // changes do not show it again.
        SDKSupervisorDemo._ins.ShowADS();
        SDKSupervisorDemo._ins.OnAdsChange -= ShowBanner;
    }

    public void InitRoot()
    {
        // Builds the pools and caches first; StartingGame at the end needs uimain, userdata, the
        // block prefab, _SquarList and the null-filled ball lists that are set up here.
        InitTatter_BoomStack(50);
        SDKSupervisorDemo._ins.OnAdsChange += ShowBanner;
        SDKSupervisorDemo._ins.RequireBanner();
        GameMain.instance.worldRoot = this;
        uimain = GameMain.instance.uiMain;
        ballEffect = Resources.LoadAll<GameObject>("Prefabs/BallEffect");
        _uiBossAwardPanel = uimain.transform.Find("BossAwardPanel").GetComponent<UIBossAwardPanel>();
        // Activating the panel once and then hiding it makes Unity run its Awake now, leaving it
        // hidden and ready for the boss reward.
        _uiBossAwardPanel.gameObject.SetActive(true);
        _uiBossAwardPanel.gameObject.SetActive(false);
        userdata = UserData.instance;
        // Keeps the finger's x and y and sets its local z to 5.
        m_Tips.transform.localPosition = new Vector3(m_Tips.transform.localPosition.x, m_Tips.transform.localPosition.y, 5);
        uimain._newPlayerGuide.fingerTransform = m_Tips;
        uimain._newPlayerGuide.fingerAnimation = uimain._newPlayerGuide.fingerTransform.transform.Find("shouzhi").GetComponent<Animation>();
        uimain._newPlayerGuide.fingerTransform.gameObject.SetActive(false);
        // The block prefab has to be loaded before StartingGame reaches InitSqure, which
        // instantiates it for every cell.
        m_SquareBody = Resources.Load<GameObject>("Prefabs/SquarePrefabs/SuqareBody");
        // The boss needs _SquarList, so it is made after the Find below fills the list when no
        // reference is assigned in the scene.
        if (_SquarList == null)
        {
            _SquarList = transform.Find("SquarList").gameObject;
        }
        CreateBossObj();
        if (_BallList == null)
        {
            _BallList = transform.Find("BallList").gameObject;
        }
        if (_BigBallList == null)
        {
            _BigBallList = transform.Find("_BigBallList").gameObject;
        }

        // Null entries make index i match BallBodyData[i], so InitLateSaveBallBody and BallLevelUp
        // can write and read by ball type; indexing an empty list would throw.
        for (int i = 0; i < GameResInfo.instance.BallBodyData.Count; i++)
        {
            _CurrentBallList.Add(null);
        }
        for (int i = 0; i < GameResInfo.instance.BigBallBodyData.Count; i++)
        {
            _CurrentBigBallList.Add(null);
        }
        // Ten slots, one per finger id that Update accepts.
        for (int i = 0; i < 10; i++)
        {
            m_TouchTimer.Add(0f);
            m_InputOrgie.Add(Vector2.zero);
        }
        // One loop makes 50 coin effects and, for the first 20 passes, a diamond effect.
        for (int i = 0; i < 50; i++)
        {
            if(i < 20)
            {
                var bezier = Instantiate(m_DiamondsEffectPrefab, m_DiamondsEffectObj);
                bezier.gameObject.SetActive(false);
                m_DiamondsEffectList.Add(bezier);
            }
            var coinBezier = Instantiate(m_GoldEffectPrefab, m_GoldEffectObj);
            // A clear colour hides the coin while leaving it active.
            coinBezier.coinSprite.color = Color.clear;
            
            m_GoldEffectList.Add(coinBezier);
        }
        // The bullet manager is set up before StartingGame spawns the balls.
        _BulletManager.InitGame();
        StartingGame();
    }

    /// <summary>
    /// Starts the looping collect sound once, then each tick of the timer launches the next pooled
    /// diamond from startPos to targetPos; each arrival callback stops the loop and plays a single
    /// collect sound. With setCount 3, ticks launch diamonds 0, 1 and 2, and the third tick clears
    /// the timer.
    /// </summary>
    public void StartDiamondsEffect(int setCount, Vector2 startPos, Vector2 targetPos)
    {
        int index = 0;
        GameSoundManager._Ins.PlaySoundLoop("CollectDiamond", true);
        m_DaimondsEffectTimeACT = new TimedAction(() =>
        {
            m_DiamondsEffectList[index].gameObject.SetActive(true);
            // The cast truncates toward zero, so Range(-2, 2) mostly gives -1, 0 or 1 and only
            // gives ±2 at the exact ends.
            m_DiamondsEffectList[index].jumpHeight = (int)UnityEngine.Random.Range(-2f, 2f);
            m_DiamondsEffectList[index].InitEmit(startPos, targetPos, ()=> {
                GameSoundManager._Ins.PlaySoundLoop("CollectDiamond", false);
                GameSoundManager._Ins.PlaySound("CollectDiamond");
            }, UnityEngine.Random.Range(0.4f, 0.7f));
            if(index < setCount -1)
            {
                index++;
            }
            else
            {
                m_DaimondsEffectTimeACT = null;
            }
        }, 0f, 0.1f, null, null);
    }
    /// <summary>
    /// Called each tick by the coin timer. It shows the coin at m_GoldEffectIndex and launches it,
    /// then advances the index while it is below count, so indexes 0 through count are launched
    /// before the timer is cleared; with count 3 that is four coins. count has to stay below the
    /// 50-coin pool.
    /// </summary>
    void IsGoldEffectAct(int count, Vector2 startpos, Vector2 targetpos)
    {
        m_GoldEffectList[m_GoldEffectIndex].coinSprite.color = Color.white;
        m_GoldEffectList[m_GoldEffectIndex].m_TrailObj.gameObject.SetActive(true);
        m_GoldEffectList[m_GoldEffectIndex].jumpHeight = (int)UnityEngine.Random.Range(-2f, 2f);
        m_GoldEffectList[m_GoldEffectIndex].GoldInitEmit(startpos, targetpos, UnityEngine.Random.Range(0.4f, 0.7f));
        if (m_GoldEffectIndex < count)
        {
            m_GoldEffectIndex++;
        }
        else
        {
            m_GoldEffectTimeACT = null;
        }
    }
    /// <summary>
    /// With isdown, places setCount coins at random x along the top edge given by pointUL and
    /// pointUR, gives each a random gravity between 0.5 and 1.5 and turns physics on, then starts
    /// the 2-target counter; Update later flies them to the assets icon. Otherwise it resets the
    /// index and launches coins one per timer tick toward targetPos.
    /// </summary>
    public void StartGoldEffectOBJ(int setCount, Vector2 startPos, Vector2 targetPos, bool isdown = false)
    {
        if (isdown == true)
        {
            for (int i = 0; i < setCount; i++)
            {
                float xpos;
                xpos = UnityEngine.Random.Range(uimain.pointUL.transform.position.x, uimain.pointUR.transform.position.x);
                m_GoldEffectList[i].coinSprite.color = Color.white;
                m_GoldEffectList[i].transform.position = new Vector2(xpos, uimain.pointUL.transform.position.y);
                m_GoldEffectList[i]._Rig2D.gravityScale = UnityEngine.Random.Range(0.5f, 1.5f);
                m_GoldEffectList[i]._Rig2D.simulated = true;
                // Setting the same target on every pass leaves the counter as one 2-target run
                // started by the last pass.
                m_GoldEffectTime.SetTarget(2);
                m_GoldEffectTime.Start();
                m_GoldEffectList[i].m_TrailObj.gameObject.SetActive(false);

            }

        }
        else
        {
            GameSoundManager._Ins.PlaySoundLoop("CollectCoin", true);
            m_GoldEffectIndex = 0;
            m_GoldEffectTimeACT = new TimedAction(() =>
            {
                IsGoldEffectAct(setCount, startPos, targetPos);
            }, 0f, 0.1f, null, null);
        }
    }
    /// <summary>
    /// Sends every pooled coin from where it now is to TargetPos with trails on, a random speed of
    /// 1 to 3 and a random duration of 0.5 to 1.5, then resets the counter target to 0.
    /// </summary>
    void IsGoldEffectDownSous(Vector2 TargetPos)
    {
        for (int i = 0; i < m_GoldEffectList.Count; i++)
        {
            m_GoldEffectList[i].m_TrailObj.gameObject.SetActive(true);
            m_GoldEffectList[i].jumpHeight = (int)UnityEngine.Random.Range(-2f, 2f);
            m_GoldEffectList[i].MoveSpeed = UnityEngine.Random.Range(1f, 3f);
            m_GoldEffectList[i].GoldInitEmit(m_GoldEffectList[i].transform.position, TargetPos, UnityEngine.Random.Range(0.5f, 1.5f));
        }
        m_GoldEffectTime.SetTarget(0);
        m_GoldEffectTime.Start();
    }

    /// <summary>
    /// Collects the indexes of dead slots and puts the bonus block on a random one. With no dead
    /// slot it returns and the bonus stays as it was.
    /// </summary>
    public void ShowBounsSquare()
    {
        List<int> list = new List<int>();
        for (int i = 0; i < squareParent.Count; i++)
        {
            if (squareParent[i]._IsDie == true)
            {
                list.Add(i);
            }
        }
        if (list.Count < 1)
        {
            return;
        }
        int index = Random.Range(0, list.Count);
        BounsID = list[index];
        m_BounsSuqare.position = squareParentCopy[BounsID];

        // The offset runs along the direction from the world origin to a random point inside the
        // centre panel. With offsetwidthDistance 0.2 and that direction (0.6, 0.8), xOffset is 0.1
        // to 0.2 and x moves by 0.06 to 0.12.
        float xOffset = Random.Range(offsetwidthDistance / 2, offsetwidthDistance);
        float yOffset = Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);
        float startXPos = 0;
        Vector2 pos = new Vector2(Random.Range(startXPos, uimain._CenterPanelBody.rect.width), Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
        Vector2 worldPoint = Camera.main.ScreenToWorldPoint(pos);
        Vector2 normalVec2 = worldPoint - Vector2.zero;
        Vector2 offsetxNormsl = normalVec2.normalized * xOffset;
        Vector2 offsetyNormsl = normalVec2.normalized * yOffset;
        m_BounsSuqare.position = new Vector3(m_BounsSuqare.transform.position.x + offsetxNormsl.x, m_BounsSuqare.transform.position.y + offsetyNormsl.y);
        // Starting from zero scale lets the DOTween scale grow the bonus block to full size over
        // 0.2 seconds.
        m_BounsSuqare.localScale = Vector3.zero;
        m_BounsSuqare.gameObject.SetActive(true);
        m_BounsSuqare.DOScale(Vector3.one, 0.2f);
    }
    public void HideBounsSquare()
    {
        m_BounsSuqare.gameObject.SetActive(false);
    }

    /// <summary>
    /// judgeLevel stays -1 below level 5. From level 5 it is level % 5, so 0 marks a boss level;
    /// above level 40 a level with the digit 3 or 7 is a boss level too, as in HideSomeSquare.
    /// </summary>
    void JudgeAndOpenBossPanel()
    {
        if (userdata.level >= 5)
        {
            judgeLevel = userdata.level % 5;
        }
        if (judgeLevel != 0 && userdata.level > 40 && (userdata.level.ToString().Contains("3") || userdata.level.ToString().Contains("7")))
        {
            judgeLevel = 0;
        }

        // A boss level whose saved boss HP is 0 with index 0 and that is above BossClearanceLevel
        // shows the reward panel; for example level 10 with clearance 5. The panel opens one
        // second later through the scheduler, once per StartingGame because of
        // isOpenBossAwardPanel.
        if (judgeLevel == 0 && userdata.bossCurrentHp < 1 && userdata.bossCurrentHpIndex == 0)
        {
            if (userdata.level > userdata.BossClearanceLevel)
            {
                bossItem.gameObject.SetActive(false);
                if (isOpenBossAwardPanel)
                {
                    isOpenBossAwardPanel = false;
                    GameController._instance.mLogicScheduler.Schedule(() =>
                    {
                        if (_uiBossAwardPanel.gameObject.activeSelf == false)
                        {
                            _uiBossAwardPanel.gameObject.SetActive(true);
                            _uiBossAwardPanel.InitGiftInfo();
                        }

                    }, 1);
                }
            }
        }
        else if (judgeLevel != 0)
        {
            if (bossItem.gameObject.activeSelf)
            {
                bossItem.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Handles the beaten boss first, then the end of the level. The boss part records
    /// BossClearanceLevel and clears isBoss for levels 5, 15, 25, 35 and for levels above 40
    /// containing 3 or 7; other boss levels above the clearance open the reward panel and return
    /// without advancing.
    /// </summary>
    public void CheckLevel()
    {
        if (isBoss && bossItem._IsDie == true)
        {
            if (userdata.level == 15 || userdata.level == 5 || userdata.level == 25 || userdata.level == 35)
            {
                if (UserData.instance.BossClearanceLevel < UserData.instance.level)
                {
                    UserData.instance.BossClearanceLevel = UserData.instance.level;
                }

                isBoss = false;
                // Returning here leaves the level unchanged; on the next call isBoss is false,
                // judgeLevel is still 0 and the boss is dead, so the level-advance block below
                // runs.
                return;
            }
            else if (userdata.level > 40)
            {
                if (userdata.level.ToString().Contains("3") || userdata.level.ToString().Contains("7"))
                {
                    if (UserData.instance.BossClearanceLevel < UserData.instance.level)
                    {
                        UserData.instance.BossClearanceLevel = UserData.instance.level;
                    }

                    isBoss = false;
                    return;
                }
            }

            // Boss levels that give a reward, such as 10, 20, 30 and 40, reach this point; the
            // panel opens after 0.3 and logs its appearance, and the method returns before the
            // level advances.
            if (userdata.level > userdata.BossClearanceLevel)
            {
                bossItem.gameObject.SetActive(false);

                if (UserData.instance.IsVibrate)
                {
                    Handheld.Vibrate();
                }

                if (isOpenBossAwardPanel)
                {
                    isOpenBossAwardPanel = false;

                    GameController._instance.mLogicScheduler.Schedule(() =>
                    {
                        if (_uiBossAwardPanel.gameObject.activeSelf == false)
                        {
                            _uiBossAwardPanel.gameObject.SetActive(true);

                            _uiBossAwardPanel.InitGiftInfo();

                            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bossreward_appear"]);
                        }
                    }, 0.3f);
                }
                return;
            }
        }

        // On a boss level the test is the boss being dead; on a normal level it is every block
        // slot being dead.
        if (judgeLevel == 0 ? (bossItem._IsDie) : (!HaveLifeSquare()))
        {
            // A boss level is marked by isBoss, or by judgeLevel where the level gives no reward
            // and isBoss was cleared above.
            bool bossBeaten = isBoss || judgeLevel == 0;
            SDKSupervisorDemo._ins.RequireInterials();
            RequireBlockSprite();
            // judgeLevel -1 makes HideSomeSquare work the boss test out again, and boss HP -1
            // marks that no boss fight is saved, so the next boss starts at full HP.
            judgeLevel = -1;
            userdata.bossCurrentHp = -1;
            userdata.bossCurrentHpIndex = -1;
            // The completion event is sent with the old level and its level time, before both are
            // changed.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level_" + userdata.level, "Prestige_"+GetPrestigeCount(), userdata.levelTime);
            var levelTag = "Level_" + userdata.bigBallCount + "_" + userdata.level;
            Umeng.GA.FinishLevel(levelTag);
            userdata.levelTime = 0;
            userdata.level++;
            // The achievements of the level reached and of the bosses beaten.
            userdata.PlayerAchieveDataList[0].AddCounter(2, userdata.level);
            if (bossBeaten)
            {
                userdata.PlayerAchieveDataList[3].AddCounter();
            }
            if (userdata.PlayerAchieveDataList[0].MissionComplete() || userdata.PlayerAchieveDataList[3].MissionComplete())
            {
                uimain.SwitchGiftLight(true);
            }
            SDKSupervisorDemo._ins.logEvent(userdata.level);
            uimain.OpenSkillButton();
            uimain.ShowLevelGlow();
            // During the guide, reaching level 31 with no big ball lifts the guide step to at
            // least 13 and shows step 14 or 13 once; owning any big ball ends the guide at step
            // 16.
            if (userdata.IsGuideState)//新手引导
            {
                if (userdata.level >= 31 && userdata.bigBallCount == 0)
                {
                    if (userdata.newPlayerIndexCount < 13)
                    {
                        userdata.newPlayerIndexCount = 13;
                    }

                    if (userdata.newPlayerIndexCount == 14)
                    {
                        if (!Newplayer14AldreadyGuide)
                        {
                            GameMain.instance._newPlayerGuide.GuideCondition(userdata.newPlayerIndexCount);
                            Newplayer14AldreadyGuide = true;
                        }
                    }
                    else
                    {
                        if (!Newplayer13AldreadyGuide)
                        {
                            GameMain.instance._newPlayerGuide.GuideCondition(userdata.newPlayerIndexCount);
                            Newplayer13AldreadyGuide = true;
                        }
                    }
                }
                else if (userdata.bigBallCount > 0)
                {
                    userdata.IsGuideState = false;
                    userdata.newPlayerIndexCount = 16;
                }
            }

            uimain.UpDataBallItem();
            // Block HP grows by 1.5 times per level after level 1, for example 100 becomes 150,
            // and is then normalised into a value and index pair.
            if (userdata.level > 1)
            {
                UserData.instance.currentSquareHP = UserData.instance.currentSquareHP * 1.5f;
                UserData.instance.currentSquareHPIndex = MathfExpand.GetIndex(UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
                UserData.instance.currentSquareHP = MathfExpand.AsFloat(UserData.instance.currentSquareHP);
            }
            // Every slot starts the new level at the same HP; the saved HP lists need at least as
            // many entries as there are slots.
            for (int i = 0; i < squareParent.Count; i++)
            {
                UserData.instance.currentSquareHPList[i] = UserData.instance.currentSquareHP;
                UserData.instance.currentSquareHPIndexList[i] = UserData.instance.currentSquareHPIndex;
            }
            //BarUi state
            uimain.UpdateLevelSliderInfo();

            //update Square
            UpdateSquare();


            uimain.UpdateTopPanelInfo();

        }
        else
        {
            // While the level continues, a slot flagged alive whose block object is inactive is
            // marked dead, so HaveLifeSquare can later return false.
            if (_squareParent.Count > 0)
            {
                for (int i = 0; i < _squareParent.Count; i++)
                {
                    if (_squareParent[i]._IsDie == false)
                    {
                        if (!_squareParent[i].m_BlockBody.gameObject.activeSelf)
                            _squareParent[i]._IsDie = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the unlockBigBall entries that are false, the same entries for which
    /// InitLateSaveBigBallBody spawns a big ball; the count goes to analytics as the prestige
    /// number.
    /// </summary>
    private int GetPrestigeCount()
    {
        int prestigeCount = 0;
        for(int i=0;i< userdata.unlockBigBall.Count; i++)
        {
            if (!userdata.unlockBigBall[i])
                prestigeCount++;
        }
        return prestigeCount;
    }

    private void StartingGame()
    {
        isOpenBossAwardPanel = true;
        // Sprite indexes have to exist before InitSqure, because its HideSomeSquare leads to
        // ShowSquare, which picks sprites from spriteIndexList.
        InitSpriteIndex();
        InitSqure();
        //Init ball
        InitLateSaveBallBody();
        InitLateSaveBigBallBody();

        _ClickLevel = userdata.currentBallLevel[0];
        _ClickDamage = userdata.currentBallDamage[0];
        _ClickDamageIndex = userdata.currentBallDamageIndex[0];
        _ClickCost = userdata.currentBallCost[0];
        _ClickCostIndex = userdata.currentBallCostIndex[0];
    }



    /// <summary>
    /// Advances each running timer, then turns touches into hits, then drives the coin drop
    /// counter.
    /// </summary>
    void Update()
    {
        if (m_TimedAct != null)
        {
            m_TimedAct.Update();
        }
        if (m_ForDelay != null)
        {
            m_ForDelay.Update();
        }
        if (m_IsStartForDelay != null)
        {
            m_IsStartForDelay.Update();
        }
        if (m_GoldEffectTimeACT != null)
        {
            m_GoldEffectTimeACT.Update();
        }
        if (m_DaimondsEffectTimeACT != null)
        {
            m_DaimondsEffectTimeACT.Update();
        }



        m_ForTimer += Time.deltaTime;
        // Only one to nine touches are handled; at ten or more the frame's touch input is skipped.
        if (Input.touchCount > 0 && Input.touchCount < 10)
        {
            // When the first touch is over a UI element, the whole frame's touch handling is
            // skipped, other fingers included.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);

                // A new touch hits at once, and a held touch hits again each time its timer passes
                // 0.1 seconds, about ten hits a second at the first touch point.
                if (touch.phase == TouchPhase.Began)
                {
                    m_InputOrgie[i] = Input.GetTouch(i).position;
                    HitClick(m_InputOrgie[i], i);
                }
                m_TouchTimer[i] += Time.deltaTime;
                if (m_TouchTimer[i] >= 0.1f)
                {
                    HitClick(m_InputOrgie[i], i);
                    m_TouchTimer[i] = 0;
                }



                // Lifting a finger resets its slot and clears the target of every ball, not only
                // those tied to this finger.
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    m_TouchTimer[i] = 0;
                    m_InputOrgie[i] = Vector2.zero;
                    for (int c = 0; c < _CurrentBallList.Count; c++)
                    {
                        if (_CurrentBallList[c] != null)
                        {
                            _CurrentBallList[c].m_TarGet = null;
                        }

                    }

                }
            }
        }
        //Gold effect spatter
        if (m_GoldEffectTime.HasTarget() && !m_GoldEffectTime.ReachTarget())
        {
            m_GoldEffectTime.Update();
        }
        if (m_GoldEffectTime.HasTarget() && m_GoldEffectTime.ReachTarget())
        {
            IsGoldEffectDownSous(uimain._AssetsImage.transform.position);

        }
    }


    /// <summary>
    /// Raycast results kept in fields and reused by each HitClick call.
    /// </summary>
    Ray ray;
    RaycastHit2D hit;
    Vector2 _InputOrgie;
    float m_ForTimer;
    GameObject go;
    /// <summary>
    /// Casts a 2D ray from the touch point against the colliders in layer mask 1024 and acts on the
    /// first component found: a block takes tap damage, a bonus block pays out, a frozen star takes
    /// a hit.
    /// </summary>
    private void HitClick(Vector3 touchPos, int touchID)
    {
        ray = Camera.main.ScreenPointToRay(touchPos);
        hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity, 1024);

        if (hit.collider != null)
        {
            if (hit.collider.transform.GetComponent<BlockBody>() != null)
            {
                BlockBody _BlockBody = hit.collider.transform.GetComponent<BlockBody>();

                _BlockBody.m_IsClickHit = true;
                // While tapXSixTime is above 0 a tap does six times the saved tap damage; for
                // example 2.5 becomes 15 before the index is recomputed and the value normalised.
                float damage = (userdata.tapXSixTime > 0) ? UserData.instance.currentBallDamage[0] * 6 : UserData.instance.currentBallDamage[0];
                int damageIndex = MathfExpand.GetIndex(damage, UserData.instance.currentBallDamageIndex[0]);
                damage = MathfExpand.AsFloat(damage);
                _BlockBody.HitCast(damage, damageIndex);

                GameSoundManager._Ins.PlaySound("TapPlanet");
            }


            else if (hit.collider.transform.GetComponent<BonusSquare>() != null)
            {
                BonusSquare _BonusSquare = hit.collider.transform.GetComponent<BonusSquare>();
                _BonusSquare.ShowBouns();


            }
            else if (hit.collider.transform.GetComponent<FrozenStar>() != null)
            {
                FrozenStar _FrozenSquare = hit.collider.transform.GetComponent<FrozenStar>();
                _FrozenSquare.m_IsClickHit = true;

                _FrozenSquare.Hitcast();

            }
        }
    }

    private void InitLateSaveBallBody()
    {
        // With one entry or fewer there is only the tap slot, so no ball is spawned.
        if (userdata.unlockBall.Count <= 1) return;
        for (int i = 0; i < userdata.unlockBall.Count; i++)
        {
            // Slot 0 is the tap, so balls start at 1; a ball is spawned for each entry that is
            // false, with the sprite, speed and ID of that index.
            if (i != 0 && userdata.unlockBall[i] == false)
            {
                BallBody _Tmp = Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                _Tmp.transform.parent = _BallList.transform;
                _Tmp._Sprite.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "Ball_" + i);
                _Tmp._BallID = i;
                _Tmp._Force = GameResInfo.instance.BallBodyData[i].speed;
                _Tmp.UpdateBallInfo();
                _CurrentBallList[i] = _Tmp;
            }
        }
    }

    private void InitLateSaveBigBallBody()
    {
        // Unlike the small balls, big balls are checked from index 0, and each false entry spawns
        // one.
        for (int i = 0; i < userdata.unlockBigBall.Count; i++)
        {

            if (userdata.unlockBigBall[i] == false)
            {
                BigBallBody _Tmp = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
                _Tmp.transform.parent = _BigBallList.transform;
                _Tmp._Sprite.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "BigBall_" + i);
                _Tmp._BallID = i;
                _Tmp._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                _Tmp.UpdateBigBallInfo();
                _CurrentBigBallList[i] = _Tmp;
            }
        }
    }

    #region   Generate new square
    private float lastMaxNum;
    public float[] starRadiuArray;
    public float[] starFutureSize;
    public int starCount =9;
    private int bigStarCount = 2;
    private int smallStarCount = 7;
    private int masSquareIndex = 0;
    /// <summary>
    /// Fills one radius and one size per star: indexes 0 and 1 get the big range, the rest the
    /// small range, and the radius is also multiplied by squareRadiu.
    /// </summary>
    private void GainStarRadiu()
    {
        starRadiuArray = new float[starCount];
        starFutureSize = new float[starCount];
        //搞两个大质点 大小 

        for (int i = 0; i < starRadiuArray.Length; i++)
        {

            if (i <= 1)
            {
                starFutureSize[i] = UnityEngine.Random.Range(bigSquareRadiuStart, bigSquareRadiuEnd);
                starRadiuArray[i] = UnityEngine.Random.Range(bigSquareRadiuStart, bigSquareRadiuEnd) * squareRadiu;
            }
            else
            {
                starFutureSize[i] = UnityEngine.Random.Range(smallSquareRadiuStart, smallSquareRadiuEnd);
                starRadiuArray[i] = UnityEngine.Random.Range(smallSquareRadiuStart, smallSquareRadiuEnd) * squareRadiu;
            }


        }

    }
    /// <summary>
    /// Swaps each radius with one at a random index, so every entry can move.
    /// </summary>
    private void ShuffleStarRadii()
    {

        for (int i = 0; i < starRadiuArray.Length; i++)
        {
            float tRadiu = starRadiuArray[i];
            int ranIndex = UnityEngine.Random.Range(0, starRadiuArray.Length);
            starRadiuArray[i] = starRadiuArray[ranIndex];
            starRadiuArray[ranIndex] = tRadiu;
        }
    }

    /// <summary>
    /// Builds a 4 by 4 grid between the UI corner points and drops one cell, giving 15 slots. Each
    /// slot holds a block prefab placed at its cell centre plus a random offset, with the block
    /// hidden; the unjittered centres go to squareParentCopy.
    /// </summary>
    public void InitSqure()
    {
        squareParent = new List<BlockBody>();
        Vector2 p1 = uimain.pointDL.transform.position;
        Vector2 p4 = uimain.pointUR.transform.position;
        Vector2 p3 = uimain.pointDR.transform.position;
        float heigth = Vector2.Distance(p4, p3);
        float width = Vector2.Distance(p1, p3);
        // For example, a width of 4 gives sectionWidth 1 and offsetwidthDistance 0.5 - 0.39 =
        // 0.11, so blocks shift by 0.055 to 0.11 along x.
        float sectionHeight = heigth / sectionCountY;
        float sectionWidth = width / sectionCountX;
        offsetwidthDistance = sectionWidth / 2 - squareRadiu;
        offsetHeigthDistance = sectionHeight / 2 - squareRadiu;
        for (float i = 0; i < sectionCountY; i++)
        {
            for (float j = 0; j < sectionCountX; j++)
            {
                float cellX = p1.x + sectionWidth * i;
                float cellY = p3.y + sectionHeight * j;
                float xOffset = Random.Range(offsetwidthDistance / 2, offsetwidthDistance);
                float yOffset = Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);
                float startXPos = 0;
                Vector2 pos = new Vector2(Random.Range(startXPos, uimain._CenterPanelBody.rect.width), Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
                Vector2 worldPoint = Camera.main.ScreenToWorldPoint(pos);
                Vector2 normalVec2 = worldPoint - Vector2.zero;
                Vector2 offsetxNormsl = normalVec2.normalized * xOffset;
                Vector2 offsetyNormsl = normalVec2.normalized * yOffset;
                GameObject go = Instantiate(m_SquareBody, _SquarList.transform);
                BlockBody _BlockBody = go.transform.Find("BallSquare").GetComponent<BlockBody>();
                // Blocks sit at z 1.
                go.transform.position = new Vector3(cellX + sectionWidth / 2 + offsetxNormsl.x, cellY + sectionHeight / 2 + offsetyNormsl.y, 1);
                _BlockBody.m_BlockBody.gameObject.SetActive(false);
                squareParent.Add(_BlockBody);              
                 Vector3 smallPo = new Vector3(cellX + sectionWidth / 2, cellY+ sectionHeight/2, 1);
                squareParentCopy.Add(smallPo);
            }
        }

        //remmove one
        squareParent.Remove(squareParent[12]);
        squareParentCopy.Remove(squareParentCopy[12]);

        // Integer Range excludes the upper bound, so the argument is 0 to 3.
        HideSomeSquare(UnityEngine.Random.Range(0,4));
    }
    System.Random r = new System.Random();
    /// <summary>
    /// Fisher–Yates shuffle in place, using its own System.Random rather than UnityEngine.Random.
    /// </summary>
    public void Shuffle<T>(IList<T> deck)
    {
        for (int i = deck.Count - 1; i > 0; i--)
        {
            int n = r.Next(i + 1);
            T temp = deck[i];
            deck[i] = deck[n];
            deck[n] = temp;
        }
    }
    public int judgeLevel = -1;
    /// <summary>
    /// The slot indexes that will hold blocks this level; it starts with every slot and the loops
    /// below remove hideCount random ones.
    /// </summary>
    private List<int> squareHideList = new List<int>();
    private List<int> ramdomList = new List<int>();
    public StarInfo blockInfo;
    private List<float> squareHpList;
    private List<int> squareHpIndexList;
    int spriteRange;
    /// <summary>
    /// Positions into GameMain.instance.blockSpirteIndex. ShowSquare picks from the front part and
    /// MoveBlockSpriteIndex sends each pick to the back, so sprites just used are less likely to
    /// come up again soon.
    /// </summary>
    List<int> spriteIndexList = new List<int>();

    /// <summary>
    /// Sets up one level. A boss level shows the boss and returns; otherwise blocks are either
    /// rebuilt from the saved BlockInfoDic while m_IsStart holds, or generated anew and saved once
    /// the last one is shown.
    /// </summary>
    public void HideSomeSquare(int hideCount = 3)
    {
        if (userdata.level <= 10)
        {
            hideCount = (int)(15 - userdata.level * 1.5);
        }
        // hideCount is 0 from here on, so the removal loops below do not run and every slot index
        // stays in squareHideList.
        hideCount = 0;
        squareHideList = new List<int>();
        ramdomList = new List<int>();


        // Totals start at zero each level, then the resume path reloads them from the save and the
        // generation path sums them in DistributionSquareHp.
        _CurrentHitDamage = 0f;
        _CurrentHitDamageIndex = 0;
        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;
        _bossTotalHP = 0;
        _bossTotalHPIndex = 0;
        
        // Without a saved HP list or with no gold, the level is generated anew instead of
        // restored.
        if (userdata.currentSquareHPList.Count == 0)
        {
            m_IsStart = false;
        }
        if (userdata.gold == 0)
        {
            m_IsStart = false;
        }
        // Every slot is marked dead before being filled, so slots the timer below leaves out count
        // as cleared.
        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i]._IsDie = true;
        }
        if (userdata.level >= 5)
        {
            judgeLevel = userdata.level % 5;
            
        }
        if (judgeLevel != 0 && userdata.level > 40)
        {
            if (userdata.level.ToString().Contains("3") || userdata.level.ToString().Contains("7"))
            {
                judgeLevel = 0;
            }
        }
        // The same boss test as JudgeAndOpenBossPanel; a boss level shows only the boss and logs
        // its start.
        if (judgeLevel == 0)
        {
            isBoss = true;
            UpdateAndShowBossObj(hideCount);
            RecordLevelInfo();
            return;
        }
        else
        {
            isBoss = false;
        }

        if (m_IsStart == true)
        {
            squareHpList = new List<float>();
            squareHpIndexList = new List<int>();
            currentSquareMultipleList = new Dictionary<int, float>();
            currentSquaureID = new Dictionary<int, int>();
            for (int i = 0; i < squareParent.Count; i++)
            {
                squareHideList.Add(i);
            }
            int j = 0;
            while (j < hideCount)
            {
                var rnd = UnityEngine.Random.Range(0, squareParent.Count);

                if (squareHideList.Contains(rnd))
                {
                    squareHideList.Remove(rnd);
                    j++;
                }
            }
            //计算当前的关卡的总血量
            _CurrentHitDamage = userdata._CurrentHitDamage;
            _currentHitDamageIndex = userdata._CurrentHitDamageIndex;
            _lifeSquareTotalHP = userdata._SquareTotalHP;
            _lifeSquareTotalHPIndex = userdata._SquareTotalHPIndex;

            uimain.RandomBlock_PointsID(userdata.BlockInfoDic.Block_PointsID);

            float totalHP = userdata._SquareTotalHP;
            int hPIndex = 0;
            blockInfo = new StarInfo();
            blockInfo = userdata.BlockInfoDic;

            // One slot per tick. A slot whose position equals the next saved type entry gets that
            // entry's HP, position, sprite and scale; the others are hidden. For saved types [0,
            // 2, 5], slots 0, 2 and 5 get blocks, and since hPIndex then stops at the last entry
            // no later slot matches.
            m_IsStartForDelay = new TimedAction(() =>
            {
               
                if (IE_ForI < squareHideList.Count)
                {               
                        if (IE_ForI == blockInfo.type[hPIndex])
                        {
                            float hp = userdata.currentSquareHPList[hPIndex];
                            int hpIndex = userdata.currentSquareHPIndexList[hPIndex];
                            squareHpList.Add(hp);
                            squareHpIndexList.Add(hpIndex);

                            // A saved HP of 0 means that block was destroyed before the save, so
                            // it stays hidden and dead.
                            if (userdata.currentSquareHPList[hPIndex] == 0)
                            {
                                squareParent[squareHideList[IE_ForI]].RecoverSquareInfo();
                                squareParent[squareHideList[IE_ForI]].m_BlockBody.gameObject.SetActive(false);
                                squareParent[squareHideList[IE_ForI]].m_BlockBody._IsDie = true;
                            }
                            else
                            {
                                squareParent[squareHideList[IE_ForI]].squarePoint.transform.localPosition = Vector2.one;
                                squareParent[squareHideList[IE_ForI]].initSquareInfo(hp, hpIndex);
                                squareParent[squareHideList[IE_ForI]].transform.parent.transform.position = blockInfo.blockVector3[hPIndex];
                                squareParent[squareHideList[IE_ForI]].m_BlockBody.gameObject.SetActive(true);
                                squareParent[squareHideList[IE_ForI]].PlayAnimation();
                                squareParent[squareHideList[IE_ForI]].m_BlockBody._IsDie = false;
                                squareParent[squareHideList[IE_ForI]].m_SpriteRenderer.transform.localScale = Vector3.zero;
                                squareParent[squareHideList[IE_ForI]].m_SpriteRenderer.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/CelestialGroup", blockInfo.Block_PointSprite[hPIndex]);
                                squareParent[squareHideList[IE_ForI]].transform.localScale = blockInfo.multipleList[hPIndex] * Vector3.one;
                                squareParent[squareHideList[IE_ForI]].UpdateParticleSystemScale(blockInfo.multipleList[hPIndex]);
                            squareParent[squareHideList[IE_ForI]].squarePoint.transform.localPosition = new Vector2(-0.266f, -0.273f);

                        }
                            if (hPIndex < blockInfo.type.Count - 1)
                            {
                                hPIndex++;
                            }
                        }
                        else
                        {

                            squareParent[squareHideList[IE_ForI]].RecoverSquareInfo();
                            squareParent[squareHideList[IE_ForI]].m_BlockBody.gameObject.SetActive(false);
                            squareParent[squareHideList[IE_ForI]].m_BlockBody._IsDie = true;
                        }
                        IE_ForI++;
                }
                else
                {

                    // After the last slot the counter goes back to 0 and the timer ends itself;
                    // the save write below then runs only if the generation timer is not running.
                    IE_ForI = 0;
                    m_IsStartForDelay = null;

                }
                if (IE_ForI == 0 && m_ForDelay == null)
                {
                    userdata.BlockInfoDic = blockInfo;
                }
            }, 0f, 0.05f, null, null);
        }
        else
        {
            squareHpList = new List<float>();
            squareHpIndexList = new List<int>();
            currentSquareMultipleList = new Dictionary<int, float>();
            currentSquaureID = new Dictionary<int, int>();
            for (int i = 0; i < squareParent.Count; i++)
            {
                squareHideList.Add(i);
            }
            int j = 0;
            while (j < hideCount)
            {
                var rnd = UnityEngine.Random.Range(0, squareParent.Count);

                if (squareHideList.Contains(rnd))
                {
                    squareHideList.Remove(rnd);
                    j++;
                }
            }
            // Picks a new point layout, fixes which slots get a block and how big, and totals the
            // level HP before the timer reveals the blocks.
            int pointID = uimain.RandomBlock_PointsID();
            blockInfo = new StarInfo();
            blockInfo.Block_PointsID = pointID;
            GainBallMultiple();
            float totalMultiple = DistributionSquareHp();

            m_ForDelay = new TimedAction(() =>
            {
              
                if (IET_ForI < squareHideList.Count)
                {
                    if (currentSquareMultipleList.ContainsKey(IET_ForI))
                    {
                        // Only slots given a size multiplier get a block; type 1 points and points
                        // with TypeID -1 stay hidden.
                        ShowSquare(totalMultiple);
                    }
                    else
                    {
                        squareParent[squareHideList[IET_ForI]].m_BlockBody.gameObject.SetActive(false);
                        squareParent[squareHideList[IET_ForI]].m_BlockBody._IsDie = true;
                        squareParent[squareHideList[IET_ForI]].RecoverSquareInfo();
                    }
                    IET_ForI++;
                }
                else
                {
                    IET_ForI = 0;
                    m_ForDelay = null;
                }
                // Runs once after the last slot, when the recorded blockInfo is saved so a restart
                // can rebuild the level.
                if (IET_ForI == 0 && m_ForDelay == null)
                {
                    UpdateTotalHpAndHpIndex();
                    userdata.BlockInfoDic = blockInfo;
                }
            }, 0f, 0.05f, null, null);
        }
        RecordLevelInfo();
    }
    public int totalDamageIndex;

    private Dictionary<int, float> currentSquareMultipleList;
    private Dictionary<int, int> currentSquaureID;
    private int IE_ForI;
    private int IET_ForI;
    /// <summary>
    /// Shows the block at slot IET_ForI with HP in proportion to its size: total × multiplier / sum
    /// of multipliers. With a total of 300 and multipliers 1, 2 and 1, the blocks get 75, 150 and
    /// 75.
    /// </summary>
    private void ShowSquare(float totalMultiple)
    {
        float hp = _lifeSquareTotalHP * (currentSquareMultipleList[IET_ForI] / totalMultiple);
        int hpIndex;
        if (userdata.level == 1)
        {
            hpIndex = MathfExpand.GetIndex(hp, UserData.instance.currentSquareHPIndex);
        }
        else
        {
            // The share is counted in the total's unit; when the total has gone up a unit past the
            // block HP, it is brought back to the block HP's unit.
            if (_lifeSquareTotalHPIndex > UserData.instance.currentSquareHPIndex)
            {
                hpIndex = MathfExpand.GetIndex(hp * (1000), UserData.instance.currentSquareHPIndex);
                hp = MathfExpand.AsFloat(hp * 1000);
            }
            else
            {
                hpIndex = MathfExpand.GetIndex(hp, UserData.instance.currentSquareHPIndex);
            }
        }

        squareParent[squareHideList[IET_ForI]].squarePoint.transform.localPosition = Vector2.one;
        hp = MathfExpand.CheckNum(hp, _lifeSquareTotalHPIndex);

        squareHpList.Add(hp);
        squareHpIndexList.Add(hpIndex);
        // currentSquaureID maps each key to itself, so this is the same slot as the others here.
        squareParent[squareHideList[currentSquaureID[IET_ForI]]].initSquareInfo(hp, hpIndex);
        squareParent[squareHideList[IET_ForI]].m_SpriteRenderer.transform.localScale = Vector3.zero;
        squareParent[squareHideList[IET_ForI]].transform.parent.transform.position = uimain.ReturnBlock_Points(squareHideList[IET_ForI]).Point;
        squareParent[squareHideList[IET_ForI]].m_BlockBody.gameObject.SetActive(true);
        squareParent[squareHideList[IET_ForI]].PlayAnimation();
        squareParent[squareHideList[IET_ForI]].m_BlockBody._IsDie = false;
        // Position picked from 1 up to spriteRange minus the number of sized blocks, upper bound
        // excluded; with spriteRange 12 and 5 blocks that is 1 to 6, and position 0 is never
        // picked here.
        int spiriteIndex = UnityEngine.Random.Range(1, spriteRange - currentSquareMultipleList.Count);
        int index = spriteIndexList[spiriteIndex];
        int spriteIndex01 = 1;
        // When the picked entry is past the end of blockSpirteIndex, a random valid sprite is
        // used.
        if (GameMain.instance.blockSpirteIndex.Count > index)
        {
        }
        else
        {
            index = UnityEngine.Random.Range(0, GameMain.instance.blockSpirteIndex.Count);
        }
        spriteIndex01 = GameMain.instance.blockSpirteIndex[index];
        squareParent[squareHideList[IET_ForI]].m_SpriteRenderer.sprite =
            PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/CelestialGroup", ("Celestial" + spriteIndex01));
        MoveBlockSpriteIndex(spiriteIndex);
        // type, sprite name, position and multiplier are added in the same order, so the resume
        // path can match them by one shared index.
        blockInfo.type.Add(IET_ForI);
        blockInfo.Block_PointSprite.Add("Celestial" + spriteIndex01.ToString());
        blockInfo.blockVector3.Add(squareParent[squareHideList[IET_ForI]].transform.parent.transform.position);
        squareParent[squareHideList[IET_ForI]].transform.localScale = currentSquareMultipleList[IET_ForI] * Vector3.one;
        squareParent[squareHideList[IET_ForI]].UpdateParticleSystemScale(currentSquareMultipleList[IET_ForI]);
        squareParent[squareHideList[IET_ForI]].squarePoint.transform.localPosition = new Vector2(-0.266f, -0.273f);

        blockInfo.multipleList.Add(currentSquareMultipleList[IET_ForI]);
    }
    /// <summary>
    /// Sets how many block sprites are in play: 12 before any boss is cleared, otherwise clearance
    /// / 5 + 11 while there are enough boss sprites; clearance 15 gives 14. It then adds clearance
    /// / 5 - 1 boss sprites to blockSpirteIndex, each swapped into the front.
    /// </summary>
    private void InitSpriteIndex()
    {

        if (userdata.BossClearanceLevel == 0)
        {
            spriteRange = 12;
        }
        else if (userdata.BossClearanceLevel / 5 - 1 < GameMain.instance.bossSpirteIndex.Count)
        {
            spriteRange = userdata.BossClearanceLevel / 5 + 11;
        }
        for (int a = 0; a < spriteRange; a++)
        {
            spriteIndexList.Add(a);
        }
        if (userdata.BossClearanceLevel / 5 - 1 < GameMain.instance.bossSpirteIndex.Count)
        {
            for (int a = 0; a < userdata.BossClearanceLevel / 5 - 1; a++)
            {

                GameMain.instance.blockSpirteIndex.Add(GameMain.instance.bossSpirteIndex[a]);
                int lastSpriteIndex = GameMain.instance.blockSpirteIndex[GameMain.instance.blockSpirteIndex.Count - 1];
                GameMain.instance.blockSpirteIndex[GameMain.instance.blockSpirteIndex.Count - 1] = GameMain.instance.blockSpirteIndex[a];
                GameMain.instance.blockSpirteIndex[a] = lastSpriteIndex;
            }
        }
    }
    /// <summary>
    /// 请求新的方块来临
    /// </summary>
    private void RequireBlockSprite()
    {
        if (userdata.BossClearanceLevel == 0)
        {
            spriteRange = 12;
        }
        else if (userdata.BossClearanceLevel / 5 - 1 < GameMain.instance.bossSpirteIndex.Count)
        {
            spriteRange = userdata.BossClearanceLevel / 5 + 11;
        }
        if (spriteIndexList.Count < spriteRange)
        {
            if (userdata.BossClearanceLevel / 5 - 1 < GameMain.instance.bossSpirteIndex.Count)
            {
                GameMain.instance.blockSpirteIndex.Add(GameMain.instance.bossSpirteIndex[(userdata.BossClearanceLevel / 5 - 2)] % GameMain.instance.bossSpirteIndex.Count);
                int lastSpriteIndex = GameMain.instance.blockSpirteIndex[GameMain.instance.blockSpirteIndex.Count - 1];
                GameMain.instance.blockSpirteIndex[GameMain.instance.blockSpirteIndex.Count - 1] = GameMain.instance.blockSpirteIndex[0];
                GameMain.instance.blockSpirteIndex[0] = lastSpriteIndex;
                spriteIndexList.Add(spriteRange - 1);
            }
        }
    }
    /// <summary>
    /// Takes the entry at index out, shifts the later ones down by one and puts it last; [0, 1, 2,
    /// 3] with index 1 becomes [0, 2, 3, 1].
    /// </summary>
    private void MoveBlockSpriteIndex(int index)
    {
        int movedIndex = spriteIndexList[index];
        for (int i = 0; i < spriteIndexList.Count; i++)
        {
            if (i > index)
            {
                spriteIndexList[i - 1] = spriteIndexList[i];
            }
            if (i == spriteIndexList.Count - 1)
            {
                spriteIndexList[spriteIndexList.Count - 1] = movedIndex;
            }
        }
    }
    /// <summary>
    /// Keys are positions in squareHideList. TypeID 0 gets a small multiplier, 2 a big one; 1 gets
    /// only an ID entry and so no block; -1 is skipped. lastMaxNum and masSquareIndex keep the
    /// largest big multiplier across calls.
    /// </summary>
    void GainBallMultiple()
    {
        for (int i = 0; i < squareHideList.Count; i++)
        {
            int type = uimain.ReturnBlock_Points(squareHideList[i]).TypeID;
            if (type != -1)
            {
                if (type == 0)
                {
                    //初始化小质点
                    float singleRadiu = UnityEngine.Random.Range(smallSquareRadiuStart, smallSquareRadiuEnd);
                    currentSquareMultipleList.Add(i, singleRadiu);
                }
                else if (type == 1)
                {
                }
                else if (type == 2)
                {
                    //初始值大质点
                    float singleRadiu = UnityEngine.Random.Range(bigSquareRadiuStart, bigSquareRadiuEnd);
                    currentSquareMultipleList.Add(i, singleRadiu);
                    if (singleRadiu > lastMaxNum)
                    {
                        lastMaxNum = singleRadiu;
                        masSquareIndex = i;
                    }
                }
                currentSquaureID.Add(i, i);
            }

        }
    }
    /// <summary>
    /// Adds the block HP once per slot to the level total, halved on level 1; for example 15 slots
    /// of 10 give 150, or 75 on level 1. Returns the sum of the size multipliers that ShowSquare
    /// divides by.
    /// </summary>
    public float DistributionSquareHp()
    {
        for (int i = 0; i < squareParent.Count; i++)
        {
            _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
            _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
            
        }
        if (this.userdata.level == 1)
        {
            _lifeSquareTotalHP = _lifeSquareTotalHP / 2;
        }
        float totalMultiple = 0;
        for (int i = 0; i < squareHideList.Count; i++)
        {
            if (currentSquareMultipleList.ContainsKey(i))
            {
                totalMultiple += currentSquareMultipleList[i];


            }
        }
        return totalMultiple;
    }
    void UpdateTotalHpAndHpIndex()
    {

    }

    void RecordLevelInfo()
    {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level_" + userdata.level, "Prestige_" + GetPrestigeCount());
        var levelTag = "Level_" + userdata.bigBallCount + "_" + userdata.level;
        Umeng.GA.StartLevel(levelTag);
        // Encodes big-ball count and level as one number; 2 big balls at level 37 give 3037.
        Umeng.GA.SetUserLevel((userdata.bigBallCount + 1) * 1000 + userdata.level);
        // The level slider is refreshed only when m_IsStart is already false; clearing it
        // afterwards sends every later level down the generation path.
        if (!m_IsStart)
        {
            uimain.UpdateLevelSliderInfo();
        }
        m_IsStart = false;
    }

    #endregion



    public BlockBody bossItem;
    /// <summary>
    /// Loads the boss prefab into _SquarList, 0.45 above screen centre, hidden and dead until a
    /// boss level shows it.
    /// </summary>
    void CreateBossObj()
    {
        m_BossBlock = Resources.Load<GameObject>("Prefabs/SquarePrefabs/BossSquareBody");
        GameObject go = Instantiate(m_BossBlock, _SquarList.transform);
        bossItem = go.transform.Find("BallSquare").GetComponent<BlockBody>();
        bossItem.transform.parent.localPosition = (Vector2)uimain._ScreenCenter.transform.position + new Vector2(0, 0.45f);
        bossItem.gameObject.SetActive(false);
        bossItem._IsDie = true;

        bossItem.isBoss = true;
    }

    /// <summary>
    /// Hides every block and gives the boss the summed HP of every slot in squareHideList, for
    /// example 15 slots of 10 give 150. The sprite comes from bossSpirteIndex[level / 5 - 2], so
    /// level 10 uses entry 0 and level 15 entry 1; level 5 gives -1, which is clamped to 0, and
    /// indexes past the end are replaced by a random one.
    /// </summary>
    void UpdateAndShowBossObj(int _hideCount)
    {
        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i].m_BlockBody.gameObject.SetActive(false);
            squareHideList.Add(i);
        }
        int j = 0;
        while (j < _hideCount)
        {
            var rnd = UnityEngine.Random.Range(0, squareParent.Count);

            if (squareHideList.Contains(rnd))
            {
                squareHideList.Remove(rnd);
                j++;
            }
        }
        for (int i = 0; i < squareHideList.Count; i++)
        {
            squareParent[squareHideList[i]].ReSetAtb();
            _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
            _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
        }
        int bossSquarSpriteIndex = 0;

        int spriteIndex01 = userdata.level / 5 - 2;
        if (GameMain.instance.bossSpirteIndex.Count > spriteIndex01)
        {
        }
        else
        {
            spriteIndex01 = UnityEngine.Random.Range(0, GameMain.instance.bossSpirteIndex.Count);
        }
        if (spriteIndex01 < 0)
        {
            spriteIndex01 = 0;
        }
        bossSquarSpriteIndex = GameMain.instance.bossSpirteIndex[spriteIndex01];

        Sprite sprite = Resources.Load<Sprite>("TexturesOnLoad/CelestialFolder/Celestial" + bossSquarSpriteIndex);
        bossItem.m_SpriteRenderer.sprite = sprite;
        bossItem.gameObject.SetActive(true);
        bossItem.PlayAnimation();
        bossItem._IsDie = false;

        bossItem._StartHP = _lifeSquareTotalHP;
        bossItem._StartHPIndex = _lifeSquareTotalHPIndex;

        // -1 means no boss fight was saved, so the boss starts full, tripled at level 5 and
        // doubled at level 10; otherwise its HP and the level totals come back from the save.
        if (userdata.bossCurrentHp == -1)
        {
            bossItem._CurrentHP = _lifeSquareTotalHP;
            bossItem._CurrentHPIndex = _lifeSquareTotalHPIndex;
            InCreaseOrDescreaseBossHp(5, 3);
            InCreaseOrDescreaseBossHp(10, 2); 
        }
        else
        {
            _CurrentHitDamage = userdata._CurrentHitDamage;
            _CurrentHitDamageIndex = userdata._CurrentHitDamageIndex;
            _lifeSquareTotalHP = userdata._SquareTotalHP;
            _lifeSquareTotalHPIndex = userdata._SquareTotalHPIndex;
            bossItem._CurrentHP = userdata.bossCurrentHp;
            bossItem._CurrentHPIndex = userdata.bossCurrentHpIndex;
        }
        #region Sprite特效     
        bossItem.InitBossSqure();
        bossItem._terrainMain.RequireTexture(sprite.texture);
        // Splits the boss texture into a 46 by 46 grid.
        bossItem._terrainMain.SplitTerrain(46, 46);
        bossItem.squarePoint.transform.localPosition = new Vector2(-1.01f, -0.99f);
        #endregion

    }

    /// <summary>
    /// Only on the matching level, multiplies the boss start HP, its current HP and the level
    /// total; level 5 with a total of 150 gives 450.
    /// </summary>
    void InCreaseOrDescreaseBossHp(int level, float mutilple)
    {
        if (userdata.level == level)
        {
            bossItem._StartHP = _lifeSquareTotalHP * mutilple;
            bossItem._StartHPIndex = MathfExpand.GetIndex(bossItem._StartHP,bossItem._StartHPIndex);
            bossItem._StartHP = MathfExpand.AsFloat(bossItem._StartHP);
            bossItem._CurrentHP = bossItem._StartHP;
            bossItem._CurrentHPIndex = bossItem._StartHPIndex;
            _lifeSquareTotalHP *= mutilple;
            _lifeSquareTotalHPIndex = MathfExpand.GetIndex(_lifeSquareTotalHP, _lifeSquareTotalHPIndex);
            _lifeSquareTotalHP = MathfExpand.AsFloat(_lifeSquareTotalHP);
        }
    }

    /// <summary>
    /// True when any block slot is alive; the boss is not counted.
    /// </summary>
    public bool HaveLifeSquare()
    {
        int number = 0;
        for (int i = 0; i < squareParent.Count; i++)
        {
            if (squareParent[i]._IsDie == false)
                number++;
        }
        return number > 0 ? true : false;
    }

    /// <summary>
    /// Needs a living block, a level above the unlock level and a roll of 61 to 99 from the 0 to 99
    /// range, a 39 in 100 chance.
    /// </summary>
    public bool CanShowFrozenStar()
    {
        bool IshaveLifeSquare = HaveLifeSquare();
        bool CurrentLevelCanFrozen = userdata.level > RetrunUnLockFrozenLevel();
        bool ProbabilityAppear = UnityEngine.Random.Range(0, 100) > 60 ? true : false;

        return IshaveLifeSquare && CurrentLevelCanFrozen && ProbabilityAppear;
    }
    /// <summary>
    /// The unlock level is 24 until a big ball is owned, then the needlevel of the last big ball
    /// owned.
    /// </summary>
    private int RetrunUnLockFrozenLevel()
    {
        int levelIndex = 24;

        if (userdata.bigBallCount > 0)
            levelIndex = GameResInfo.instance.BigBallBodyData[userdata.bigBallCount - 1].needlevel;

        return levelIndex;
    }

    /// <summary>
    /// Puts the frozen star on a random living block; with none alive nothing happens.
    /// </summary>
    public void ShowFrozenStar()
    {
        SurvivalSquareID.Clear();

        for (int i = 0; i < squareParent.Count; i++)
        {

            if (squareParent[i]._IsDie == false)
            {
                SurvivalSquareID.Add(i);
            }

        }
        if (SurvivalSquareID.Count > 0)
        {
            int select = UnityEngine.Random.Range(0, SurvivalSquareID.Count);
            m_FrozenStar.InitFrozenStar(squareParent[SurvivalSquareID[select]]);
        }
    }

    public void Recovery()
    {
        m_FrozenStar.Recovery();
    }
    List<int> SurvivalSquareID = new List<int>();
    /// <summary>
    /// Moves every slot back to its cell centre, adds a new random offset and then sets up the next
    /// level through HideSomeSquare.
    /// </summary>
    public void UpdateSquare()
    {
        for (int i = 0; i < squareParentCopy.Count; i++)
        {
            BlockParent _temp = squareParent[i];
            _temp.transform.parent.transform.position = squareParentCopy[i];
            float xOffset = Random.Range(offsetwidthDistance / 2, offsetwidthDistance);
            float yOffset = Random.Range(offsetHeigthDistance / 2, offsetHeigthDistance);
            float startXPos = 0;
            Vector2 pos = new Vector2(Random.Range(startXPos, uimain._CenterPanelBody.rect.width), Random.Range(uimain._BottomPanelBody.rect.height, uimain._CenterPanelBody.rect.height + uimain._BottomPanelBody.rect.height));
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(pos);
            Vector2 normalVec2 = worldPoint - Vector2.zero;
            Vector2 offsetxNormsl = normalVec2.normalized * xOffset;
            Vector2 offsetyNormsl = normalVec2.normalized * yOffset;
            _temp.transform.parent.transform.position = new Vector3(_temp.transform.position.x + offsetxNormsl.x, _temp.transform.position.y + offsetyNormsl.y);
        }

        HideSomeSquare((UnityEngine.Random.Range(0, 4)));
    }

    /// <summary>
    /// Tap damage equals the level up to level 40, then grows by 1.1 times per level; cost grows by
    /// 1.15 times per level. Both are normalised and written to slot 0 of the saved arrays.
    /// </summary>
    public void ClickLevelUp()
    {
        _ClickLevel += 1;

        _ClickDamage = _ClickLevel > 40 ? _ClickDamage * 1.1f : _ClickLevel;

        _ClickDamage = MathfExpand.AsForFloat(_ClickDamage, _ClickDamageIndex);

        _ClickDamageIndex = MathfExpand.MathfForIndex;

        _ClickCost *= 1.15f;

        _ClickCostIndex = MathfExpand.GetIndex(_ClickCost, _ClickCostIndex);

        _ClickCost = MathfExpand.AsFloat(_ClickCost);


        UserData.instance.currentBallLevel[0] = _ClickLevel;

        UserData.instance.currentBallDamage[0] = _ClickDamage;
        UserData.instance.currentBallDamageIndex[0] = _ClickDamageIndex;
 
        UserData.instance.currentBallCost[0] = _ClickCost;
        UserData.instance.currentBallCostIndex[0] = _ClickCostIndex;
    }


    /// <summary>
    /// Raises the saved level first, then the ball recomputes its stats and they are copied back;
    /// for slot 0 ClickLevelUp overwrites the saved level with _ClickLevel.
    /// </summary>
    public void BallLevelUp(int index)
    {
        UserData.instance.currentBallLevel[index]++;

        if (index == 0)
        {
            ClickLevelUp();
        }
        else if (index != 0)
        {
            _CurrentBallList[index].UpdateBallInfo();
            UserData.instance.currentBallCost[index] = _CurrentBallList[index]._Cost;
            UserData.instance.currentBallCostIndex[index] = _CurrentBallList[index]._CostIndex;
            UserData.instance.currentBallDamage[index] = _CurrentBallList[index]._Damage;
            UserData.instance.currentBallDamageIndex[index] = _CurrentBallList[index]._DamageIndex;


        }

    }
    /// <summary>
    /// Same as the ball path with no tap case, so index must name a spawned big ball.
    /// </summary>
    public void BigBallLevelUp(int index)
    {
        UserData.instance.currentBigBallLevel[index]++;


        _CurrentBigBallList[index].UpdateBigBallInfo();

        UserData.instance.currentBigBallDamage[index] = _CurrentBigBallList[index]._Damage;
        UserData.instance.currentBigBallDamageIndex[index] = _CurrentBigBallList[index]._DamageIndex;
        UserData.instance.currentBigBallCost[index] = _CurrentBigBallList[index]._Cost;
        UserData.instance.currentBigBallCostIndex[index] = _CurrentBigBallList[index]._CostIndex;

    }

    /// <summary>
    /// Starts over: the tap goes back to table values, balls are stopped, play their effect and are
    /// dropped from the list, every slot is killed and its HP summed again, and the boss is hidden
    /// with its saved HP set to -1 before UpdateSquare builds the next level.
    /// </summary>
    public void CreateNewGame()
    {
        _ClickLevel = 1;


        _ClickDamage = GameResInfo.instance.BallBodyData[0].damage;
        _ClickDamageIndex = GameResInfo.instance.BallBodyData[0].damageindex;

        _ClickCost = GameResInfo.instance.BallBodyData[0].cost;
        _ClickCostIndex = GameResInfo.instance.BallBodyData[0].costindex;

        _CurrentHitDamage = 0;
        _currentHitDamageIndex = 0;

        _lifeSquareTotalHP = 0;
        _lifeSquareTotalHPIndex = 0;


        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                _CurrentBallList[i]._RigidBody.velocity = Vector2.zero;
                _CurrentBallList[i]._CCollider.enabled = false;
                _CurrentBallList[i].ShowNewGameEffect();
            }
            _CurrentBallList[i] = null;
        }

        for (int i = 0; i < squareParent.Count; i++)
        {
            squareParent[i]._IsDie = true;
            squareParent[i]._CurrentHP = 0;
            squareParent[i]._CurrentHPIndex = 0;
            squareParent[i].m_BlockBody.gameObject.SetActive(false);

            _lifeSquareTotalHP = MathfExpand.ADD(_lifeSquareTotalHP, _lifeSquareTotalHPIndex, UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex);
            _lifeSquareTotalHPIndex = MathfExpand.ADDIndex;
        }
        uimain.UpdateLevelSliderInfo();
        bossItem.gameObject.SetActive(false);

        // judgeLevel is reset only when the boss was still alive.
        if (bossItem._IsDie == false)
            judgeLevel = -1;

        bossItem._IsDie = true;
        userdata.bossCurrentHp = -1;
        userdata.bossCurrentHpIndex = -1;
        UpdateSquare();
    }

    /// <summary>
    /// Sums the damage of every spawned ball and big ball as a value and index pair, with the index
    /// left in totalDamageIndex for the caller, and multiplies by 1 + OfflineRevenueLevel × power /
    /// 100; level 3 with power 10 gives 1.3.
    /// </summary>
    public float StatisticsBallDamage()
    {
        float totalDamage = 0;
        totalDamageIndex = 0;

        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBallList[i]._Damage, _CurrentBallList[i]._DamageIndex);

                totalDamageIndex = MathfExpand.ADDIndex;
            }
        }

        for (int i = 0; i < _CurrentBigBallList.Count; i++)
        {
            if (_CurrentBigBallList[i] != null)
            {
                totalDamage = MathfExpand.ADD(totalDamage, totalDamageIndex, _CurrentBigBallList[i]._Damage, _CurrentBigBallList[i]._DamageIndex);

                 totalDamageIndex = MathfExpand.ADDIndex;
            }
        }


        float offlineRevenuePower = 1 + UserData.instance.OfflineRevenueLevel * SwitchData.instance.OfflineRevenue_UpPower / 100f;

        return  totalDamage* offlineRevenuePower;
    }
    /// <summary>
    /// Speeds are set from the table values each time, so turning it on twice does not stack and
    /// turning it off restores table speed.
    /// </summary>
    public void AllBallSpeedDouble(bool onoff, float _speed = 2f)
    {
        if (onoff)
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed * _speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed * _speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
        else
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
    }

    /// <summary>
    /// Sets every ball to five times its table speed, or back to table speed; repeated calls do not
    /// stack.
    /// </summary>
    public void AllBallSpeed_Increment(bool onoff)
    {
        if (onoff)
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed * 5;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed * 5;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
        else
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._Force = GameResInfo.instance.BallBodyData[i].speed;
                    _CurrentBallList[i].AutoSetVelocity();
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._Force = GameResInfo.instance.BigBallBodyData[i].speed;
                    _CurrentBigBallList[i].AutoSetVelocity();
                }
            }
        }
    }

    /// <summary>
    /// Adds one step to each ball's own damage index, as its upgrades left it. Turning it off
    /// restores that index.
    /// </summary>
    public void AllBallPower_Increment(bool onoff)
    {
        // Indexes come from the saved values each time, so repeated calls do not stack.
        if (onoff)
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._DamageIndex = userdata.currentBallDamageIndex[i] + 1;
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._DamageIndex = userdata.currentBigBallDamageIndex[i] + 1;
                }
            }
        }
        else
        {
            for (int i = 0; i < _CurrentBallList.Count; i++)
            {
                if (_CurrentBallList[i] != null)
                {
                    _CurrentBallList[i]._DamageIndex = userdata.currentBallDamageIndex[i];
                }
            }

            for (int i = 0; i < _CurrentBigBallList.Count; i++)
            {
                if (_CurrentBigBallList[i] != null)
                {
                    _CurrentBigBallList[i]._DamageIndex = userdata.currentBigBallDamageIndex[i];
                }
            }
        }
    }
    /// <summary>
    /// Fires every spawned ball and plays one shot sound if any ball fired.
    /// </summary>
    public void AllBallShoot()
    {
        bool IsShoot = false;
        for (int i = 0; i < _CurrentBallList.Count; i++)
        {
            if (_CurrentBallList[i] != null)
            {
                _CurrentBallList[i].StartUpBullet();
                IsShoot = true;
            }
        }

        for (int i = 0; i < _CurrentBigBallList.Count; i++)
        {
            if (_CurrentBigBallList[i] != null)
            {
                _CurrentBigBallList[i].StartUpBullet();
                IsShoot = true;
            }
        }
        if (IsShoot)
        {
            GameSoundManager._Ins.PlayShootSound("BulletBody2");
        }
    }

    /// <summary>
    /// Pre-creates count break effects under tatter_boomParent.
    /// </summary>
    private void InitTatter_BoomStack(int count = 50) {
        for (int i = 0; i < count; i++) {
            var go = Instantiate(tatter_boomPre, tatter_boomParent);
            tatter_boomPreStack.Push(go);
        }
    }

    public void PushTatter_BoomStack(ParticleSystem boom) {
        tatter_boomPreStack.Push(boom);
    }

    /// <summary>
    /// Returns null when the pool is empty instead of creating a new effect.
    /// </summary>
    public ParticleSystem PopTatter_BoomStack() {
        ParticleSystem returnObj;
        if(tatter_boomPreStack.Count > 0) {
            returnObj = tatter_boomPreStack.Pop();
        }
        else {
            returnObj = null;
        }
        return returnObj;
    }
}
