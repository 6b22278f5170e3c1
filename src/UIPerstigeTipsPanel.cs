/*
 * Shows a warning before a prestige reset and, if the player continues, adds one big ball at index
 * m_Index and starts a new game. Start caches the two glow animators and wires the buttons.
 * Continue raises bigBallCount, runs Perstige and closes the panel, while cancel and close play a
 * glow and close it. Perstige releases the current ball item, spawns the big ball with stats from
 * the BigBallBodyData table, copies them into UserData, resets the game and saves. OnEnter
 * refreshes the localized text and OnExit hides the glows.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow.UIBase;

public class UIPerstigeTipsPanel : BaseView
{
    [Header("Component")]
    public Text m_TitleText;
    public Text m_CenterText;
    public Button m_ContinueButton;
    public Text m_ContinueButText;
    public Button m_CancelButton;
    public Button m_CloseButton;
    public Text m_CancelButText;

    [Header("External")]
    public int m_Index;

    [Header("Using Class")]
    UserData userdata;
    UIMain uimain;
    public HCTweenRectTranPosition _hctTween;
    Animator ContinueGlowList;
    Animator CancelGlowList;

    void Start()
    {
        userdata = UserData.instance;
        uimain = GameMain.instance.uiMain;
        ContinueGlowList = transform.Find("Tween/BackGround/ContinueGlowList/CollectButton_glow").GetComponent<Animator>();
        CancelGlowList = transform.Find("Tween/BackGround/CancelGlowList/CollectButton_glow").GetComponent<Animator>();
        ContinueGlowList.gameObject.SetActive(false);
        CancelGlowList.gameObject.SetActive(false);

        UpdateTextLanguage();

        // bigBallCount is raised before Perstige runs, so the reset and the save that Perstige
        // ends with already include the new count.
        m_ContinueButton.onClick.AddListener(delegate ()
        {
            userdata.bigBallCount += 1;
            Perstige();
            CommonWorkFlow.UIBase.PanelManager.instance.CloseCurrentPanel();
        });
        m_CancelButton.onClick.AddListener(delegate ()
        {
            ShowButtoneGlow(1);
            GameController._instance.pm.CloseCurrentPanel();
        });
        m_CloseButton.onClick.AddListener(delegate ()
        {
            ShowButtoneGlow(1);
            GameController._instance.pm.CloseCurrentPanel();
        });
    }

    public override void OnEnter()
    {
        base.OnEnter();
        UpdateTextLanguage();
    }
    /// <summary>
    /// Hiding both glows here means a glow started by a button press doesn't stay visible the next
    /// time the panel opens.
    /// </summary>
    public override void OnExit()
    {
        ContinueGlowList.gameObject.SetActive(false);
        CancelGlowList.gameObject.SetActive(false);
        base.OnExit();
    }

    public void UpdateTextLanguage()
    {
        m_TitleText.text = GameMain.instance.GetGameLanguageText("WARNING!");
        m_CenterText.alignment = TextAnchor.MiddleCenter;
        m_CenterText.text = GameMain.instance.GetGameLanguageText("PerstigeTipsText");
        m_ContinueButText.text = GameMain.instance.GetGameLanguageText("Buy");
        m_CancelButText.text = GameMain.instance.GetGameLanguageText("CANCEL");
    }

    void Perstige()
    {
        // Clears the current ball item's flags and resets its button with state 0 so no selection
        // survives the reset.
        if (userdata.currentBallItem != null)
        {
            userdata.currentBallItem.isVedioState = false;
            userdata.currentBallItem.isChangeState = false;
            userdata.currentBallItem.UnPress = false;
            userdata.currentBallItem.ChangeButtonState(0, userdata.currentBallItem._ItemID, userdata.currentBallItem._TypeID, true);
        }
        GameMain.instance.worldRoot.judgeLevel = -1;
        if (GameMain.instance._newPlayerGuide != null)
        {
            if (GameMain.instance._newPlayerGuide.fingerTransform != null)
            {
                GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
            }
        }

        // The new big ball is created at the origin and parented under the world's big ball list,
        // then given its sprite and stats.
        BigBallBody ballbody = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
        ballbody.transform.parent = GameMain.instance.worldRoot._BigBallList.transform;
        ballbody._Sprite.sprite = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "BigBall_" + m_Index);
        // bigMaxIndex only ever grows and holds one past the highest index used. Example: with
        // m_Index 2 and bigMaxIndex 1 it becomes 3, while a later m_Index 0 leaves it at 3.
        if (userdata.bigMaxIndex < m_Index + 1)
        {
            userdata.bigMaxIndex = m_Index + 1;
        }
        ballbody._BallID = m_Index;
        ballbody._Damage = GameResInfo.instance.BigBallBodyData[m_Index].damage;
        ballbody._DamageIndex = GameResInfo.instance.BigBallBodyData[m_Index].damageindex;
        ballbody._Cost = GameResInfo.instance.BigBallBodyData[m_Index].cost;
        ballbody._CostIndex = GameResInfo.instance.BigBallBodyData[m_Index].costindex;
        ballbody.UpdateBigBallInfo();
        // The same stats are stored on the spawned body and mirrored into UserData's arrays under
        // m_Index, so both stay in step.
        GameMain.instance.worldRoot._CurrentBigBallList[m_Index] = ballbody;
        userdata.currentBigBallDamage[m_Index] = ballbody._Damage;
        userdata.currentBigBallDamageIndex[m_Index] = ballbody._DamageIndex;
        userdata.currentBigBallCost[m_Index] = ballbody._Cost;
        userdata.currentBigBallCostIndex[m_Index] = ballbody._CostIndex;

        userdata.unlockBigBall[m_Index] = false;

        // The order matters: user data and the world are reset first, then the top panel and ball
        // item are rebuilt, Recovery runs, and saving comes last so it stores the finished state.
        userdata.CreateNewGame();
        GameMain.instance.worldRoot.CreateNewGame();
        uimain.UpdateTopPanelInfo();
        uimain.CreartNewBallItem();
        GameMain.instance.worldRoot.Recovery();
        UserData.instance.SaveAsync();
    }

    public void ShowTween()
    {
        _hctTween.PlayForward();
    }

    /// <summary>
    /// Turning the object off and on again restarts the animator, and Update(0) applies the first
    /// frame at once. IDs other than 0 and 1 do nothing.
    /// </summary>
    void ShowButtoneGlow(int GlowID)
    {
        if(GlowID == 0)
        {
            ContinueGlowList.gameObject.SetActive(false);
            ContinueGlowList.gameObject.SetActive(true);
            ContinueGlowList.Play("CollectButton_glow");
            ContinueGlowList.Update(0);
        }
        else if (GlowID == 1)
        {
            CancelGlowList.gameObject.SetActive(false);
            CancelGlowList.gameObject.SetActive(true);
            CancelGlowList.Play("CollectButton_glow");
            CancelGlowList.Update(0);
        }
    }
}
