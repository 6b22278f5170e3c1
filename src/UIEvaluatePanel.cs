/*
 * Runs a star-rating panel. Tapping a star fills the masks up to that star and reveals the
 * next-time and continue buttons. With five stars, continue opens the review URL when the SDK
 * allows it, awards 20 and opens the award tip. With fewer stars, continue swaps the extra buttons
 * for a suggestion panel whose send button awards 10. Awake wires the action buttons and caches
 * the glow animators, Start wires the stars, and ShowTween resets stars and texts before each
 * showing. Analytics events fire on open, on each button path and on exit.
 */
using CommonWorkFlow.UIBase;
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluatePanel : BaseView
{

    public Text m_AssetText;
    public Text m_ContentText;
    public Image m_Text_StarsImage;
    public Button m_CloseBut;

    public Button m_NextTimeBut;
    public Text m_NextTimeBut_Text;

    public Button m_ContinueBut;
    public Text m_ContinueBut_Text;
    /// <summary>
    /// Order matters: element i means i+1 stars, and the code reads element 4 directly, so at least
    /// five entries are needed.
    /// </summary>
    public UIEvaluateStarsButton[] m_StarsArray;
    public RectTransform m_Finger;
    private UIEvaluateStarsButton m_LastStars;
    private Vector2 m_FingerStartPos;

    /// <summary>
    /// Polled every frame by Update while non-null; a star tap clears it.
    /// </summary>
    private TimedAction m_DelayClose;
    private Vector2 m_Text_StarsImagePos;
    private Vector2 m_Text_DiamondImagePos;
    /// <summary>
    /// Number of stars chosen: 0 after a reset, index+1 after a tap; every closing button copies it
    /// into currentEvaluateStarCount.
    /// </summary>
    private int m_StarsIndex;
    /// <summary>
    /// Gate for star taps: true after a reset, false once five stars are chosen, so the rating is
    /// locked until the next ShowTween.
    /// </summary>
    private bool m_ButControl;
    

    [Header("SuggestPanel")]
    public GameObject m_SuggestPanel;
    public Text m_S_AssetText;
    public Text m_InputFieldPlaceholder;
    public Button m_SendButton;
    public Text m_SendButton_Text;

    private UIMain _uIMain;
    public GameObject extraObj;
    public GameObject buttonBGParent;
    public HCTweenRectTranPosition _hctTween;
    
    //控制按钮的动画
    Animator CommonGlowList;
    Animator DoubleGlowList;
    Animator SendGlowList;

    public override void OnEnter()
    {
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelOpen"]);
        base.OnEnter();
    }

    public override void OnExit()
    {
        // Sent on every exit; the next event depends on whether the player left from the
        // suggestion panel or the rating view.
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelClipStar"]);
        if (m_SuggestPanel.activeSelf)
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelSuggestClose"]);
        }
        else
        {
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelCancel"]);
        }
        // Hidden so a glow started by a button does not show on the next opening.
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
        SendGlowList.gameObject.SetActive(false);
        GameSoundManager._Ins.PlaySound("MachineLimbClose", 1);
        SDKSupervisorDemo._ins.ADSPlaying = false;
        base.OnExit();
    }

    public void ShowTween()
    {
        _hctTween.PlayForward();
        // Resets the stars, text and finger each time the panel is shown.
        InitGame();
    }

    void Start()
    {
        _uIMain = GameMain.instance.uiMain;
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            // Passing i to a method gives each listener its own copy of the index; a lambda here
            // would capture the shared loop variable.
            AddStarsButtonOnClick(m_StarsArray[i], i);
        }
    }

    string GetEnableText()
    {
        // Returns Chinese or English text and "Null" for any other language; the three helpers
        // below follow the same rule.
        if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
        {
            return "您觉得我们的游戏如何?";
        }
        else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
        {
            return "what do you think of our game?";
        }
        else
        {
            return "Null";
        }
    }

    string GetSuggestText()
    {
        if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
        {
            return "建议";
        }
        else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
        {
            return "Suggest";
        }
        else
        {
            return "Null";
        }
    }

    string GetPlaceholderText()
    {
        if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
        {
            return "游戏真好玩!";
        }
        else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
        {
            return "What a great game!";
        }
        else
        {
            return "Null";
        }
    }

    string GetSendText()
    {
        if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
        {
            return "发送";
        }
        else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
        {
            return "SEND";
        }
        else
        {
            return "Null";
        }
    }

    private void Awake()
    {

        CommonGlowList = transform.Find("Background/ExtraObj/CommonGlowList/CollectButton_glow").GetComponent<Animator>();
        DoubleGlowList = transform.Find("Background/ExtraObj/DoubleGlowList/CollectButton_glow").GetComponent<Animator>();
        SendGlowList = transform.Find("Background/SuggestPanel/SendGlowList/CollectButton_glow").GetComponent<Animator>();


        // Start hidden; ShowButtoneGlow turns one on and restarts it.
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
        SendGlowList.gameObject.SetActive(false);
        //下次再说
        m_NextTimeBut.onClick.AddListener(() =>
        {
            // Records the rating, restores the default layout for the next opening, then closes.
            mGameData.currentEvaluateStarCount = m_StarsIndex;
            extraObj.SetActive(true);
            m_SuggestPanel.SetActive(false);
            GameController._instance.pm.CloseCurrentPanel();
            ShowButtoneGlow(0);
        });

        m_ContinueBut.onClick.AddListener(() =>
        {
            // Only the fifth star sets 5: tapping index 4 gives index+1 = 5.
            if (m_StarsIndex == 5)
            {
                SDKSupervisorDemo._ins.ADSPlaying = true;
                mGameData.currentEvaluateStarCount = m_StarsIndex;
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelClipAssess"]);
                // The URL opens only when the SDK reports a review can be shown, but the reward
                // below is given either way.
                if (SDKSupervisorDemo._ins.IsShowReview())
                {
                    Application.OpenURL(SDKSupervisorDemo._ins.GetReviewUrl());
                }
                // Set before InitCollectionCount, which is passed this value after the award tip
                // opens.
                mGameData.awardCount = 20;
                UserData.instance.InGetEvaluat = true;
                _uIMain.UpdateGameGold();
                GameController._instance.pm.CloseCurrentPanel();
                GameController._instance.OpenUIAwardTip();
                GameController._instance.awardTip.InitCollectionCount(mGameData.awardCount, 0);
                ShowButtoneGlow(2);
            }
            else
            {
                // Under five stars the panel stays open and shows the suggestion form instead of
                // the extra buttons.
                mGameData.currentEvaluateStarCount = m_StarsIndex;
                extraObj.SetActive(false);
                m_SuggestPanel.SetActive(true);
                SDKSupervisorDemo._ins.ADSPlaying = true;
            }
            // Runs after both branches, so the five-star path lights both the send glow and this
            // glow.
            ShowButtoneGlow(1);
        });

        m_CloseBut.onClick.AddListener(() =>
        {
            mGameData.currentEvaluateStarCount = m_StarsIndex;
            // Resets the layout after closing so the next opening starts with the extra buttons
            // shown.
            PanelManager.instance.CloseCurrentPanel();
            extraObj.SetActive(true);
            m_SuggestPanel.SetActive(false);
        });

        m_SendButton.onClick.AddListener(() =>
        {
            // The suggestion path gives 10, half of the five-star reward.
            mGameData.awardCount = 10;
            extraObj.SetActive(true);
            m_SuggestPanel.SetActive(false);
            UserData.instance.InGetEvaluat = true;
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["EvaluatePanelSuggestSend"]);
            GameController._instance.pm.CloseCurrentPanel();
            GameController._instance.OpenUIAwardTip();
            GameController._instance.awardTip.InitCollectionCount(mGameData.awardCount, 0);
        });

        m_LastStars = m_StarsArray[m_StarsArray.Length - 1];

        m_Text_StarsImagePos = new Vector2(-216, 15);
    }

    private void InitGame()
    {
        ReStartStarsButton();
        // All zeros places the star image at the origin and hides it.
        SetImageOffSet(0, 0, 0, 0);
        GameSoundManager._Ins.PlaySound("MachineLimb", 1);
    }

    private void Update()
    {
        if (m_DelayClose != null)
        {
            m_DelayClose.Update();
        }
    }

    private void ReStartStarsButton()
    {
        m_ButControl = true;
        // Texts are reloaded each showing so a language change takes effect.
        m_AssetText.text = GameMain.instance.GetGameLanguageText("EVALUATE");
        m_ContentText.text = GetEnableText();

        m_NextTimeBut_Text.text = GameMain.instance.GetGameLanguageText("NextTime");
        m_ContinueBut_Text.text = GameMain.instance.GetGameLanguageText("Google");
        m_SendButton_Text.text = GetSendText();
        m_SuggestPanel.gameObject.SetActive(false);
        m_StarsIndex = 0;
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
        }
        // Action buttons stay hidden until a star is tapped.
        m_NextTimeBut.gameObject.SetActive(false);
        m_ContinueBut.gameObject.SetActive(false);
        buttonBGParent.SetActive(false);
        // Points the finger just right of and below the fifth star, in world units.
        m_Finger.transform.position = new Vector2(m_StarsArray[4].transform.position.x + 3.9f, m_StarsArray[4].transform.position.y - 0.48f);
        m_InputFieldPlaceholder.text = GetPlaceholderText();
    }

    private void AddStarsButtonOnClick(UIEvaluateStarsButton item, int index)
    {
        item.m_StarsButton.onClick.AddListener(() =>
        {
            StarsButtonOnClick(index);
        });
    }

    private void StarsButtonOnClick(int index)
    {
        if (m_ButControl == false)
        {
            return;
        }
        // Example: tapping index 2 gives 3 stars, masks 0–2 on and 3–4 off.
        m_StarsIndex = index + 1;
        m_DelayClose = null;
        for (int i = 0; i < m_StarsArray.Length; i++)
        {
            if (i < index + 1)
            {
                // activeSelf checks skip SetActive calls that would change nothing.
                if (m_StarsArray[i].m_StarsMask.gameObject.activeSelf == false)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_StarsArray[i].m_StarsMask.gameObject.activeSelf == true)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
                }
            }
        }
        m_NextTimeBut.gameObject.SetActive(true);
        m_ContinueBut.gameObject.SetActive(true);
        buttonBGParent.SetActive(true);
        if (index == 4)
        {
            m_ContentText.text = GameMain.instance.GetGameLanguageText("EvaluationText");
            m_ContinueBut_Text.text = GameMain.instance.GetGameLanguageText("Google");
            // Moves the star image to (-216, 15); OpenImage(0) then shows it.
            SetImageOffSet(115, -66, -216, 15);
            OpenImage(0);
            // Locks the rating and moves the finger under the continue button.
            m_ButControl = false;
            m_Finger.transform.position = new Vector2(m_ContinueBut.transform.position.x, m_ContinueBut.transform.position.y - 0.5f);
        }
        else
        {
            // Below five stars the continue button is relabelled as a suggestion button.
            m_ContentText.text = GameMain.instance.GetGameLanguageText("EvaluationTextN");
            m_ContinueBut_Text.text = GetSuggestText();
            SetImageOffSet(-159, -66, 0, 0);
            OpenImage(1);
        }
    }

    private void SetImageOffSet(float xDiamond = 0, float yDiamond = 0, float xStar = 0, float yStar = 0)
    {
        // Only the star arguments move the image; the first two arguments have no effect, and the
        // image is hidden so OpenImage must follow to show it.
        m_Text_StarsImage.rectTransform.anchoredPosition = new Vector2(xStar, yStar);
        CloseImage();
    }

    private void OpenImage(int type = 0)
    {
        // Types 0 and 2 show the image, 1 hides it, and any other value leaves it unchanged.
        switch (type)
        {
            case 0:
                m_Text_StarsImage.gameObject.SetActive(true);
                break;
            case 1:
                m_Text_StarsImage.gameObject.SetActive(false);
                break;
            case 2:
                m_Text_StarsImage.gameObject.SetActive(true);
                break;
        }
    }
    
    private void CloseImage()
    {
        m_Text_StarsImage.gameObject.SetActive(false);
    }

    private void ShowButtoneGlow(int GlowID)
    {
        // 0 is the common glow, 1 the double glow, 2 the send glow under the suggestion panel.
        if (GlowID == 0)
        {
            CommonGlowList.gameObject.SetActive(false);
            // Toggling off then on, playing the state on layer -1 and evaluating with Update(0)
            // restarts the glow from its first frame even if it was already running.
            CommonGlowList.gameObject.SetActive(true);
            CommonGlowList.Play("CollectButton_glow", -1);
            CommonGlowList.Update(0f);
        }
        else if (GlowID == 1)
        {
            DoubleGlowList.gameObject.SetActive(false);
            DoubleGlowList.gameObject.SetActive(true);
            DoubleGlowList.Play("CollectButton_glow", -1);
            DoubleGlowList.Update(0f);
        }
        else if (GlowID == 2)
        {
            SendGlowList.gameObject.SetActive(false);
            SendGlowList.gameObject.SetActive(true);
            SendGlowList.Play("CollectButton_glow", -1);
            SendGlowList.Update(0f);
        }
    }
}
