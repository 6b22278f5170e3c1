/*
 * Reward popup that shows a diamond or gold amount and credits it when the player collects or
 * closes. InitCollectionCount shows a fixed diamond count. InitGoldCount starts a 1.5 second timer
 * that Update uses to count the gold text up from zero while a typewriter sound loops. UpdateInfo
 * is bound to both buttons: it plays the glow, passes the amount to the main UI or adds gold to
 * UserData, then closes the panel through the animation callback.
 */
using CommonWorkFlow.UIBase;
using UnityEngine;
using UnityEngine.UI;

public class UIAwardTip : BaseView
{
    Text welcomeText;
    Text collectText;
    public Text gainCountText;
    RectTransform gainCountRect;
    public Button closeButton;
    public Button collectionButton;
    public int m_AddGameDiamond;
    /// <summary>
    /// 0 selects diamonds in UpdateInfo and any other value selects gold. It also indexes
    /// diamondOrGold, so it must be a valid index there.
    /// </summary>
    public int m_type;
    public Sprite[] diamondOrGold;
    public Image contentImage;

    /// <summary>
    /// goldCount and goldIndex always travel together, into MathfExpand.ADD and GetCompanyStr.
    /// </summary>
    public float goldCount;
    public int goldIndex;
    private GameBasic.TimeCounter timer = new GameBasic.TimeCounter();
    private float animationTime = 0.1f;

	public HCTweenRectTranPosition _hctTween;
	Animator CommonGlowList;

    public override void OnEnter()//Type类型表示：0，钻石，1金币
    {
        GameSoundManager._Ins.PlaySound("MachineLimb");

        base.OnEnter();
	}
	public override void OnExit()
	{
        GameSoundManager._Ins.PlaySound("MachineLimbClose");

        // Hiding the glow on exit stops it from appearing when the popup next opens.
        CommonGlowList.gameObject.SetActive (false);
		base.OnExit();
	}
	public void ShowTween()
	{
		_hctTween.PlayForward();
    }

    void Awake()
    {

        gainCountRect = gainCountText.GetComponent<RectTransform>();

        timer.target = 0;
        timer.Start();


        // Registers this instance on GameController so other code can reach it.
        GameController._instance.awardTip = this;
        welcomeText = transform.Find("Tween/DiamondsPanel/WelcomeText").GetComponent<Text>();
        collectText = transform.Find("Tween/DiamondsPanel/CollectButton/Text").GetComponent<Text>();
        welcomeText.text = GameMain.instance.GetGameLanguageText("YouGet");
        collectText.text = GameMain.instance.GetGameLanguageText("COLLECT");

		CommonGlowList = transform.Find("Tween/DiamondsPanel/CollectButton/CommonGlowList/CollectButton_glow").GetComponent<Animator>();
		CommonGlowList.gameObject.SetActive (false);

        closeButton.onClick.AddListener(UpdateInfo);
        collectionButton.onClick.AddListener(UpdateInfo);
    }
    void UpdateInfo()
    {
        // Clicks during a playing animation are ignored, so the reward is not credited while one
        // is running.
        if (mGameData.PlayingAnimation)
        {
            return;
        }
        // Clearing tip stops Update from rewriting the count text if the timer is still running.
        tip = false;
        ShowGlow();
        if (m_type == 0)
        {
            // Diamonds get 0.1 * 30 = 3 seconds of animation, and gold gets 0.1 * 15 = 1.5
            // seconds.
            GameMain.instance.uiMain.LerpUpGameGold(m_AddGameDiamond, animationTime * 30);
        }
        else
        {
            GameMain.instance.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, goldCount, goldIndex, animationTime * 15);
            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, goldCount, goldIndex);
            // ADDIndex is read right after ADD to get the index of the sum just computed.
            UserData.instance.goldIndex = MathfExpand.ADDIndex;
            GameMain.instance.uiMain.UpDataBallItem();
        }
        // The panel closes through GameMain's animation callback instead of immediately.
        GameMain.instance.AnimationCallBack(() => { ClosePanel(); });
    }
    void ClosePanel()
    {
        GameController._instance.pm.CloseCurrentPanel();
    }
    public void InitCollectionCount(int count, int type)
    {
        m_type = type;
        contentImage.sprite = diamondOrGold[type];
        contentImage.SetNativeSize();
        contentImage.transform.localScale = Vector3.one;

        ShowTween();

        m_AddGameDiamond = count;
        gainCountText.text = count.ToString();
        // Width is 60 per character plus 6. For example, a count of 250 has 3 characters and gives
        // a width of 186.
        gainCountRect.sizeDelta = new Vector2(gainCountText.text.Length * 60 + 6, gainCountRect.sizeDelta.y);

    }
    bool IsPlaySoundLoop = false;

    bool tip = false;
    public void InitGoldCount(float count, int type, int _goldIndex)
    {
        m_type = type;
        contentImage.sprite = diamondOrGold[type];
        contentImage.SetNativeSize();
        // The gold icon is shown at half its native size, while diamonds stay at full size.
        contentImage.transform.localScale = Vector3.one * 0.5f;
        ShowTween();
        goldCount = count;
        goldIndex = _goldIndex;
        tip = true;

        GameSoundManager._Ins.PlaySoundLoop("typewriter1",true);
        IsPlaySoundLoop = true;


        // Retargeting the timer to 1.5 and restarting it drives the count-up in Update.
        timer.SetTarget(1.5f);
        timer.Start();
    }

    void Update()
    {

        if (timer.HasTarget() && !timer.ReachTarget())
        {
            timer.Update();
            if (tip)
            {
                // Mathf.Lerp clamps the fraction, so with a goldCount of 1000 and Completion at
                // 0.5 the value passed is 500.
                gainCountText.text = GameMain.instance.GetCompanyStr(
                    Mathf.Lerp(0, goldCount, timer.Completion)
                    , goldIndex);
                gainCountRect.sizeDelta = new Vector2(gainCountText.text.Length * 60, gainCountRect.sizeDelta.y);
            }
        }

        if (timer.HasTarget() && timer.ReachTarget())
        {
            // The flag makes the stop-loop call happen once, instead of on every frame after the
            // timer is reached.
            if (IsPlaySoundLoop)
            {
                IsPlaySoundLoop = false;
                GameSoundManager._Ins.PlaySoundLoop("typewriter1",false);

            }
        
        }

    }
	void ShowGlow()
	{
		// Turning the object off and on restarts it. Animator.Update(0) then applies the glow's
		// first frame at once instead of on the next frame.
		CommonGlowList.gameObject.SetActive (false);
		CommonGlowList.gameObject.SetActive (true);
		CommonGlowList.Play("CollectButton_glow", -1);
		CommonGlowList.Update(0.0f);
	}
}
