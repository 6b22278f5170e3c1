/*
 * Runs the boss-clear reward panel, in which the player picks one of three gift toggles and then
 * claims its gold with Collect, or with Double after a rewarded video. InitGiftInfo must run each
 * time the panel opens: it subscribes to ad-availability changes, hides the claim buttons, plays
 * the intro tween and shuffles the 1–3 multipliers shown on the gift labels. Picking a gift fixes
 * `diamondCount`, moves the chosen toggle to the middle slot, enlarges it and fades in the claim
 * buttons. A claim turns `diamondCount` back into a multiplier, grants gold through GainAward and
 * GetGold, and closes the panel when the game's animation callback fires.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameBasic;
using Random = UnityEngine.Random;
/// <summary>
/// 新的Boss奖励面板
/// </summary>

public class UIBossAwardPanel : MonoBehaviour
{
    /// <summary>
    /// Started in Awake with a target of 0; Update only advances it while a target is set and not
    /// yet reached.
    /// </summary>
    private TimeCounter timer = new TimeCounter();
    public Toggle[] giftButton;
    public Image[] giftToggleImage;
    public Image[] giftInfoImage;
    public Text[] giftInfoText;
    public Button sureButton;
    public Button doubleButton;
    public Image doubleImage;
    private Text title;
    private Image noadsImage;

    private Text collectText;
    private Text doubleText;
    private Text sureText;
    private Image doubleImageBG;
    private Image sureImage;
    private Image sureImageBG;
    private Image sureImageBG1;
    public Text contentText;
    /// <summary>
    /// Filled once in Awake from each toggle's starting local position, so InitGiftInfo can put the
    /// toggles back after a previous pick swapped and scaled them.
    /// </summary>
    [HideInInspector] public Vector3[] giftPos;
    private WorldRoot _worldRoot;
    public Color greenColor;
    public Color translucentColor;
    public Color translucentGreenColor;
    public HCTweenRectTranPosition _hctTween;
    public float amplify = 1.25f;
    public float narrow = 0.8f;
    public float animationTime = 1.5f;
    float hideTime = 0.8f;
    private Animator CommonGlowList;
    private Animator DoubleGlowList;

    /// <summary>
    /// Plays the panel's entry tween and the opening sound, and runs `_finish` when the tween
    /// completes; InitGiftInfo uses that callback to fade the gift toggles in and make them
    /// clickable.
    /// </summary>
    public void ShowTween(CommonWorkFlow.Callback _finish = null)
    {

        _hctTween.PlayForward();
        GameSoundManager._Ins.PlaySound("MachineLimb");
        _hctTween.OnComplete = () =>
        {
            if (_finish != null)
                _finish();
        };
    }
    private float goldCount;
    private int goldIndex;
    private int diamondCount;
    /// <summary>
    /// Caches child components by hierarchy path, so renaming any of these objects breaks the
    /// lookups with a null reference here. Both glow animators start hidden until a claim button is
    /// pressed.
    /// </summary>
    private void Awake()
    {

        timer.target = 0;
        timer.Start();
        _worldRoot = GameMain.instance.worldRoot;
        title = transform.Find("GiftInfo/BG/TotalBG/TitleText").GetComponent<Text>();
        title.text = GameMain.instance.GetGameLanguageText("BOSS CLEAR!");
        sureImage = sureButton.GetComponent<Image>();
        sureText = sureButton.transform.Find("Text").GetComponent<Text>();
        sureText.text = GameMain.instance.GetGameLanguageText("COLLECT");
        sureImageBG = transform.Find("GiftInfo/BlackBG").GetComponent<Image>();
        sureImageBG1 = transform.Find("GiftInfo/BlackBG1").GetComponent<Image>();
        doubleImage = doubleButton.GetComponent<Image>();
        noadsImage = doubleButton.transform.Find("Image").GetComponent<Image>();
        doubleText = doubleButton.transform.Find("Text").GetComponent<Text>();
        doubleText.text = GameMain.instance.GetGameLanguageText("Double");
        doubleImageBG = transform.Find("GiftInfo/BlackBG").GetComponent<Image>();
        giftPos = new Vector3[3];
        CommonGlowList = transform.Find("GiftInfo/CommonGlowList/CollectButton_glow").GetComponent<Animator>();
        DoubleGlowList = transform.Find("GiftInfo/DoubleGlowList/CollectButton_glow").GetComponent<Animator>();
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
        // Each claim button first restarts its own glow animation and then claims, with 1 for a
        // plain collect and 2 for double.
        sureButton.onClick.AddListener(() =>
        {
            ShowButtoneGlow(0);
            OnSureButtonClick(1);
        });
        doubleButton.onClick.AddListener(() =>
        {
            ShowButtoneGlow(1);
            OnSureButtonClick(2);
        });

        // giftPos has three entries, so this loop expects exactly three gift toggles.
        for (int i = 0; i < giftButton.Length; i++)
        {
            AddListener(i);
            giftPos[i] = giftButton[i].transform.localPosition;
        }

    }

    private void Update()
    {
        if (timer.HasTarget() && !timer.ReachTarget())
        {
            timer.Update();
        }

    }

    /// <summary>
    /// Hooked to the SDK's OnButtonChange by InitGiftInfo, so the Double button follows video-ad
    /// availability while the panel is open.
    /// </summary>
    private void UpdateButton()
    {
        doubleButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
    }
    /// <summary>
    /// Copies the index into a parameter so each lambda captures its own value rather than the
    /// shared loop variable.
    /// </summary>
    void AddListener(int index)
    {
        giftButton[index].onValueChanged.AddListener((bool isOn) =>
        {
            OnGiftButtonClick(index, isOn);
        });
    }
    /// <summary>
    /// Runs on every value change of a toggle. The multiplier arr[index] is the same one
    /// ButtonExecutionEvent printed on that gift's label.
    /// </summary>
    private void OnGiftButtonClick(int index, bool isOn)
    {
        ChangedButtonActive(true, index);
        // diamondCount is the level base times the multiplier. At level 25 the base is ceil(2.5) *
        // 3 = 9, so a gift showing multiplier 2 gives 18.
        diamondCount = Mathf.CeilToInt(UserData.instance.level / 10f) * 3 * arr[index];
        contentText.text = GameMain.instance.GetGameLanguageText("BOSS CLEAR DESCRIPTION2");

        // Every toggle is faded out and made non-interactive, so only one pick is possible until
        // InitGiftInfo resets them.
        for (int j = 0; j < giftButton.Length; j++)
        {
            TweenToAlpha(giftToggleImage[j], null, Color.clear, Color.clear, hideTime);
            giftButton[j].interactable = false;
        }

        if (isOn)
        {
            // The chosen gift is moved into the middle slot (index 1). Both tweens read their
            // target positions when the call is made, before either moves, so the two toggles swap
            // places.
            if (index != 1)
            {
                TweenToPosition(giftButton[index], giftButton[1], animationTime);
                TweenToPosition(giftButton[1], giftButton[index], animationTime);
            }
            TweenToScale(giftButton[index], amplify, animationTime);

            onGifiScaleChange(index);
        }



    }
    /// <summary>
    /// With isOn false every claim-related graphic is cleared at once. With isOn true they fade in
    /// over animationTime; the picked gift's info row goes to full white and green, and the other
    /// rows to the translucent colours.
    /// </summary>
    private void ChangedButtonActive(bool isOn, int index = -1)
    {
        sureButton.gameObject.SetActive(isOn);
        doubleButton.gameObject.SetActive(isOn);
        doubleButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
        if (isOn)
        {
            TweenToAlpha(sureImage, sureText, Color.white, Color.white, animationTime);
            TweenToAlpha(sureImageBG, null, Color.white, Color.white, animationTime);
            TweenToAlpha(sureImageBG1, null, Color.white, Color.white, animationTime);
            TweenToAlpha(doubleImage, doubleText, Color.white, Color.white, animationTime);
            TweenToAlpha(doubleImageBG, null, Color.white, Color.white, animationTime);
            TweenToAlpha(noadsImage, null, Color.white, Color.white, animationTime);
            for (int i = 0; i < giftInfoImage.Length; i++)
            {
                if (i != index)
                    TweenToAlpha(giftInfoImage[i], giftInfoText[i], translucentColor, translucentGreenColor, animationTime);
                else
                    TweenToAlpha(giftInfoImage[i], giftInfoText[i], Color.white, greenColor, animationTime);
            }
            return;
        }
        sureImage.color = Color.clear;
        sureText.color = Color.clear;
        sureImageBG.color = Color.clear;
        sureImageBG1.color = Color.clear;
        doubleImage.color = Color.clear;
        doubleImageBG.color = Color.clear;
        doubleText.color = Color.clear;
        noadsImage.color = Color.clear;
        for (int j = 0; j < giftInfoImage.Length; j++)
        {
            giftInfoImage[j].color = Color.clear;
            giftInfoText[j].color = Color.clear;
        }

    }
    /// <summary>
    /// Index 1 is Collect and index 2 is Double. Either way the boss clearance level is raised to
    /// the current level if it is lower.
    /// </summary>
    private void OnSureButtonClick(int index)
    {
        if (index == 1)
        {
            // Below level 18 the plain collect skips the interstitial ad and the analytics.
            // Dividing by the same base gets back the gift multiplier, so RandomMultiple is 1,
            // 2 or 3 when GetGold runs. The base is never zero, because level / 10f is ceiled
            // and then multiplied by 3.
            mGameData.RandomMultiple = diamondCount / (Mathf.CeilToInt(UserData.instance.level / 10f) * 3);
            if (UserData.instance.level >= 18)
            {
                SDKSupervisorDemo._ins.ShowADS(ADType.AwardAppear, ADS2_FlyAniName.TwoGlod, () => { }, () => { }, () => { });
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bossreward_collect_click_ads"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bossreward_collect_click_behave"]);
            }
            GainAward(index);
            if (UserData.instance.BossClearanceLevel < UserData.instance.level)
                UserData.instance.BossClearanceLevel = UserData.instance.level;
        }
        else if (index == 2)
        {
            //添加2倍操作
            SDKSupervisorDemo._ins.ShowADS(ADType.AwardDouble, ADS2_FlyAniName.TwoGlod, () => { GainAward(index); }, () => { }, () => { });
            if (UserData.instance.BossClearanceLevel < UserData.instance.level)
                UserData.instance.BossClearanceLevel = UserData.instance.level;
            // Same reverse calculation as the collect branch: 18 / 9 = 2 in the level-25 example.
            mGameData.RandomMultiple = diamondCount / (Mathf.CeilToInt(UserData.instance.level / 10f) * 3);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bossreward_double_click_ads"]);
            SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["bossreward_double_click_behave"]);
        }
    }
    /// <summary>
    /// Does nothing while mGameData.PlayingAnimation is set. Otherwise it resets the world's level
    /// check, grants gold for RandomMultiple * index (level-25 example: 2 for Collect, 4 for
    /// Double) and stops listening for ad changes.
    /// </summary>
    void GainAward(int index)
    {
        if (mGameData.PlayingAnimation) return;
        GameSoundManager._Ins.PlaySound("MachineLimbClose");
        if (_worldRoot == null)
            _worldRoot = GameMain.instance.worldRoot;
        _worldRoot.judgeLevel = -1;
        _worldRoot.CheckLevel();

        GetGold(mGameData.RandomMultiple * index);

        SDKSupervisorDemo._ins.OnButtonChange -= UpdateButton;

        GameMain.instance.AnimationCallBack(new CommonWorkFlow.Callback(() =>
        {
            ClosePanle();
        }));

    }
    /// <summary>
    /// Also hides both glow animators, so the next opening starts with no glow showing.
    /// </summary>
    void ClosePanle()
    {
        gameObject.SetActive(false);
        CommonGlowList.gameObject.SetActive(false);
        DoubleGlowList.gameObject.SetActive(false);
    }
    /// <summary>
    /// Gift i is labelled with the boss's start HP * 0.5 * arr[i], formatted through GetCompanyStr.
    /// </summary>
    private void ButtonExecutionEvent()
    {
        ShuffleMultiples();
        for (int i = 0; i < giftInfoText.Length; i++)
        {
            float count = GameMain.instance.worldRoot.bossItem._StartHP * 0.5f * arr[i];
            int index = GameMain.instance.worldRoot.bossItem._StartHPIndex;
            // The value and its index are adjusted together: AsForFloat returns the value and
            // MathfExpand.MathfForIndex is then read for the matching index, so the two reads must
            // stay in this order.
            count = MathfExpand.AsForFloat(count, index);
            index = MathfExpand.MathfForIndex;
            giftInfoText[i].text = GameMain.instance.GetCompanyStr(count, index);
        }
    }
    public void GetGold(int t)
    {
        // This is the same formula ButtonExecutionEvent uses for the gift labels. GainAward passes
        // the picked gift's multiplier times its index, so Collect (1) grants the value that was
        // shown and Double (2) twice that.
        float count = GameMain.instance.worldRoot.bossItem._StartHP * 0.5f * t;
        int index = GameMain.instance.worldRoot.bossItem._StartHPIndex;
        count = MathfExpand.AsForFloat(count, index);
        index = MathfExpand.MathfForIndex;
        GameMain.instance.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, count, index, 1.5f);
        // MathfExpand.ADD returns the new gold value and leaves the matching index in ADDIndex,
        // which is read straight away.
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, count, index);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        SDKSupervisorDemo._ins.OnButtonChange -= UpdateButton;

        GameMain.instance.AnimationCallBack(new CommonWorkFlow.Callback(() =>
        {
            ClosePanle();
        }));
        GameMain.instance.uiMain.UpDataBallItem();
    }

    /// <summary>
    /// Gift multipliers indexed by toggle position; set by ShuffleMultiples and read by both the
    /// labels and OnGiftButtonClick.
    /// </summary>
    int[] arr;
    /// <summary>
    /// Each slot is swapped with a random slot anywhere in the array; swaps only move values
    /// around, so arr is always some ordering of 1, 2 and 3.
    /// </summary>
    private void ShuffleMultiples()
    {
        arr = new[] { 1, 2, 3 };
        for (int i = 0; i < arr.Length; i++)
        {
            var temp = arr[i];
            int randomIndex = Random.Range(0, arr.Length);
            arr[i] = arr[randomIndex];
            arr[randomIndex] = temp;
        }
    }
    /// <summary>
    /// Subscribes UpdateButton before anything else; GainAward and GetGold remove it when a reward
    /// is granted.
    /// </summary>
    public void InitGiftInfo()
    {
        SDKSupervisorDemo._ins.OnButtonChange += UpdateButton;
        for (int i = 0; i < giftButton.Length; i++)
        {
            giftToggleImage[i].color = Color.clear;
        }

        ShowTween(() =>
        {
            for (int j = 0; j < giftButton.Length; j++)
            {
                TweenToAlpha(giftToggleImage[j], null, Color.white, Color.clear, animationTime);
                giftButton[j].interactable = true;
                giftButton[j].transform.localScale = Vector3.one;
                giftButton[j].transform.localPosition = giftPos[j];
            }
        });

        ChangedButtonActive(false);
        contentText.text = GameMain.instance.GetGameLanguageText("BOSS CLEAR DESCRIPTION1");
        ButtonExecutionEvent();

    }

    /// <summary>
    /// Shrinks the two gifts that were not picked to `narrow` while OnGiftButtonClick enlarges the
    /// picked one to `amplify`.
    /// </summary>
    private void onGifiScaleChange(int index)
    {
        if (index == 0)
        {
            TweenToScale(giftButton[1], narrow, animationTime);
            TweenToScale(giftButton[2], narrow, animationTime);
        }
        else if (index == 1)
        {
            TweenToScale(giftButton[0], narrow, animationTime);
            TweenToScale(giftButton[2], narrow, animationTime);
        }
        else if (index == 2)
        {
            TweenToScale(giftButton[1], narrow, animationTime);
            TweenToScale(giftButton[0], narrow, animationTime);
        }
    }
    void TweenToScale<T>(T _obj, float scale, float _animationTime) where T : Component

    {
        DOTween.To(() => _obj.transform.localScale, x => _obj.transform.localScale = x, Vector3.one * scale, _animationTime);
    }

    void TweenToPosition<T>(T _myObj, T _target, float _animationTime) where T : Component

    {
        DOTween.To(() => _myObj.transform.localPosition, x => _myObj.transform.localPosition = x, _target.transform.localPosition, _animationTime);
    }

    /// <summary>
    /// Either graphic may be null and is then skipped. `_finish` runs once per tween that
    /// completes, so twice when both an image and a text are passed.
    /// </summary>
    void TweenToAlpha(Image _myImage, Text _myText, Color _colorImage, Color _colorText, float _animationTime, CommonWorkFlow.Callback _finish = null)
    {

        if (_myImage != null)
            DOTween.To(() => _myImage.color, x => _myImage.color = x, _colorImage, _animationTime).OnComplete(() =>
            {
                _finish?.Invoke();
            });
        if (_myText != null)
            DOTween.To(() => _myText.color, x => _myText.color = x, _colorText, _animationTime).OnComplete(() =>
            {
                _finish?.Invoke();
            });
    }
    /// <summary>
    /// Tweens a local copy of the value captured by the closure and writes it into the text on
    /// every update.
    /// </summary>
    void TweenToNumerical(Text _myText, float _myValue, float _targetVaule, float _animationTime, CommonWorkFlow.Callback _finish = null)
    {
        DOTween.To(() => _myValue, x => _myValue = x, _targetVaule, _animationTime).OnUpdate(() =>
        {
            _myText.text = _myValue.ToString();
        }).OnComplete(() =>
        {
            _finish?.Invoke();
        });
    }

    /// <summary>
    /// Deactivating and then reactivating the object restarts its animator before the trigger is
    /// set, so pressing the button again replays the glow from the start.
    /// </summary>
    void ShowButtoneGlow(int GlowID)
    {
        if (GlowID == 0)
        {
            CommonGlowList.gameObject.SetActive(false);
            CommonGlowList.gameObject.SetActive(true);
            CommonGlowList.SetTrigger("ButtonAnimator");
        }
        else if (GlowID == 1)
        {
            DoubleGlowList.gameObject.SetActive(false);
            DoubleGlowList.gameObject.SetActive(true);
            DoubleGlowList.SetTrigger("ButtonAnimator");
        }
    }
}
