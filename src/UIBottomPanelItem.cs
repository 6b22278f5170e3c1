/*
 * Drives one item row of the bottom panel, a buy button whose behavior is chosen by _TypeID and
 * _ItemID. Pointer events only arm m_Timer through SetTimerTarget. Update advances that timer,
 * scales the button back to one after a release, and spends gold when a timer armed by a press
 * runs out. The other public methods refresh the row from UserData and SwitchData:
 * SetGainInteractable prices and enables the gain items, ChangeButtonState swaps between the
 * normal buy look and a video look, and ShowGlow plays one level-up glow. Awake must run first,
 * since it caches the button image, the glow animations and the photo switcher.
 */
using System.Collections.Generic;
using GameBasic;
using UnityEngine;

using UnityEngine.UI;


public class UIBottomPanelItem : MonoBehaviour
{
    /// <summary>
    /// Together with _ItemID this picks the behavior: Update buys only for types 1 and 2, and type
    /// 4 with item 2 animates _DropDown instead of the button.
    /// </summary>
    public int _TypeID;
    /// <summary>
    /// Index into the per-item cost and unlock arrays of UserData; for gain rows, ids 0 to 3 pick
    /// the label, price and buff.
    /// </summary>
    public int _ItemID;

    public RectTransform _Rect;
    public Image _BackBackGround;
    public Text _ItemNameText;
    public Text _ItemLevelText;
    public Image _ItemImage;
    public Text _ItemDamageText;
    public Button _ItemButton;
    public Image _ItemButImage;
    public Image diamondImage;
    public Sprite[] diamondSprite;
    private int GlowListID;

    public GameObject _ItemLevelUpImage;

    public Text _ItemButText;

    /// <summary>
    /// Shared by all pointer handlers; each SetTimerTarget call replaces the previous target and
    /// flag, so the last event decides what Update does when the timer runs out.
    /// </summary>
    private TimeCounter m_Timer = new TimeCounter();

    /// <summary>
    /// Read once when the component is created, so this row keeps the UserData instance present at
    /// that moment.
    /// </summary>
    private UserData userdata = UserData.instance;

    public Color _StartColor;

    public Dropdown _DropDown;
    
    [Header("Free Masl")]
    public GameObject _FreeMask;
    public Image _FreeImage;
    public Text _FreeText;
    
    /// <summary>
    /// False after a press and true after a release or exit; Update reads it to choose between
    /// buying and the scale-back animation.
    /// </summary>
    private bool m_IsDownEffect = false;
    private bool m_Playing = false;

    /// <summary>
    /// Filled in Awake with one Animation per glow child found; ShowGlow walks it in order.
    /// </summary>
    private List<Animation> _ItemGlowList = new List<Animation>();
    
    private SwitchButtonToNewPhoto SBT_NewPhoto;

    public Image ButtonImage;

    /// <summary>
    /// Last mode given to ChangeButtonState: 0 for the normal buy look, 1 for the video look.
    /// </summary>
    private int _index = -1;

    /// <summary>
    /// Reused for both button looks; it is filled and then assigned to the button's spriteState on
    /// each mode change.
    /// </summary>
    private SpriteState state = new SpriteState();

    /// <summary>
    /// Local y that the button's children are moved to when a purchase is refused.
    /// </summary>
    private float itemButtonTransformY;

    /// <summary>
    /// Set 0.1 seconds after a release: true when that release came in video mode (isChangeState),
    /// otherwise false.
    /// </summary>
    public bool UnPress;

    public GameObject buttonController;

    public Sprite[] buttonControllerSprite;

    public GameObject vedioController;

    public Sprite[] vedioControllerSprite;
    public Sprite disableSprite;

    public bool isVedioState = false;

    public Text _buttonText;

    /// <summary>
    /// Set by ChangeButtonState mode 1, and cleared by mode 0 or by the first release that reads
    /// it.
    /// </summary>
    public bool isChangeState = false;

    // Use this for initialization
    void Awake()
    {
        GlowListID = 0;
        ButtonImage = _ItemButton.GetComponent<Image>();

        // Glow children are looked up by name, ItemLevelUpButton_glow1 up to the child count; a
        // missing name is skipped, and each found one starts hidden until ShowGlow activates it.
        Transform tParent = transform.Find("BackGround/GlowList007");
        if (tParent != null)
        {
            for (int i = 0; i < tParent.childCount; i++)
            {
                Transform glow = tParent.Find("ItemLevelUpButton_glow" + (i + 1));
                if (glow != null)
                {
                    Animation glowAnimation = glow.GetComponent<Animation>();
                    _ItemGlowList.Add(glowAnimation);
                    glowAnimation.gameObject.SetActive(false);
                }
            }
        }

        // May be null when the button lacks this component; SwitchButtonPhoto checks for that.
        SBT_NewPhoto = _ItemButton.GetComponent<SwitchButtonToNewPhoto>();
    }

    void Update()
    {
        // While the timer runs, Completion grows toward 1, so each frame lerps the current scale a
        // larger fraction of the way to one.
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();
            if (m_IsDownEffect)
            {
                if (_TypeID == 4 && _ItemID == 2)
                {
                    // The dropdown scale is lerped from the button's current scale, not from the
                    // dropdown's own.
                    _DropDown.transform.localScale = Vector3.Lerp(_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
                else
                {
                    _ItemButton.transform.localScale = Vector3.Lerp(_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
            }
        }

        // When the timer finishes after a press (not a release), the hold counts as one purchase,
        // and a zero target keeps it from repeating. Spending happens here, not in the click
        // handler.
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            // Only a press arms the timer with the down flag off, so reaching here means the
            // pointer stayed down for the full 0.5 seconds.
            if (!m_IsDownEffect)
            {
                if (_TypeID == 1)
                {
                    // Compare, SUB and CheckNum work on value and index pairs and all read the old
                    // goldIndex, so goldIndex is written last from MathfSUBIndex.
                    if (userdata.unlockBall[_ItemID] == false)
                    {
                        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID],
                            userdata.currentBallCostIndex[_ItemID]))
                        {
                            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID],
                                userdata.currentBallCostIndex[_ItemID]);
                            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                            userdata.goldIndex = MathfExpand.MathfSUBIndex;
                        }
                        else
                        {
                            // Not enough gold: each child of the button is moved back to
                            // itemButtonTransformY while keeping its x.
                            for (int i = 0; i < _ItemButton.transform.childCount; i++)
                            {
                                var currentT = _ItemButton.transform.GetChild(i).transform;
                                currentT.localPosition = new Vector2(currentT.localPosition.x, itemButtonTransformY);
                            }
                        }
                    }
                }
                else if (_TypeID == 2)
                {
                    // Same purchase as type 1 but against the big ball costs; only this branch
                    // refreshes the top panel and plays the button sound.
                    if (userdata.unlockBigBall[_ItemID] == false)
                    {
                        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID],
                            userdata.currentBigBallCostIndex[_ItemID]))
                        {
                            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID],
                                userdata.currentBigBallCostIndex[_ItemID]);
                            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                            userdata.goldIndex = MathfExpand.MathfSUBIndex;
                            GameMain.instance.uiMain.UpdateTopPanelInfo();
                            GameMain.instance.PlayButtonAudio();
                        }
                        else
                        {
                            for (int i = 0; i < _ItemButton.transform.childCount; i++)
                            {
                                var currentT = _ItemButton.transform.GetChild(i).transform;
                                currentT.localPosition = new Vector2(currentT.localPosition.x, itemButtonTransformY);
                            }
                        }
                    }
                }
                // Runs whether the purchase succeeded, failed or the item was already unlocked.
                SetTimerTarget(0.0f);
            }
            else
            {
                m_IsDownEffect = false;
                SetTimerTarget(0.0f);
            }
        }
    }



    public void ShowGlow()
    {
        if (_ItemGlowList.Count <= 0)
            return;

        // Plays the first glow that is not already playing and stops there, so repeated calls
        // spread over the list; when all are playing, nothing happens.
        for (int i = 0; i < _ItemGlowList.Count; i++)
        {
            if (_ItemGlowList[i].isPlaying ==false)
            {
                _ItemGlowList[i].gameObject.SetActive(true);
                _ItemGlowList[i].Play();
                return;
            }
        }


    }

    public void UpdateGainText()
    {
        // Items 0 and 1 show fixed labels; any other item shows its price from
        // GetGainItemTimeText, which is 0 for ids other than 2 and 3.
        if (_ItemID == 0)
        {
            _ItemButText.text = "60 Sec.";
        }
        else if (_ItemID == 1)
        {
            _ItemButText.text = "Get 4G";
        }
        else
        {
            _ItemButText.text = GetGainItemTimeText(_ItemID) + "";
        }
    }



    /// <summary>
    /// Maps gain items 0 to 2 to their buff durations in UserData; any other id gives 0.
    /// </summary>
    private float GetBuffTime()
    {
        if (_ItemID == 0)
        {
            return userdata.tapXSixTime;
        }
        if (_ItemID == 1)
        {
            return userdata.speedDoubleTime;
        }
        if (_ItemID == 2)
        {
            return userdata.revenueDoubleTime;
        }
        return 0;
    }

    public void SwitchButtonPhoto(bool Isswitch = true)
    {
        // The first type 1 item never swaps its photo.
        if (_TypeID == 1 && _ItemID == 0)
            return;

        if (SBT_NewPhoto != null)
        {
            SBT_NewPhoto.SwitchPhoto(Isswitch);
        }
    }

    /// <summary>
    /// Restarts the shared timer toward target seconds. Press uses 0.5 with downeffect false (buy);
    /// release 1.5 and exit 0.5 use downeffect true (animate only).
    /// </summary>
    public void SetTimerTarget(float target,bool downeffect = false)
    {
        m_Timer.SetTarget(target);
        m_Timer.Start();
        m_IsDownEffect = downeffect;
    }

    public void EventTirggerPointDown()
    {
        // A disabled button arms no purchase. Holding for 0.5 seconds buys; releasing or leaving
        // earlier replaces the target and flag, so nothing is bought.
        if (!_ItemButton.interactable)
        {
            return;
        }

        SetTimerTarget(0.5f);

    }

    public void EventTirggerPointUp()
    {
        // Switches the timer to the 1.5 second scale-back, which also cancels a purchase still
        // pending from the press.
        SetTimerTarget(1.5f, true);

        // The delayed callback turns a release in video mode into a one-time UnPress of true and
        // clears isChangeState; any other release sets UnPress to false.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {

        if(isChangeState) {
                UnPress = true;
                isChangeState = false;
            }
        else
                UnPress = false;
        }, 0.1f, string.Empty);
    }

    public void EvenetTriggerExit()
    {
        // Leaving the button cancels a pending purchase the same way a release does, with a
        // shorter 0.5 second scale-back.
        SetTimerTarget(0.5f, true);
    }

    public void SetGainInteractable()
    {
        // Items 0 and 1 are video rewards: they show the button image and are enabled only with
        // network and an available video ad, or always when the edit test flag is on.
        if (_ItemID < 2)
        {
            _ItemButImage.gameObject.SetActive(true);
            _ItemLevelUpImage.gameObject.SetActive(false);

            if(!GameController._instance.m_EditTest)
                _ItemButton.interactable = GameController._instance.NotNetWork() ? false : SDKSupervisorDemo._ins.HasVideoADS;
            else
                _ItemButton.interactable = true;
        }
        else if (_ItemID == 2)
        {
            _ItemButImage.gameObject.SetActive(false);
            _ItemLevelUpImage.gameObject.SetActive(true);
            // Price check for the upgrade items: gameGold below the price gives sprite 0 and a
            // disabled button, otherwise sprite 1 and enabled. For example gameGold 25 against
            // price 26 gives sprite 0.
            int currentDiamond = userdata.gameGold < GetGainItemTimeText(_ItemID) ? 0 : 1;
            diamondImage.sprite = diamondSprite[currentDiamond];
            _ItemButton.interactable = (userdata.gameGold < GetGainItemTimeText(_ItemID) ? 0 : 1) == 0 ? false : true;
            // The shown bonus is the per-level power times the level; power 5 at level 3 shows
            // 15%.
            _ItemDamageText.text = (SwitchData.instance.DestoryProfit_UpPower * userdata.DestoryProfitLevel) + "%";

            _ItemButText.text = "" + GetGainItemTimeText(_ItemID);
        }
        else if (_ItemID == 3)
        {
            _ItemButImage.gameObject.SetActive(false);
            _ItemLevelUpImage.gameObject.SetActive(true);
            // Same as item 2, using the offline revenue level and power.
            int currentDiamond = userdata.gameGold < GetGainItemTimeText(_ItemID) ? 0 : 1;

            diamondImage.sprite = diamondSprite[currentDiamond];
            _ItemButton.interactable = (userdata.gameGold < GetGainItemTimeText(_ItemID) ? 0 : 1) == 0 ? false : true;
            _ItemDamageText.text = (SwitchData.instance.OfflineRevenue_UpPower * userdata.OfflineRevenueLevel) + "%";
            _ItemButText.text = "" + GetGainItemTimeText(_ItemID);
        }
    }

    /// <summary>
    /// Price of upgrade items 2 and 3 from the current level: (level / A) * B + C, cast to int. For
    /// level 10, A 5, B 3 and C 20 it gives 2 * 3 + 20 = 26. Other ids cost 0.
    /// </summary>
    public int GetGainItemTimeText(int index)
    {
        switch (index)
        {
            case 2:
                return (int)((userdata.DestoryProfitLevel / SwitchData.instance.DestoryProfit_A) * SwitchData.instance.DestoryProfit_B + SwitchData.instance.DestoryProfit_C);
            case 3:
                return (int)((userdata.OfflineRevenueLevel / SwitchData.instance.OfflineRevenue_A) * SwitchData.instance.OfflineRevenue_B + SwitchData.instance.OfflineRevenue_C);

            default:
                return 0;
        }
    }

    /// <summary>
    /// Mode 0 restores the normal buy look and sets interactability from gold; mode 1 switches to
    /// the video look; other modes only record _index. Costs are indexed by _ItemID, while typeID
    /// chooses the ball or big ball arrays.
    /// </summary>
    public void ChangeButtonState(int index,int itemIndex,int typeID,bool recover = false)
    {
        _index = index;
        switch (index)
        {
            case 0:
                // Unless restoring, the selected ball item in UserData is cleared.
                if(recover == false) {
                    userdata.currentBallItem = null;
                }
                
                isChangeState = false;
                isVedioState = false;
                buttonController.SetActive(true);
                vedioController.SetActive(false);
                ButtonImage.sprite = buttonControllerSprite[0];
                state.highlightedSprite = buttonControllerSprite[0];
                state.pressedSprite = buttonControllerSprite[1];
                state.disabledSprite = disableSprite;
                _ItemButton.spriteState = state;

                if(typeID == 1)
                {
                    // The index is compared first and the value only on a tie: goldIndex 3 against
                    // cost index 2 enables the button whatever the values, and with equal indexes
                    // gold 40 against cost 50 disables it.
                    if(userdata.goldIndex < userdata.currentBallCostIndex[_ItemID]) {
                        _ItemButton.interactable = false;
                    }
                    else if(userdata.goldIndex == userdata.currentBallCostIndex[_ItemID]) {
                        if(userdata.gold < userdata.currentBallCost[_ItemID]) {
                            _ItemButton.interactable = false;
                        }
                        else {
                            _ItemButton.interactable = true;
                        }
                    }
                    else {
                        _ItemButton.interactable = true;
                    }

                }else if(typeID == 2)
				{
                    if(userdata.goldIndex < userdata.currentBigBallCostIndex[_ItemID]) {
                        _ItemButton.interactable = false;
                    }
                    else if(userdata.goldIndex == userdata.currentBigBallCostIndex[_ItemID]) {
                        if(userdata.gold < userdata.currentBigBallCost[_ItemID]) {
                            _ItemButton.interactable = false;
                        }
                        else {
                            _ItemButton.interactable = true;
                        }
                    }
                    else {
                        _ItemButton.interactable = true;
                    }
                }
                break;
            case 1:
                // Makes the next pointer release set UnPress to true.
                isChangeState = true;
                if(typeID == 1)
                    _buttonText.text = "Lv.+5";
                else if(typeID == 2)
                    _buttonText.text = "Lv.+1";

                buttonController.SetActive(false);
                vedioController.SetActive(true);
                ButtonImage.sprite = vedioControllerSprite[0];
                state.highlightedSprite = vedioControllerSprite[0];
                state.pressedSprite = vedioControllerSprite[1];
                state.disabledSprite = disableSprite;
                _ItemButton.spriteState = state;
                // Enabled only when a video ad is reported available, unless the edit test flag
                // forces it on.
                _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                if (GameController._instance.m_EditTest)
                {
                    _ItemButton.interactable = true;
                }
                break;
        }
    }
}
