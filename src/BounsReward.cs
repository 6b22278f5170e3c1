/*
 * Drives a timed bonus pickup in the UI. InitGame hides both rewards, wires their button clicks
 * and builds a repeating TimedAction that shows the diamond reward. Update advances that action
 * only while IsBuild is set, uiMain.IsShowBouns is on, the player level is above 10 and a video ad
 * is available. Showing the diamond starts m_DieTime for BounsTime seconds, and Update fills the
 * slider from 0 to 1 as it runs, then hides the diamond. A click on either reward stores BounsID
 * (1 for diamond, 0 for star), opens the random reward panel and clears IsShowBouns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameBasic;
using CommonWorkFlow;
using DG.Tweening;

public class BounsReward : MonoBehaviour {

    public float Star_Min = 1f;

    public float Star_Max = 3f;

    public float DiamondMin = 1.5f;

    public float DiamondMax = 3f;

    public Transform DiamandReward;

    public Transform StarReward;

    public Button DiamandButton;

    public Button StarButton;

    public Slider m_BonusSlider;

    /// <summary>
    /// Seconds the diamond stays up once shown; ShowDiamand hands this to m_DieTime as its target.
    /// </summary>
    public float BounsTime = 10f;

    private TimeCounter m_DieTime = new TimeCounter();

    private TimedAction m_ShowStarAction;

    private TimedAction m_ShowDianmondAction;

    private bool IsBuild = false;

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        // All four conditions must hold each frame, so clearing IsShowBouns after a claim pauses
        // the spawn timer without discarding it.
        if(IsBuild && GameMain.instance.uiMain.IsShowBouns && UserData.instance.level > 10 && SDKSupervisorDemo._ins.HasVideoADS)
        {
            if(m_ShowStarAction != null)
            {
                m_ShowStarAction.Update();
            }
            if(m_ShowDianmondAction != null)
            {
                m_ShowDianmondAction.Update();
            }
        }
        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget())
        {
            m_DieTime.Update();
            m_BonusSlider.value = Mathf.Lerp(0.0f, 1.0f, m_DieTime.Completion);
        }
        // Once the target is reached this branch runs again every frame, keeping the slider at 0
        // and the diamond hidden until ShowDiamand sets a new target.
        if (m_DieTime.HasTarget() && m_DieTime.ReachTarget())
        {
            m_BonusSlider.value = 0.0f;
            HideDiamondReward();
        }
    }

    public void InitGame()
    {
        DiamandReward.gameObject.SetActive(false);
        StarReward.gameObject.SetActive(false);
        DiamandButton.onClick.AddListener(() => GetDiamondReward());
        StarButton.onClick.AddListener(() => GetStarReward());
        // The first appearance waits a random DiamondMin..DiamondMax seconds. After each
        // appearance the callback re-arms the same action with a delay drawn from
        // Star_Min..Star_Max.
        m_ShowDianmondAction = new TimedAction(() =>
        {
            ShowDiamand();
            m_ShowDianmondAction.startDelay = UnityEngine.Random.Range(Star_Min, Star_Max);
            m_ShowDianmondAction.Start();
        }, UnityEngine.Random.Range(DiamondMin, DiamondMax), 1, null, null);
        // Set last so that Update never touches m_ShowDianmondAction before it has been built.
        IsBuild = true;
    }

    public void ShowDiamand()
    {
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_appear"]);
        DiamandReward.gameObject.SetActive(true);
        DiamandReward.DOScale(Vector3.one, 0.5f);
        m_DieTime.SetTarget(BounsTime);
        m_DieTime.Start();
    }

    public void ShowStar()
    {
        // x comes from Screen.height and y from Screen.width, with integer division: at height
        // 1920 and width 1080 the start is (910, 590) and the end is (-1010, -590).
        Vector3 StartPos = new Vector3(Screen.height / 2 - 50, Screen.width / 2 + 50, 0);
        Vector3 EndPos = new Vector3(-Screen.height / 2 - 50, -Screen.width / 2 - 50, 0);
        StarReward.localPosition = StartPos;
        StarReward.GetComponent<BezierBase>().InitEmit(StartPos, EndPos, null);
        StarReward.gameObject.SetActive(true);
    }

    private void HideDiamondReward()
    {
        DiamandReward.gameObject.SetActive(false);
    }

    private void GetDiamondReward()
    {
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["event_gold_click"]);
        // Same start point as ShowStar, so StarReward is put back where its path begins.
        float Width = Screen.height / 2 - 50;
        float Height = Screen.width / 2 + 50;
        Vector3 StartPos = new Vector3(Width, Height, 0);

        StarReward.localPosition = StartPos;
        DiamandReward.gameObject.SetActive(false);
        GameMain.instance.uiMain.BounsID = 1;
        GameMain.instance.uiMain.m_RewardPanel = GameController._instance.OpenUIRamdomRewardPanel();
        GameMain.instance.uiMain.IsShowBouns = false;
    }

    private void GetStarReward()
    {
        StarReward.gameObject.SetActive(false);
        GameMain.instance.uiMain.BounsID = 0;
        GameMain.instance.uiMain.m_RewardPanel = GameController._instance.OpenUIRamdomRewardPanel();
        GameMain.instance.uiMain.IsShowBouns = false;
    }
}
