/*
 * Runs the game's central controller as a single persistent instance. InitGameMain loads config
 * and prefabs, caches UserData and picks the interface language. It also builds timers whose
 * once-per-tick callback counts boosts and free-reward counters down and copies world state into
 * UserData. When the app returns to the foreground, StartOpenCollectPanel subtracts the real time
 * spent away from the same counters and may open the offline-earnings panel. Pause and quit write
 * a timestamp that this step later reads. Large values are kept as a mantissa plus a unit index,
 * and the formatting helpers turn those pairs into text with a unit suffix.
 */
using GameBasic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMain : MonoBehaviour
{
	/// <summary>
	/// Stays Common unless StartResolvingPowerType finds an exact pixel-size match.
	/// </summary>
	public GameMain.ResolvingPowerType m_ResLvingPowerType = GameMain.ResolvingPowerType.Common;

	private bool paused;

	private int mLogicLoopIndex;

	/// <summary>
	/// Set only by the first InitGameMain call; later callers reach the controller through this
	/// static.
	/// </summary>
	public static GameMain instance;

	public WorldRoot worldRoot;

	public UIMain uiMain;

	public UIShopPanel uiShopPanel;

	public NewPlayerGuide _newPlayerGuide;

	/// <summary>
	/// Backing list for _BallBodyList; the setter swaps the whole list, so references held
	/// elsewhere go stale.
	/// </summary>
	private List<BallBody> _ballBodyList = new List<BallBody>();

	public GameLanguage _CurrentGameLanguage;

	/// <summary>
	/// Labels for ten-level brackets: entry i covers levels up to (i+1)*10, and the last entry also
	/// takes every level above that.
	/// </summary>
	private string[] LevelInterval = new string[]
	{
		"Lv10",
		"Lv20",
		"LV30",
		"Lv40",
		"Lv50",
		"Lv60",
		"Lv70",
		"Lv80",
		"Lv90",
		"Lv100",
		"Lv110",
		"Lv120",
		"Lv130",
		"Lv140",
		"Lv150",
		"Lv150+"
	};

	public AudioSource m_AudioSource;

	private TimedAction m_MainTimeAction;

	private TimedAction m_ThreeMinAction;

	private TimedAction m_AchieveMinuteAction;

	/// <summary>
	/// Starts at 60 so that CheckButtonVedio re-checks affordability on its very first call rather
	/// than after a full 60-call wait.
	/// </summary>
	private int secondCalcular = 60;

	public List<int> blockSpirteIndex = new List<int>();

	public List<int> bossSpirteIndex = new List<int>();

	public BallBody _BallBody;

	public BigBallBody _BigBallBody;

	/// <summary>
	/// Mantissa of gold collected but not yet banked; _currentGoldIndex holds its unit index, and
	/// the two are always read and written as a pair.
	/// </summary>
	private float _currentGold;

	private int _currentGoldIndex;

	public bool _CanSaveUserData;

	/// <summary>
	/// Set once StartOpenCollectPanel has applied the time away; a pause clears it, so the time of
	/// each absence is applied once.
	/// </summary>
	private bool m_OpenCollectPanel;

	/// <summary>
	/// Cached UserData.instance, assigned in InitGameMain; Start, Update and the timer callbacks
	/// all read it, so InitGameMain must run before them.
	/// </summary>
	private UserData userdata;

	private bool vedioState;

	private bool buttonState;

	public bool Paused
	{
		get
		{
			return this.paused;
		}
		set
		{
			// Pausing forces timeScale to 0 and unpausing forces it to 1, so any 2x or 3x speed
			// set by AddTimeScale is lost after a pause.
			this.paused = value;
			int timeScale;
			if (this.paused)
			{
				timeScale = 0;
			}
			else
			{
				timeScale = 1;
			}
			Time.timeScale = timeScale;
		}
	}

	public int logicLoopIndex
	{
		get
		{
			return this.mLogicLoopIndex;
		}
	}

	public List<BallBody> _BallBodyList
	{
		get
		{
			return this._ballBodyList;
		}
		set
		{
			this._ballBodyList = value;
		}
	}

	public float _CurrentGold
	{
		get
		{
			return this._currentGold;
		}
		set
		{
			this._currentGold = value;
		}
	}

	public int _CurrentGoldIndex
	{
		get
		{
			return this._currentGoldIndex;
		}
		set
		{
			this._currentGoldIndex = value;
		}
	}

	/// <summary>
	/// Decides whether the rating prompt for step index (0, 1 or 2) may show. With no network it
	/// always answers false. Step 0 passes outside the guide, or inside it once the guide counter
	/// has reached 13 and the tapXSixTime boost has run out. Step 1 needs the first big ball still
	/// locked and level 19 or more; step 2 needs the second locked and level 21 or more. A failed
	/// step-0 check falls through to the last line and gives false, because index is not 2.
	/// </summary>
	public bool EvaluateBool(int index)
	{
		if (GameController._instance.NotNetWork())
		{
			return false;
		}
		if (index == 0)
		{
			if (this.userdata.IsGuideState)
			{
				if (this.userdata.newPlayerIndexCount >= 13 && this.userdata.tapXSixTime == 0f)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		if (index == 1)
		{
			return !this.userdata.unlockBigBall[0] && this.userdata.level >= 19;
		}
		return index == 2 && (!this.userdata.unlockBigBall[1] && this.userdata.level >= 21);
	}

	/// <summary>
	/// Returns the label of the first bracket whose upper bound is at least level. For example,
	/// level 15 stops at i=1 (15 &lt;= 20) and gives "Lv20". Level 0 or a negative level gives
	/// "Lv10". Level 200 matches nothing, so index keeps its default of 15 and gives "Lv150+".
	/// </summary>
	public string GetLevelInterval(int level)
	{
		int index = this.LevelInterval.Length - 1;
		for (int i = 0; i < this.LevelInterval.Length; i++)
		{
			if (level <= (i + 1) * 10)
			{
				index = i;
				break;
			}
		}
		return this.LevelInterval[index];
	}

	/// <summary>
	/// Block and boss sprite indices are loaded before the singleton check, so this read runs on
	/// every call.
	/// </summary>
	public void InitGameMain()
	{
		this.GainBlockSprite();
		if (GameMain.instance == null)
		{
			GameMain.instance = this;
			// Keeps the controller alive across scene loads, so its timers and save hooks run for
			// the whole session.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			UnityEngine.Debug.LogFormat("{0}: Init", new object[]
			{
				typeof(GameMain).Name
			});
			Application.targetFrameRate = CommonWorkFlow.TimeHelper.GameIndex;
			this.m_AudioSource = GameController._instance.m_AudioSource;
			UserData.Init();
		}
		else
		{
			UnityEngine.Debug.LogError("Create multiple GameMain object");
			UnityEngine.Object.Destroy(this);
			return;
		}
		if (this._BallBody == null)
		{
			this._BallBody = Resources.Load<BallBody>("Prefabs/BallBody/BallBody");
		}
		if (this._BigBallBody == null)
		{
			this._BigBallBody = Resources.Load<BigBallBody>("Prefabs/BallBody/BigBallBody");
		}
		// Per-tick callback: UpdateGainBuffTime does the counting and rearms this timer at its
		// end. The attack-multiplier badge is shown, with its "X" + multiple text refreshed, only
		// while currentMultiple is positive.
		this.m_MainTimeAction = new TimedAction(delegate
		{
			this.UpdateGainBuffTime();
			if (this.userdata.currentMultiple > 0 && this.uiMain != null && this.uiMain.m_ATKBuffObject != null)
			{
				if (!this.uiMain.m_ATKBuffObject.activeSelf)
				{
					this.uiMain.m_ATKBuffObject.SetActive(true);
				}
				this.uiMain.m_ATKBuffText.text = "X" + this.userdata.currentMultiple;
			}
		}, 1.5f, 1f, null, null);
		// Feeds the fifth achievement one counter step per minute and lights the gift icon once it
		// completes; calling Start again inside the callback makes the timer repeat.
		this.m_AchieveMinuteAction = new TimedAction(delegate
		{
			UserData.instance.PlayerAchieveDataList[4].AddCounter(0, 0);
			if (UserData.instance.PlayerAchieveDataList[4].MissionComplete())
			{
				this.uiMain.SwitchGiftLight(true);
			}
			this.m_AchieveMinuteAction.Start();
		}, 60f, 1f, null, null);
		// userdata is assigned only after both timers are built; their callbacks read it only when
		// they fire.
		this.StartResolvingPowerType();
		this.userdata = UserData.instance;
		this._currentGold = this.userdata.currentCollect;
		this._currentGoldIndex = this.userdata.currentCollectIndex;
		// On the first run the language comes from the device locale (either Chinese setting gives
		// Cn, anything else En) and is stored; on later runs the stored value is restored.
		if (this.userdata.firstGame)
		{
			if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
			{
				this._CurrentGameLanguage = GameLanguage.Cn;
			}
			else
			{
				this._CurrentGameLanguage = GameLanguage.En;
			}
			this.userdata.currentGameLanguage = (int)this._CurrentGameLanguage;
		}
		else
		{
			this._CurrentGameLanguage = (GameLanguage)this.userdata.currentGameLanguage;
		}
		SDKSupervisorDemo._ins.RequireInterials();
		SDKSupervisorDemo._ins.CompareBeiJingTime();
	}

	/// <summary>
	/// Matches the screen's exact pixel width and height against a fixed set of sizes; any other
	/// size leaves the current value unchanged.
	/// </summary>
	private void StartResolvingPowerType()
	{
		if (Screen.width == 1125 && Screen.height == 2436)
		{
			this.m_ResLvingPowerType = GameMain.ResolvingPowerType.IphoneX;
		}
		else if (Screen.width == 1440 && Screen.height == 2880)
		{
			this.m_ResLvingPowerType = GameMain.ResolvingPowerType.GooglePixel;
		}
		else if (Screen.width == 1080 && Screen.height == 2160)
		{
			this.m_ResLvingPowerType = GameMain.ResolvingPowerType.AndroidAllScreen;
		}
		else if (Screen.width == 768 && Screen.height == 1024)
		{
			this.m_ResLvingPowerType = GameMain.ResolvingPowerType.IpadMINI;
		}
		else if (Screen.width == 1536 && Screen.height == 2048)
		{
			this.m_ResLvingPowerType = GameMain.ResolvingPowerType.Ipad;
		}
	}

	/// <summary>
	/// Applies offline time once unless it has already been applied, then clears the
	/// selected ball item. m_PrestigeTipsIndex ends up counting the big balls still locked; for
	/// example, unlock flags [true, false, false] give 2.
	/// </summary>
	private void Start()
	{
		if (!this.m_OpenCollectPanel)
		{
			this.StartOpenCollectPanel();
		}
		this.userdata.currentBallItem = null;
		this.userdata.m_PrestigeTipsIndex = 0;
		for (int i = 0; i < this.userdata.unlockBigBall.Count; i++)
		{
			if (!this.userdata.unlockBigBall[i])
			{
				this.userdata.m_PrestigeTipsIndex++;
			}
		}
	}

	public void PlayButtonAudio()
	{
	}

	/// <summary>
	/// Each TimedAction advances only when this frame hook calls its Update, so a null timer simply
	/// does nothing.
	/// </summary>
	private void Update()
	{
		if (this.m_MainTimeAction != null)
		{
			this.m_MainTimeAction.Update();
		}
		if (this.m_ThreeMinAction != null)
		{
			this.m_ThreeMinAction.Update();
		}
		if (this.m_AchieveMinuteAction != null)
		{
			this.m_AchieveMinuteAction.Update();
		}
	}

	/// <summary>
	/// Each LanguageDIC entry holds the Chinese text at slot 0 and the English text at slot 1. A
	/// missing key, or a language that is neither of these, returns the literal "Null".
	/// </summary>
	public string GetGameLanguageText(string value)
	{
		if (GameResInfo.LanguageDIC.ContainsKey(value))
		{
			GameLanguage currentGameLanguage = this._CurrentGameLanguage;
			if (currentGameLanguage == GameLanguage.Cn)
			{
				return GameResInfo.LanguageDIC[value][0];
			}
			if (currentGameLanguage == GameLanguage.En)
			{
				return GameResInfo.LanguageDIC[value][1];
			}
		}
		return "Null";
	}

	/// <summary>
	/// Runs once per main-timer tick, so every counter here drops by 1 per tick, and gameTime and
	/// levelTime rise by 1. The tick also mirrors world HP and damage into UserData, so the pause
	/// save holds current values.
	/// </summary>
	private void UpdateGainBuffTime()
	{
		if (this.uiMain != null && this.uiMain._NewUIBottomPanels.Count > 0)
		{
			// While tapXSixTime is positive, auto-attack stays on; once it reaches zero, the
			// auto-attack time index is reset and auto-attack is switched off.
			if (this.userdata.tapXSixTime > 0f)
			{
				this.userdata.tapXSixTime -= 1f;
				this.uiMain._NewUIBottomPanels[0].SwitchAutoAtk(true);
			}
			else
			{
				this.userdata.autoAtkTimeIndex = 0;
				this.userdata.tapXSixTime = 0f;
				this.uiMain._NewUIBottomPanels[0].SwitchAutoAtk(false);
			}
			this.uiMain._NewUIBottomPanels[0].SwitchGainDiamond();
		}
		// The random speed boost is removed on the tick on which its remaining time falls below 1.
		if (this.userdata.Ramdom_SpeedTime > 0f)
		{
			this.userdata.Ramdom_SpeedTime -= 1f;
			if (this.userdata.Ramdom_SpeedTime < 1f && this.worldRoot != null)
			{
				this.worldRoot.AllBallSpeed_Increment(false);
			}
		}
		else
		{
			this.userdata.Ramdom_SpeedTime = 0f;
		}
		// The random power boost is turned on again every tick it has time left and turned off on
		// its final tick, so it is in force even after a reload.
		if (this.userdata.Ramdom_PowerTime > 0f)
		{
			this.userdata.Ramdom_PowerTime -= 1f;
			this.worldRoot.AllBallPower_Increment(true);
			if (this.userdata.Ramdom_PowerTime < 1f)
			{
				this.worldRoot.AllBallPower_Increment(false);
			}
		}
		else
		{
			this.userdata.Ramdom_PowerTime = 0f;
		}
		if (this.worldRoot != null)
		{
			this.worldRoot.CheckLevel();
		}
		// Free-reward refill: when the countdown reaches zero, the free count is restored to its
		// maximum and the countdown is held at 0.
		if (this.userdata.currentfreeCount < this.userdata.freeCount && this.uiMain != null)
		{
			if (this.userdata.freeRefreshTime > 0f)
			{
				this.userdata.freeRefreshTime -= 1f;
				if (this.userdata.freeRefreshTime <= 0f)
				{
					this.userdata.freeRefreshTime = 0f;
					this.userdata.currentfreeCount = this.userdata.freeCount;
				}
			}
			if (this.uiMain.m_DiamondsItem != null)
			{
				this.uiMain.m_DiamondsItem.UpdateDiamondsItem();
			}
		}
		if (this.uiMain != null && this.uiMain.m_DiamondsItem != null)
		{
			this.uiMain.m_DiamondsItem.UpdateTechnology();
		}
		this.userdata._CurrentHitDamage = this.worldRoot._CurrentHitDamage;
		this.userdata._CurrentHitDamageIndex = this.worldRoot._CurrentHitDamageIndex;
		this.userdata._SquareTotalHP = this.worldRoot._LifeSquareTotalHP;
		this.userdata._SquareTotalHPIndex = this.worldRoot._LifeSquareTotalHPIndex;
		this.userdata.bossCurrentHp = this.worldRoot.bossItem._CurrentHP;
		this.userdata.bossCurrentHpIndex = this.worldRoot.bossItem._CurrentHPIndex;
		// Squares with at least 1 HP store their HP; a dead square is then zeroed. The dead check
		// comes second, so it wins when both hold.
		for (int i = 0; i < this.worldRoot._squareParent.Count; i++)
		{
			if (this.worldRoot._squareParent[i]._CurrentHP >= 1f)
			{
				this.userdata.currentSquareHPList[i] = this.worldRoot._squareParent[i]._CurrentHP;
				this.userdata.currentSquareHPIndexList[i] = this.worldRoot._squareParent[i]._CurrentHPIndex;
			}
			if (this.worldRoot._squareParent[i]._IsDie)
			{
				this.userdata.currentSquareHPList[i] = 0f;
				this.userdata.currentSquareHPIndexList[i] = 0;
			}
		}
		// EvaluateBoolIndex steps through prompt conditions 0, 1 and 2: each prompt shown moves it
		// to the next condition, and after index 2 no further prompt is checked.
		if (this.userdata.EvaluateBoolIndex <= 2 && !this.userdata.InGetEvaluat && this.uiMain != null && GameMain.instance.EvaluateBool(this.userdata.EvaluateBoolIndex))
		{
			if (SDKSupervisorDemo._ins.IsShowReview())
			{
				this.uiMain._EvaluatePanel = GameController._instance.OpenUIEvaluatePanel();
				this.uiMain.IsShowBouns = false;
				this.uiMain._EvaluatePanel.ShowTween();
				this.userdata.EvaluateBoolIndex++;
			}
		}
		this.userdata.gameTime++;
		this.userdata.levelTime++;
		// With video ads available, or in edit-test mode, CheckButtonVedio decides the selected
		// item's button; otherwise the button is set to state 0 and enabled.
		if (GameController._instance.m_EditTest)
		{
			this.CheckButtonVedio();
		}
		else if (SDKSupervisorDemo._ins.HasVideoADS)
		{
			this.CheckButtonVedio();
		}
		else if (this.userdata.currentBallItem != null)
		{
			this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, this.userdata.currentBallItem._TypeID, true);
		}
		if (this.userdata.IsGuideState)
		{
			this._newPlayerGuide.OpenGuideListener();
			this._newPlayerGuide.JudgeBossDie();
			this._newPlayerGuide.ChangeAutoShootButtonState();
		}
		// Rearms the main timer at a 1-second delay and interval, which replaces the 1.5-second
		// first delay given at construction.
		this.m_MainTimeAction.startDelay = 1f;
		this.m_MainTimeAction.interval = 1f;
		this.m_MainTimeAction.Start();
		if (this.uiMain != null && this.uiMain._CollectMask != null && !this.uiMain._CollectMask._DoubleGoldButton.interactable)
		{
			this.uiMain._CollectMask._DoubleGoldButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
		}
	}

	/// <summary>
	/// Refreshes the selected ball item's purchase button while it is in video state. Gold and cost
	/// are compared first by unit index and then by mantissa. For example, gold 5.0 at index 2
	/// beats a cost of 900 at index 1, since its index is higher. The check runs once every 60
	/// calls, and the button switches out of video state once gold covers the cost. Type 1 items
	/// use the ball cost arrays and type 2 items the big-ball cost arrays.
	/// </summary>
	private void CheckButtonVedio()
	{
		if (this.userdata.currentBallItem != null)
		{
			if (this.userdata.currentBallItem._TypeID == 1)
			{
				if (this.userdata.currentBallItem.isVedioState)
				{
					if (this.secondCalcular >= 60)
					{
						this.secondCalcular = 0;
						if (this.userdata.goldIndex >= this.userdata.currentBallCostIndex[this.userdata.currentBallItem._ItemID])
						{
							if (this.userdata.goldIndex == this.userdata.currentBallCostIndex[this.userdata.currentBallItem._ItemID])
							{
								if (this.userdata.gold >= this.userdata.currentBallCost[this.userdata.currentBallItem._ItemID])
								{
									this.userdata.currentBallItem.isVedioState = false;
									this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 1, true);
								}
								else
								{
									this.userdata.currentBallItem.ChangeButtonState(1, this.userdata.currentBallItem._ItemID, 1, false);
								}
							}
							else
							{
								this.userdata.currentBallItem.isVedioState = false;
								this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 1, true);
							}
						}
						else
						{
							this.userdata.currentBallItem.ChangeButtonState(1, this.userdata.currentBallItem._ItemID, 1, false);
						}
					}
					this.secondCalcular++;
				}
				else
				{
					this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 1, true);
				}
			}
			else if (this.userdata.currentBallItem._TypeID == 2)
			{
				if (this.userdata.currentBallItem.isVedioState)
				{
					// A type-2 item in video state is set to state 1 and disabled on every call,
					// before the throttled affordability check.
					this.userdata.currentBallItem.ChangeButtonState(1, this.userdata.currentBallItem._ItemID, 2, false);
					if (this.secondCalcular >= 60)
					{
						this.secondCalcular = 0;
						if (this.userdata.goldIndex >= this.userdata.currentBigBallCostIndex[this.userdata.currentBallItem._ItemID])
						{
							if (this.userdata.goldIndex == this.userdata.currentBigBallCostIndex[this.userdata.currentBallItem._ItemID])
							{
								if (this.userdata.gold >= this.userdata.currentBigBallCost[this.userdata.currentBallItem._ItemID])
								{
									this.userdata.currentBallItem.isVedioState = false;
									this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 2, true);
								}
								else
								{
									this.userdata.currentBallItem.ChangeButtonState(1, this.userdata.currentBallItem._ItemID, 2, false);
								}
							}
							else
							{
								this.userdata.currentBallItem.isVedioState = false;
								this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 2, true);
							}
						}
						else
						{
							this.userdata.currentBallItem.ChangeButtonState(1, this.userdata.currentBallItem._ItemID, 2, false);
						}
					}
					this.secondCalcular++;
				}
				else
				{
					this.userdata.currentBallItem.ChangeButtonState(0, this.userdata.currentBallItem._ItemID, 2, true);
				}
			}
		}
	}

	/// <summary>
	/// Cycles the game speed 1x, 2x, 3x and back to 1x, since 3 + 1 = 4 exceeds 3 and resets to 1.
	/// From a paused 0 it goes to 1x.
	/// </summary>
	public void AddTimeScale()
	{
		Time.timeScale += 1f;
		if (Time.timeScale > 3f)
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds without zero padding. For example, 3725 gives
	/// remainder 125, so hours 1, minutes 2 and seconds 5, shown as "1:2:5".
	/// </summary>
	public string FloatInHMS(float time)
	{
		float hours = 0f;
		float minutes = 0f;
		float seconds = time;
		float remainder = time % 3600f;
		hours = Mathf.Floor(time / 3600f);
		minutes = Mathf.Floor(remainder / 60f);
		seconds = Mathf.Floor(remainder % 60f);
		return string.Format("{0}:{1}:{2}", (hours <= 0f) ? 0f : hours, (minutes <= 0f) ? 0f : minutes, seconds);
	}

	/// <summary>
	/// Treats the time since the last saved timestamp as if the game had kept running. That time is
	/// subtracted from every boost and refresh counter, and expired ones are clamped to zero and
	/// their effects switched off. Damage earned while away is then computed, and the collect panel
	/// opens if that damage is above 1.
	/// </summary>
	public void StartOpenCollectPanel()
	{
		if (GameMain.instance != null && this.uiMain != null && this.uiMain._CollectMask != null)
		{
			this.uiMain._CollectMask._DoubleGoldButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
		}
		// userdata.version holds the DateTime.Now string written by OnApplicationPause or
		// OnApplicationQuit, so it must parse back with Convert.ToDateTime.
		TimeSpan elapsed = System.DateTime.Now - Convert.ToDateTime(this.userdata.version);
		this.m_OpenCollectPanel = true;
		// Example: a refresh countdown of 300 with 400 seconds away drops to -100, which is
		// clamped to 0 and refills the free count.
		this.userdata.freeRefreshTime -= (float)elapsed.TotalSeconds;
		if (this.userdata.freeRefreshTime <= 0f)
		{
			this.userdata.freeRefreshTime = 0f;
			this.userdata.currentfreeCount = this.userdata.freeCount;
			// The per-second tick refreshes the tile only while claims are missing.
			if (this.uiMain != null && this.uiMain.m_DiamondsItem != null)
			{
				this.uiMain.m_DiamondsItem.UpdateDiamondsItem();
			}
		}
		this.userdata.tapXSixTime -= (float)elapsed.TotalSeconds;
		if (this.uiMain != null)
		{
			if (this.userdata.tapXSixTime <= 0f)
			{
				this.userdata.tapXSixTime = 0f;
				if (this.uiMain._NewUIBottomPanels.Count > 0)
				{
					this.uiMain.SwitchAutoAtk(false);
				}
			}
			else
			{
				if (this.uiMain._NewUIBottomPanels.Count > 0)
				{
					this.uiMain.SwitchAutoAtk(true);
				}
				BulletManager.instance.StartAutoBulletPower();
			}
		}
		if (this.userdata.speedDoubleTime > 0f)
		{
			this.userdata.speedDoubleTime -= (float)elapsed.TotalSeconds;
			if (this.userdata.speedDoubleTime <= 0f)
			{
				this.userdata.speedDoubleTime = 0f;
				if (this.worldRoot != null)
				{
					this.worldRoot.AllBallSpeedDouble(false, 2f);
				}
			}
		}
		if (this.userdata.revenueDoubleTime > 0f)
		{
			this.userdata.revenueDoubleTime -= (float)elapsed.TotalSeconds;
			if (this.userdata.revenueDoubleTime <= 0f)
			{
				this.userdata.revenueDoubleTime = 0f;
				this.userdata.temporaryMultiple = 0;
			}
		}
		if (this.userdata.Ramdom_SpeedTime > 0f)
		{
			this.userdata.Ramdom_SpeedTime -= (float)elapsed.TotalSeconds;
			if (this.userdata.Ramdom_SpeedTime <= 0f)
			{
				this.userdata.Ramdom_SpeedTime = 0f;
				if (this.worldRoot != null)
				{
					this.worldRoot.AllBallSpeed_Increment(false);
				}
			}
		}
		if (this.userdata.Ramdom_PowerTime > 0f)
		{
			this.userdata.Ramdom_PowerTime -= (float)elapsed.TotalSeconds;
			if (this.userdata.Ramdom_PowerTime <= 0f)
			{
				this.userdata.Ramdom_PowerTime = 0f;
				if (this.worldRoot != null)
				{
					this.worldRoot.AllBallPower_Increment(false);
				}
			}
		}
		if (elapsed.TotalSeconds >= 5)
		{
			// Offline reward is the saved damage times 2 times the seconds away. AsForFloat then
			// normalizes it against the stored unit index, and the new index is read from the
			// static MathfExpand.MathfForIndex straight after that call.
			this.userdata._TotalDamage = this.userdata._TotalDamage * 2f * (float)elapsed.TotalSeconds;
			this.userdata._TotalDamage = MathfExpand.AsForFloat(this.userdata._TotalDamage, this.userdata._TotalDamageIndex);
			this.userdata._TotalDamageIndex = MathfExpand.MathfForIndex;
			if (this.userdata._TotalDamage > 1f)
			{
				this.uiMain.SwitchCollectMask(true, false);
				this.m_OpenCollectPanel = true;
			}
		}
		// Clears the ad flag so that the next focus or pause event is handled as a normal return.
		SDKSupervisorDemo._ins.ADSPlaying = false;
	}

	/// <summary>
	/// If the app regains focus after an ad, the ad flag is cleared one second later and no offline
	/// time is applied. If the shop panel is open, or the time away was applied since the last
	/// pause, nothing happens. Any other return replays the time spent away through
	/// StartOpenCollectPanel.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			if (SDKSupervisorDemo._ins.ADSPlaying)
			{
				GameController._instance.mLogicScheduler.Schedule(delegate()
				{
					SDKSupervisorDemo._ins.ADSPlaying = false;
				}, 1f, string.Empty);
			}
			else
			{
				if (mGameData.isInShopPanel || this.m_OpenCollectPanel)
				{
					return;
				}
				this.StartOpenCollectPanel();
			}
		}
	}

	/// <summary>
	/// When the app goes to the background, it captures the damage rate, lets the next return apply
	/// its time away and, when allowed, writes the timestamp that StartOpenCollectPanel later reads.
	/// These steps are skipped while an ad is playing. Boss and square HP are always snapshotted
	/// before SaveAsync.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			if (!SDKSupervisorDemo._ins.ADSPlaying)
			{
				this.m_OpenCollectPanel = false;
				if (this.worldRoot.StatisticsBallDamage() > 0f)
				{
					this.userdata._TotalDamage = this.worldRoot.StatisticsBallDamage();
					this.userdata._TotalDamageIndex = this.worldRoot.totalDamageIndex;
				}
				if (this._CanSaveUserData)
				{
					this.userdata.version = System.DateTime.Now.ToString();
				}
				// The first background event always writes the timestamp and ends the first-game
				// state, even if _CanSaveUserData is false.
				if (this.userdata.firstGame)
				{
					this.userdata.version = System.DateTime.Now.ToString();
					this.userdata.firstGame = false;
				}
			}
			this.userdata.bossCurrentHp = this.worldRoot.bossItem._CurrentHP;
			this.userdata.bossCurrentHpIndex = this.worldRoot.bossItem._CurrentHPIndex;
			this.userdata.BlockInfoDic = this.worldRoot.blockInfo;
			for (int i = 0; i < this.worldRoot._squareParent.Count; i++)
			{
				if (this.worldRoot._squareParent[i]._CurrentHP >= 1f)
				{
					this.userdata.currentSquareHPList[i] = this.worldRoot._squareParent[i]._CurrentHP;
					this.userdata.currentSquareHPIndexList[i] = this.worldRoot._squareParent[i]._CurrentHPIndex;
				}
				if (this.worldRoot._squareParent[i]._IsDie)
				{
					this.userdata.currentSquareHPList[i] = 0f;
					this.userdata.currentSquareHPIndexList[i] = 0;
				}
			}
			UserData.instance.SaveAsync();
		}
	}

	/// <summary>
	/// Records the same damage rate and timestamp as a pause, and copies the bonus die time into
	/// its maximum.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (this.worldRoot.StatisticsBallDamage() > 0f)
		{
			this.userdata._TotalDamage = 0f;
			this.userdata._TotalDamage = this.worldRoot.StatisticsBallDamage();
			this.userdata._TotalDamageIndex = this.worldRoot.totalDamageIndex;
		}
		if (this._CanSaveUserData)
		{
			this.userdata.version = System.DateTime.Now.ToString();
		}
		if (this.userdata.firstGame)
		{
			this.userdata.version = System.DateTime.Now.ToString();
			this.userdata.firstGame = false;
		}
		UserData.instance.Bouns_MaxDieTime = UserData.instance.Bouns_DieTime;
	}

	/// <summary>
	/// Divides by 1000 while the value exceeds 999, at most once per unit defined in CompanyData,
	/// and appends the matching unit suffix. For example, 1234567 becomes 1234.567 and then
	/// 1.234567, shown as "1.2" plus the suffix at unit index 2. Values of 999 or less are shown
	/// whole with no suffix.
	/// </summary>
	public string NumericalConversion(float num)
	{
		int unitIndex = 0;
		double value = (double)num;
		for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
		{
			if (value > 999.0)
			{
				value *= 0.0010000000474974513;
				unitIndex++;
			}
		}
		if (unitIndex != 0)
		{
			return value.ToString("0.0") + GameResInfo.instance.CompanyData[unitIndex].company;
		}
		return value.ToString("0");
	}

	public int GetMathfIndex(int currentindex)
	{
		int result = currentindex;
		return result;
	}

	/// <summary>
	/// Formats a mantissa that already carries a unit index, giving three significant digits. For
	/// example, at a nonzero index 150 gives "150", 12.34 gives "12.3" and 3.456 gives "3.46", each
	/// followed by its suffix. At index 0 the value is always shown whole.
	/// </summary>
	public string GetCompanyStr(float num, int index)
	{
		string result;
		if (index != 0)
		{
			if (num > 99.9)
			{
				result = num.ToString("0") + GameResInfo.instance.CompanyData[index].company;
			}
			else if (num > 9.9)
			{
				result = num.ToString("0.0") + GameResInfo.instance.CompanyData[index].company;
			}
			else
			{
				result = num.ToString("0.00") + GameResInfo.instance.CompanyData[index].company;
			}
		}
		else
		{
			result = num.ToString("0") + GameResInfo.instance.CompanyData[index].company;
		}
		return result;
	}

	/// <summary>
	/// Double overload of the float version above: same loop, the same 999 limit and the same
	/// suffix lookup.
	/// </summary>
	public string NumericalConversion(double num)
	{
		int unitIndex = 0;
		double value = num;
		for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
		{
			if (value > 999.0)
			{
				value *= 0.0010000000474974513;
				unitIndex++;
			}
		}
		if (unitIndex != 0)
		{
			return value.ToString("0.0") + GameResInfo.instance.CompanyData[unitIndex].company;
		}
		return value.ToString("0");
	}

	/// <summary>
	/// Same scaling as NumericalConversion except that the limit is &gt;= 1000 rather than &gt;
	/// 999. It also stores the unit count it found into userdata.goldIndex as a side effect.
	/// </summary>
	public string NumericalConversionS(float num)
	{
		int unitIndex = 0;
		for (int i = 0; i < GameResInfo.instance.CompanyData.Count; i++)
		{
			if (num >= 1000f)
			{
				num *= 0.001f;
				unitIndex++;
			}
		}
		this.userdata.goldIndex = unitIndex;
		if (unitIndex != 0)
		{
			return num.ToString("0.0") + GameResInfo.instance.CompanyData[unitIndex].company;
		}
		return num.ToString("0");
	}

	public string GetGameLanguageText()
	{
		if (this._CurrentGameLanguage == GameLanguage.Cn)
		{
			return "简体中文";
		}
		if (this._CurrentGameLanguage == GameLanguage.En)
		{
			return "English";
		}
		return "Null";
	}

	public string GetSettingTitleText(int index)
	{
		string result;
		switch (index)
		{
		case 0:
			result = this.GetGameLanguageText("RemoveADS");
			break;
		case 1:
			result = "4G";
			break;
		case 2:
			result = this.GetGameLanguageText("Language");
			break;
		case 3:
			result = this.GetGameLanguageText("Mute");
			break;
		case 4:
			result = this.GetGameLanguageText("Privacy");
			break;
		default:
			result = "Null";
			break;
		}
		return result;
	}

	public string GetSwtichAuidoText(bool onoff)
	{
		if (onoff)
		{
			if (this._CurrentGameLanguage == GameLanguage.Cn)
			{
				return "关";
			}
			if (this._CurrentGameLanguage == GameLanguage.En)
			{
				return "Close";
			}
		}
		else
		{
			if (this._CurrentGameLanguage == GameLanguage.Cn)
			{
				return "开";
			}
			if (this._CurrentGameLanguage == GameLanguage.En)
			{
				return "Open";
			}
		}
		return "Null";
	}

	public static void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Banks the pending gold, multiplied by doubel, into the player's stored gold. MathfExpand.ADD
	/// adds the two value-and-index pairs, and the resulting index comes from the static ADDIndex,
	/// so it must be read straight after the call. The pending pair and currentCollect, its saved
	/// copy, are reset to zero, and the ball item UI is refreshed.
	/// </summary>
	public void CurrengGoldSaveInUserData(int doubel = 1)
	{
		this.userdata.gold = MathfExpand.ADD(this.userdata.gold, this.userdata.goldIndex, this._currentGold * doubel, this._currentGoldIndex);
		this.userdata.goldIndex = MathfExpand.ADDIndex;
		this.userdata.currentCollect = 0f;
		this.userdata.currentCollectIndex = 0;
		this._currentGold = 0f;
		this._currentGoldIndex = 0;
		this.uiMain.UpDataBallItem();
	}

	public string GetGainName(int index)
	{
		if (this._CurrentGameLanguage == GameLanguage.Cn)
		{
			return GameResInfo.instance.GainInfo[index].cnname;
		}
		if (this._CurrentGameLanguage == GameLanguage.En)
		{
			return GameResInfo.instance.GainInfo[index].enname;
		}
		return "Null";
	}

	/// <summary>
	/// Maps buff slot 0, 1 and 2 to the auto-attack, speed-double and revenue-double timers; any
	/// other slot returns 0.
	/// </summary>
	public float GetGainItemBuffTime(int index)
	{
		if (index == 0)
		{
			return this.userdata.tapXSixTime;
		}
		if (index == 1)
		{
			return this.userdata.speedDoubleTime;
		}
		if (index == 2)
		{
			return this.userdata.revenueDoubleTime;
		}
		return 0f;
	}

	public string GetGainItemButText()
	{
		if (this._CurrentGameLanguage == GameLanguage.Cn)
		{
			return "延长";
		}
		if (this._CurrentGameLanguage == GameLanguage.En)
		{
			return "Extend";
		}
		return "Null";
	}

	public string GetGainItemButTextN()
	{
		if (this._CurrentGameLanguage == GameLanguage.Cn)
		{
			return "增益";
		}
		if (this._CurrentGameLanguage == GameLanguage.En)
		{
			return "Boost";
		}
		return "Null";
	}

	/// <summary>
	/// Looks up the ball's English name in LanguageDIC, from the small-ball or big-ball table as
	/// chosen by isBigball; if the name is missing, it returns "Null".
	/// </summary>
	public string GetBallName(int index, bool isBigball = false)
	{
		if (!isBigball && GameResInfo.LanguageDIC.ContainsKey(GameResInfo.instance.BallBodyData[index].enname))
		{
			if (this._CurrentGameLanguage == GameLanguage.Cn)
			{
				return GameResInfo.LanguageDIC[GameResInfo.instance.BallBodyData[index].enname][0];
			}
			if (this._CurrentGameLanguage == GameLanguage.En)
			{
				return GameResInfo.LanguageDIC[GameResInfo.instance.BallBodyData[index].enname][1];
			}
		}
		else if (isBigball && GameResInfo.LanguageDIC.ContainsKey(GameResInfo.instance.BigBallBodyData[index].enname))
		{
			if (this._CurrentGameLanguage == GameLanguage.Cn)
			{
				return GameResInfo.LanguageDIC[GameResInfo.instance.BigBallBodyData[index].enname][0];
			}
			if (this._CurrentGameLanguage == GameLanguage.En)
			{
				return GameResInfo.LanguageDIC[GameResInfo.instance.BigBallBodyData[index].enname][1];
			}
		}
		return "Null";
	}

	/// <summary>
	/// Reads the sprite config line by line and skips the header row. The first column fills
	/// blockSpirteIndex and the second fills bossSpirteIndex, and zeros are skipped. The lists are
	/// only appended to, so repeated calls add the same entries again.
	/// </summary>
	public void GainBlockSprite()
	{
		string[] lines = Resources.Load<TextAsset>("Config/CelestialGroupData").text.Split(new char[]
		{
			'\n'
		});
		for (int i = 0; i < lines.Length; i++)
		{
			if (i != 0)
			{
				string[] cells = lines[i].Split(new char[]
				{
					','
				});
				if (int.Parse(cells[0]) != 0)
				{
					this.blockSpirteIndex.Add(int.Parse(cells[0]));
				}
				if (int.Parse(cells[1]) != 0)
				{
					this.bossSpirteIndex.Add(int.Parse(cells[1]));
				}
			}
		}
	}

	/// <summary>
	/// Raises the shared PlayingAnimation flag at once and runs the callback after
	/// PlayerAnimationTime through the logic scheduler; the flag is cleared only after a non-null
	/// callback has run.
	/// </summary>
	public void AnimationCallBack(CommonWorkFlow.Callback _callBack)
	{
		mGameData.PlayingAnimation = true;
		GameController._instance.mLogicScheduler.Schedule(delegate()
		{
			if (_callBack != null)
			{
				_callBack();
				mGameData.PlayingAnimation = false;
			}
		}, mGameData.PlayerAnimationTime, string.Empty);
	}

	public enum ResolvingPowerType
	{
		Common,
		IphoneX,
		GooglePixel,
		AndroidAllScreen,
		IpadMINI,
		Ipad
	}
}
