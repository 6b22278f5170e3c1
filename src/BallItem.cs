/*
 * Drives one row of the ball shop panel: it shows a ball's level, damage and cost, and spends gold
 * to unlock or level the ball when its button is clicked or held down. TypeID 1 rows read and
 * write the small-ball arrays in UserData and level through WorldRoot.BallLevelUp. TypeID 2 rows
 * use the big-ball arrays, gate unlocking on player level and send the unlock to the prestige tips
 * panel. Amounts are mantissa-plus-index pairs that are compared and subtracted through
 * MathfExpand. When a level-up leaves the player unable to afford the next one, a scheduled check
 * may turn the button into a video button, and UserData.currentBallItem points at the row last
 * switched into that state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class BallItem : MonoBehaviour
{
    #region 变量
    /// <summary>
    /// A value of 1 selects the small-ball arrays and handlers, and 2 selects the big-ball
    /// (prestige) ones. Any other value leaves the cached data untouched and gives the name
    /// "Error_Name".
    /// </summary>
    public int _TypeID;
    /// <summary>
    /// Index into the per-ball arrays of UserData and GameResInfo; it is also appended to the route
    /// given to InitItem to pick the ball sprite.
    /// </summary>
    public int _ItemID;

    public Text _ItemNameText;
    public Text _ItemLevelText;
    public Image _ItemImage;
    public Text _ItemDamageText;
    public Button _ItemButton;
    public Image _ItemButImage;
    public GameObject _ItemLevelUpImage;
    public Text _ItemButText;
    public Color _StartColor;
    public Image ButtonImage;

    /// <summary>
    /// Snapshot copied from UserData by SetBallData. The button checks read cost and lock state
    /// from here, so it must be refreshed after every level-up or unlock. islock is true while the
    /// ball is still locked.
    /// </summary>
    private currentBallBodyData _BallBodyData = new currentBallBodyData();  //当前文本信息
    private string _SpritrRoute;                                            //图片路径
    private List<Animation> _ItemGlowList = new List<Animation>();         //物品光效列表
    private int GlowListID;                                                 //光效下标
    private UserData userdata = UserData.instance;                          //用户数据

    public GameObject _FreeMask;                                                //购买气泡免费蒙层
    public Image _FreeImage;                                                    //购买气泡免费背景
    public Text _FreeText;                                                      //购买气泡免费文本

    /// <summary>
    /// Works with m_IsDownEffect to give hold-to-repeat: a press target arms repeating, and a
    /// release target stops it.
    /// </summary>
    GameBasic.TimeCounter m_Timer = new GameBasic.TimeCounter();
    private bool m_IsDownEffect;                        //判断当前的时间状态器是否是释放(true)或按下状态(false)

    public Color m_YellowColor;                 //黄色颜色
    public Color m_ButtonDisColor;                  //按钮不可交互颜色
    public Color m_normalColor;                 //正常颜色
    public SwitchButtonToNewPhoto SBT_NewPhoto;     //切换按钮图的脚本接口

    public GameObject buttonController;                 //正常状态物体
    public Sprite[] buttonControllerSprite;          //正常状态按钮图
    public GameObject vedioController;
    public Sprite[] vedioControllerSprite;          //视频状态按钮图
    /// <summary>
    /// Cleared when gold catches up, when the ad request is made, by the ad callbacks, or by
    /// RecoverBoolState.
    /// </summary>
    public bool isVedioState;                       //判断是否是视频状态(true)(false)
    public Text _buttonText;                            //视频状态按钮文本
    public bool isChangeState;                      //判断是否切换状态（true）（false）
    Sprite _LevelUpImage, _LockImage, _UnLockImage;          //升级图片，禁用图片，开锁图片
    [Header("OldState")]
    public SpriteState OldState = new SpriteState();
    [Header("VedioState")]
    public SpriteState VedioState = new SpriteState();
    private WorldRoot _worldRoot;       //世界接口

    private float m_LevelUpDelay = 0;   //升级延时等待，用于按钮长按快速升级

    /// <summary>
    /// Set by EventTirggerPointUp and read through UserData.currentBallItem. It only becomes true
    /// on a release that follows ChangeButtonState(1), so the video branch of the click handlers
    /// needs a fresh press after the button has switched.
    /// </summary>
    public bool UnPress = false;               //判断是否点击过自动升级按钮

        #endregion
        #region 成员方法
        /// <summary>
        /// Caches WorldRoot, so GameMain.instance and its worldRoot must already exist when this
        /// object wakes.
        /// </summary>
        private void Awake()
    {
        _worldRoot = GameMain.instance.worldRoot;
    }
    /// <summary>
    /// The timer is advanced only until it reaches its target. After that, the branch taken depends
    /// on whether a press or a release set the target.
    /// </summary>
    void Update()
    {
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();
        }
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            // Press target reached (button held for 0.5 s): the click handler keeps firing while
            // the button stays interactable.
            if (!m_IsDownEffect)
            {
                if (_ItemButton.interactable)
                {
                    // Repeats once per 0.2 s of accumulated frame time. For example, holding for
                    // 1.5 s gives about five repeats after the first 0.5 s.
                    m_LevelUpDelay += Time.deltaTime;
                    if (m_LevelUpDelay >= 0.2f)
                    {
                        if (_TypeID == 1)
                        {
                            BallItemButtonOnClick();
                        }
                        else if (_TypeID == 2)
                        {
                            PrestigeItemButtonOnClick();
                        }
                        m_LevelUpDelay = 0.0f;
                    }
                }
            }
            else
            {
                // Release target reached: the flag is cleared and the timer is re-armed with a
                // target of 0 as a press target.
                m_IsDownEffect = false;
                SetTimerTarget(0f, false);
            }
        }
    }
    //初始化球项信息
    public void InitItem(int TypeID, int _ID, string Route)
    {
        //项类型
        _TypeID = TypeID;
        //项下标
        _ItemID = _ID;
        //项路径
        _SpritrRoute = Route;

        // Reassigned from the button itself, which overwrites any value set in the Inspector.
        ButtonImage = _ItemButton.GetComponent<Image>();

        // These are the three shared button sprites for level-up, locked and unlockable states.
        // CheckBallItemButtonInfo and the refresh methods swap between them.
        _LevelUpImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LevelUpImage"); //buying
        _LockImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LockImage"); //disable
        _UnLockImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "UnLockImage"); //unlock
        //加载光效 ItemGlow

        Transform GlowTransform = transform.Find("BackGround/GlowList007"); //ItemGlowList

        // Children are looked up by the name ItemLevelUpButton_glow plus an index from 0 to
        // childCount-1. A child with any other name, or one beyond a gap in the numbering, is
        // skipped. Found glows start hidden.
        if (GlowTransform != null)
        {
            for (int i = 0; i < GlowTransform.childCount; ++i)
            {
                Transform glow = GlowTransform.Find("ItemLevelUpButton_glow" + i);
                if (glow != null)
                {
                    Animation glowAnimation = glow.GetComponent<Animation>();
                    _ItemGlowList.Add(glowAnimation);
                    glowAnimation.gameObject.SetActive(false);
                }
            }
        }
        // InitItemText reads UserData by type and index, so both fields must be set before this
        // call.
        InitItemText();
    }
    //初始化文本信息
    private void InitItemText()
    {
        // SetBallData must run first, because the button check below reads the cost and lock state
        // that it copies.
        SetBallData();
        _ItemImage.sprite = GetBallImage(_ItemID);
        //解锁时，尺寸重新设置为原始大小
        if (_TypeID==1 && _ItemID==0)
        {
            _ItemImage.SetNativeSize();
        }
        _ItemNameText.text = GetBallName(_ItemID);
        CheckBallItemButtonInfo();
        // Unlocked rows show the level label and the normal damage colour. Locked rows keep
        // whatever the prefab shows.
        if (!_BallBodyData.islock)
        {
            _ItemLevelText.gameObject.SetActive(true);
            _ItemDamageText.color = _StartColor;
            SwitchButtonPhoto();
        }
        // Each call adds another listener, so initializing the same row twice makes one click run
        // the handler twice.
        AddButtonOnClick();


    }
    //重置球的数据
    private void SetBallData()
    {
        // Copies the seven values for this index from the array set chosen by _TypeID. islock
        // comes from unlockBall or unlockBigBall, which hold true while the ball is still locked.
        if (_TypeID == 1)
        {
            _BallBodyData.id = _ItemID;
            _BallBodyData.Level = userdata.currentBallLevel[_ItemID];
            _BallBodyData.islock = userdata.unlockBall[_ItemID];
            _BallBodyData.cost = userdata.currentBallCost[_ItemID];
            _BallBodyData.costindex = userdata.currentBallCostIndex[_ItemID];
            _BallBodyData.damage = userdata.currentBallDamage[_ItemID];
            _BallBodyData.damageindex = userdata.currentBallDamageIndex[_ItemID];
        }
        else if (_TypeID==2)
        {
            _BallBodyData.id = _ItemID;
            _BallBodyData.Level = userdata.currentBigBallLevel[_ItemID];
            _BallBodyData.islock = userdata.unlockBigBall[_ItemID];
            _BallBodyData.cost = userdata.currentBigBallCost[_ItemID];
            _BallBodyData.costindex = userdata.currentBigBallCostIndex[_ItemID];
            _BallBodyData.damage = userdata.currentBigBallDamage[_ItemID];
            _BallBodyData.damageindex = userdata.currentBigBallDamageIndex[_ItemID];
        }
        string _Level = GameMain.instance.GetGameLanguageText("Level");
        // The texts are rebuilt from the snapshot. The cost and damage strings come from
        // GetCompanyStr, which formats a mantissa together with its index.
        _ItemLevelText.text = _Level + _BallBodyData.Level;
        _ItemButText.text = GameMain.instance.GetCompanyStr(_BallBodyData.cost, _BallBodyData.costindex);
        _ItemDamageText.text = GameMain.instance.GetCompanyStr((_BallBodyData.damage), (_BallBodyData.damageindex));
    }
    //获取球的图片
    private Sprite GetBallImage(int index)
    {
        // The sprite name is the route plus the index; for example, a route "Ball" and index 3
        // give "Ball3".
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", _SpritrRoute + index);
    }
    //获取球的名字
    private string GetBallName(int index)
    {
        // Uses _ItemID rather than the index argument. The bool tells GameMain whether to look up
        // a big-ball name.
        if (_TypeID==1)
        {
            return GameMain.instance.GetBallName(_ItemID, false);
        }
        else if (_TypeID==2)
        {
            return GameMain.instance.GetBallName(_ItemID, true);
        }

        return "Error_Name";
    }
    //添加按钮事件
    private void AddButtonOnClick()
    {
        // One listener serves both types, and it plays the button sound after either handler.
        _ItemButton.onClick.AddListener(delegate
        {
            if (_TypeID == 1)
            {
                BallItemButtonOnClick();
              }
            else if (_TypeID==2)
            {
                // While the new-player guide is running, a click on the first big ball at guide
                // step 14 or later ends the guide. It sets the step to 16 and hides the guide
                // before the prestige handler runs.
                if (UserData.instance.IsGuideState == true)
                {
                    if (_ItemID == 0)
                    {
                        if (UserData.instance.newPlayerIndexCount >= 14)
                        {
                            UserData.instance.newPlayerIndexCount = 16;
                            GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
                            userdata.IsGuideState = false;
                        }
                    }
                }
                PrestigeItemButtonOnClick();
            }
            GameMain.instance.PlayButtonAudio();
        });
    }

    //升级小球方法
    private void BallItemButtonOnClick()
    {
        /// 视频升级，长按升级按钮 
        if (isVedioState && userdata.currentBallItem != null && userdata.currentBallItem.UnPress)
        {
            // The video path is taken only when this row is in video state and the row held in
            // UserData.currentBallItem has seen a release since switching. When the ad request is
            // made, the gold purchase is skipped. Small balls gain five levels per ad.
            if (RecoverButtonState(this._ItemID, 5))
                return;
        }

        // Guide progress: clicking the second and third small balls reports guide conditions 0 and
        // 4, whether or not the purchase below succeeds.
        if(userdata.IsGuideState)
        {
            if (_ItemID==1)
            {
                GameMain.instance._newPlayerGuide.GuideCondition(0);
            }
            if(_ItemID==2)
            {
                GameMain.instance._newPlayerGuide.GuideCondition(4);
            }
        }

        // Compare checks gold against cost across both mantissa and index. SUB leaves its
        // resulting index in MathfExpand.MathfSUBIndex, so goldIndex is read from there only after
        // SUB and CheckNum have run.
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex))
        {
            WorldRoot _root = GameMain.instance.worldRoot;
            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex);
            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.MathfSUBIndex;

            if (_BallBodyData.islock)
            {
                // For the first small ball the method stops here, after the gold subtraction above
                // and before the glow and panel refresh at the end.
                if (_ItemID == 0)
                    return;
                // Unlocking spawns a new BallBody under the world's ball list with base stats from
                // GameResInfo. It is then registered in _CurrentBallList at this index.
                BallBody _ballbody = Instantiate<BallBody>(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                _ballbody.transform.parent = _root._BallList.transform;
                _ballbody._Sprite.sprite = GetBallImage(_ItemID);
                _ballbody._BallID = _ItemID;
                _ballbody._Force = GameResInfo.instance.BallBodyData[_ItemID].speed;
                _ballbody._Damage = GameResInfo.instance.BallBodyData[_ItemID].damage;
                _ballbody._DamageIndex = GameResInfo.instance.BallBodyData[_ItemID].damageindex;
                _ballbody._Cost = GameResInfo.instance.BallBodyData[_ItemID].cost;
                _ballbody._CostIndex = GameResInfo.instance.BallBodyData[_ItemID].costindex;
                _ballbody.UpdateBallInfo();
                _root._CurrentBallList[_ItemID] = _ballbody;

                // The base damage and cost are written back into UserData before SetBallData,
                // which reads them. The level array is not touched here.
                userdata.currentBallDamage[_ItemID] = _ballbody._Damage;
                userdata.currentBallDamageIndex[_ItemID] = _ballbody._DamageIndex;
                userdata.currentBallCost[_ItemID] = _ballbody._Cost;
                userdata.currentBallCostIndex[_ItemID] = _ballbody._CostIndex;
               
                // Setting this to false marks the ball as unlocked, so the next click levels it
                // instead.
                userdata.unlockBall[_ItemID] = false;

                SetBallData();

                // The button is set straight to the level-up look. CheckBallItemButtonInfo at the
                // end corrects it if the remaining gold cannot pay the new cost.
                _ItemButImage.sprite = _LevelUpImage;
                _ItemButImage.color = m_YellowColor;
                _ItemButText.color = m_normalColor;
                SwitchButtonPhoto();
                _ItemLevelText.gameObject.SetActive(true);
                _ItemDamageText.color = _StartColor;
                UserData.instance.SaveAsync();
                // Unlocks and level-ups both advance achievement 2, and the gift light is switched
                // on once it completes.
                UserData.instance.PlayerAchieveDataList[2].AddCounter();
            }
            else
            {
                BallItemLevelUp(_ItemID, _TypeID);
                UserData.instance.PlayerAchieveDataList[2].AddCounter();
            }

            if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
            {
                GameMain.instance.uiMain.SwitchGiftLight(true);
            }
            GameSoundManager._Ins.PlaySound("Clique", 1.0f);
        }
        // These calls run whether or not the purchase succeeded, so a failed click still refreshes
        // the button and panels. ShowGlow does nothing once the button is disabled.
        ShowGlow();
        CheckBallItemButtonInfo();
        GameMain.instance.uiMain.UpdateTopPanelInfo();
        GameMain.instance.uiMain.UpDataBallItem();
    }
    //升级球体方法
    public void PrestigeItemButtonOnClick()
    { 
        /// 视频升级，长按升级按钮 
        if (isVedioState && userdata.currentBallItem != null && userdata.currentBallItem.UnPress)
        {
            // Uses the same video path as small balls, but grants one level per ad.
            if (RecoverButtonState(this._ItemID, 1))
                return;
        }

        // A locked big ball whose level requirement is met opens the prestige tips panel with this
        // index instead of buying. No gold is spent in this branch.
        if (userdata.level >= GameResInfo.instance.BigBallBodyData[_ItemID].needlevel && _BallBodyData.islock)
        {
            GameMain.instance.uiMain.SwitchPerstigeTipsPanel(true);
            GameMain.instance.uiMain._PerstigeTipsPanel.m_Index = _ItemID;
            GameSoundManager._Ins.PlaySound("Clique", 1.0f);
            UserData.instance.PlayerAchieveDataList[2].AddCounter();
        }
        // Only unlocked big balls are levelled with gold. The subtract-then-read-index order is
        // the same as for small balls.
        if (!_BallBodyData.islock)
        {
            if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex))
            {
                userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex);
                userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                userdata.goldIndex = MathfExpand.MathfSUBIndex;
                BallItemLevelUp(_ItemID, _TypeID);
                GameSoundManager._Ins.PlaySound("Clique", 1.0f);
                UserData.instance.PlayerAchieveDataList[2].AddCounter();
            }

        }
        ShowGlow();
        CheckBallItemButtonInfo();
        GameMain.instance.uiMain.UpdateTopPanelInfo();
        GameMain.instance.uiMain.UpDataBallItem();
    }

    /// <summary>
    /// 恢复按钮状态 true 为 false
    /// </summary>
    private bool RecoverButtonState(int index, int level)
    {
        if (_TypeID == 1)
        {
            // Records which item the ad is for, such as Ship3 or Prestige0. The click event is
            // then sent before any check, so it fires even when the method returns false.
            mGameData.ShipLevel = "Ship" + _ItemID;
        }else if(_TypeID == 2)
        {
            mGameData.ShipLevel = "Prestige" + _ItemID;
        }
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["adlvup_click_behave"]);
        if (_TypeID == 1)
        {
            if (isVedioState)
            {
                // In edit test mode the levels are granted at once and the row is refreshed; the
                // ad is still requested below.
                if (GameController._instance.m_EditTest == true)
                {
                    isVedioState = false;
                    for (int i = 0; i < level; ++i)
                    {
                        _worldRoot.BallLevelUp(_ItemID);
                    }
                    UpdateBallItem();
                    GameMain.instance.uiMain.UpDataBallItem();
                }
                // ShowADS takes three callbacks. The first grants `level` level-ups and refreshes
                // this row and the panel, the second only leaves video state, and the third does
                // nothing. ChangeButtonState(0) runs right after the request without waiting for
                // them, which restores the normal button and clears UserData.currentBallItem.
                SDKSupervisorDemo._ins.ShowADS(2, 2, () => {
                    isVedioState = false;
                    for (int i = 0; i < level; ++i)
                    {
                        _worldRoot.BallLevelUp(_ItemID);
                    }
                    UpdateBallItem();
                    GameMain.instance.uiMain.UpDataBallItem();

                }, () => {
                    isVedioState = false;

                }, () => {

                });
                ChangeButtonState(0, _ItemID, _TypeID, false);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["adlvup_click_ads"]);
                return true;
            }
        }
        else if (_TypeID == 2)
        {
            if (isVedioState)
            {
                if (GameController._instance.m_EditTest == true)
                {
                    isVedioState = false;
                    for (int i = 0; i < level; ++i)
                    {
                        _worldRoot.BigBallLevelUp(_ItemID);
                    }
                    UpdateBallItem();
                    GameMain.instance.uiMain.UpDataBallItem();
                }
                SDKSupervisorDemo._ins.ShowADS(2, 2, () =>
                {
                    isVedioState = false;
                    for (int i = 0; i < level; ++i)
                    {
                        _worldRoot.BigBallLevelUp(_ItemID);
                    }
                    UpdateBallItem();
                    GameMain.instance.uiMain.UpDataBallItem();
                }, () =>
                {
                    isVedioState = false;

                }, () =>
                {

                });
                ChangeButtonState(0, _ItemID, _TypeID, false);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["adlvup_click_ads"]);
                return true;
            }
        }

        // Returning false tells the caller to continue with a normal gold purchase.
        return false;
    }

    //检测项里按钮的状态
    private void CheckBallItemButtonInfo()
    {
        //如果购买后大于等于资源，则按钮可交互
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex))
        {
            // When gold covers the cost, the button is enabled and painted yellow with the unlock
            // or level-up sprite.
            if (!_ItemButton.interactable)
            {
                _ItemButton.interactable = true;
            }
            if (_BallBodyData.islock)
            {
                _ItemButImage.sprite = _UnLockImage;
            }
            else
            {
                _ItemButImage.sprite = _LevelUpImage;
            }
            _ItemButImage.color = m_YellowColor;
            _ItemButText.color = m_normalColor;
        }
        else   //反之，资源小于数值消耗，不可交互
        {
            // When gold is short, the button is disabled unless any row (not necessarily this one)
            // is currently in video state. The sprite and grey colours are applied on every call
            // regardless.
            if (_ItemButton.interactable)
            {
                _ItemButton.interactable = false;
                if (userdata.currentBallItem != null && userdata.currentBallItem.isVedioState == true)
                {
                    _ItemButton.interactable = true;
                }
            }
            //判断当前升级按钮
            if (_BallBodyData.islock)
            {
                _ItemButImage.sprite = _LockImage;
            }
            else
            {
                _ItemButImage.sprite = _LevelUpImage;
            }
            _ItemButImage.color = m_ButtonDisColor;
            _ItemButText.color = m_ButtonDisColor;
        }

        //判断升级球是否为免费气泡球
        if (_TypeID == 1 && _ItemID == 1)
        {
            // The free bubble on the second small ball shows only while bigBallCount is 0 and the
            // ball is at level 1. Its text and colour each pick between two choices by lock state.
            if (userdata.bigBallCount == 0 && _BallBodyData.Level == 1)
            {
                if (_FreeMask.activeSelf == false)
                {
                    _FreeMask.SetActive(true);
                }
                _FreeText.text = _BallBodyData.islock == false ? GameMain.instance.GetGameLanguageText("touch to upgrade") : GameMain.instance.GetGameLanguageText("tap here");
                _FreeImage.color = _BallBodyData.islock == false ? HexColor.HexToColor("0593FFFF") : HexColor.HexToColor("E2583DFF"); ;
            }
            else
            {
                if (_FreeMask.activeSelf == true)
                {
                    _FreeMask.SetActive(false);
                }
            }
        }

        //大球未解锁时，按等级要求修改按钮状态
        if (_TypeID == 2 && _BallBodyData.islock)
        {
            // For a locked big ball, the player-level requirement overrides the gold check above:
            // below needlevel the button is disabled, otherwise it is enabled. The button shows
            // "lv" plus needlevel instead of a price. Visuals change here only when interactable
            // flips, so otherwise they keep what the gold branch set.
            if (userdata.level < GameResInfo.instance.BigBallBodyData[_ItemID].needlevel)
            {
                if (_ItemButton.interactable)
                {
                    _ItemButton.interactable = false;
                    _ItemButImage.color = m_ButtonDisColor;
                    _ItemButText.color = m_ButtonDisColor;
                    _ItemButImage.sprite = _LockImage;
                }
            }
            else 
            {
                if (!_ItemButton.interactable)
                {
                    _ItemButton.interactable = true;
                    _ItemButImage.sprite = _UnLockImage;
                    _ItemButImage.color = m_YellowColor;
                    _ItemButText.color = m_normalColor;
                }
            }
            _ItemButText.text = "lv" + GameResInfo.instance.BigBallBodyData[_ItemID].needlevel.ToString(); 
        }
    }

    #region 刷新物品方法
    //刷新球物品信息
    public void UpdateBallItemInfo()
    {
        // This is a lighter refresh than CheckBallItemButtonInfo: visuals change only when
        // interactability needs to flip, and the level rule and free bubble are not checked. A row
        // in video state keeps its button enabled but greyed.
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex))
        {
            if (!_ItemButton.interactable)
            {
                _ItemButton.interactable = true;
                _ItemButImage.color = m_YellowColor;
                _ItemButText.color = m_normalColor;
                if (_BallBodyData.islock)
                {
                    _ItemButImage.sprite = _UnLockImage;
                }
                else
                {
                    _ItemButImage.sprite = _LevelUpImage;
                }
            }
        }
        else
        {
            if (_ItemButton.interactable)
            {
                if (isVedioState == false)
                {
                    _ItemButton.interactable = false;
                }
                _ItemButImage.color = m_ButtonDisColor;
                _ItemButText.color = m_ButtonDisColor;
                if (_BallBodyData.islock)
                {
                    _ItemButImage.sprite = _LockImage;
                }
                else
                {
                    _ItemButImage.sprite = _LevelUpImage;
                }
            }
        }
    }
    //刷新大球物品信息
    public void UpdateBigBallItemInfo()
    {
        // Unlocked big balls follow the same gold rule as UpdateBallItemInfo. Locked ones are
        // gated only by needlevel, which matches the rule at the end of CheckBallItemButtonInfo.
        if (!_BallBodyData.islock)
        {
            if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, _BallBodyData.cost, _BallBodyData.costindex))
            {
                if (!_ItemButton.interactable)
                {
                    _ItemButton.interactable = true;
                    _ItemButImage.color = m_YellowColor;
                    _ItemButText.color = m_normalColor;
                    if (_BallBodyData.islock)
                    {
                        _ItemButImage.sprite = _UnLockImage;
                    }
                    else
                    {
                        _ItemButImage.sprite = _LevelUpImage;
                    }
                }
            }
            else
            {
                if (_ItemButton.interactable)
                {
                    if (isVedioState == false)
                    {
                        _ItemButton.interactable = false;
                    }
                    _ItemButImage.color = m_ButtonDisColor;
                    _ItemButText.color = m_ButtonDisColor;
                    if (_BallBodyData.islock)
                    {
                        _ItemButImage.sprite = _LockImage;
                    }
                    else
                    {
                        _ItemButImage.sprite = _LevelUpImage;
                    }
                }
            }
        }
        else
        {
            if (userdata.level < GameResInfo.instance.BigBallBodyData[_ItemID].needlevel)
            {
                if (_ItemButton.interactable)
                {
                    _ItemButton.interactable = false;
                    _ItemButImage.color = m_ButtonDisColor;
                    _ItemButText.color = m_ButtonDisColor;
                    _ItemButImage.sprite = _LockImage;
                }
            }
            else
            {
                if (!_ItemButton.interactable)
                {
                    _ItemButton.interactable = true;
                    _ItemButImage.sprite = _UnLockImage;
                    _ItemButImage.color = m_YellowColor;
                    _ItemButText.color = m_normalColor;
                }
            }
        }

    }
    // 更新当前球体信息
    public void UpdateBallItem()
    {
        // Re-reads UserData and always returns the row to the normal button by hiding the video
        // controller. isVedioState is not changed.
        SetBallData();
        CheckBallItemButtonInfo();
        buttonController.SetActive(true);
        vedioController.SetActive(false);
    }
    //刷新球体信息
    public void CreateNewBallItemInfo()
    {
        UpdateBallItem();
        // Unlocked rows get the level label and the switched button photo, and locked ones get the
        // photo switched back.
        if (!_BallBodyData.islock)
        {
            _ItemLevelText.gameObject.SetActive(true);
            _ItemDamageText.color = _StartColor;
            SwitchButtonPhoto();
        }
        else
        {
            SwitchButtonPhoto(false);
        }
    }

    //运用项来升级小球
    public void BallItemLevelUp(int index, int _TypeID)
    {
        // The _TypeID parameter hides the field. It selects which WorldRoot method levels the
        // ball, while SetBallData and the first-small-ball check below use the fields.
        WorldRoot _root = GameMain.instance.worldRoot;
        if (_TypeID == 1)
        {
            _root.BallLevelUp(index);
            if (_ItemID == 0)
            {
                // Levelling the first small ball sends the tap-upgrade event with its new level.
                mGameData.TecLevel = userdata.currentBallLevel[0];
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["tap_upgrade_click"]);
            }
        }
        else
        {
            _root.BigBallLevelUp(index);
        }

        // Re-reading must follow the level-up so that the cached cost and the shown texts match
        // the new level.
        SetBallData();  //重置数据
        JudgeSmallBallISCanChangeItemButtonState();
        if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
        {
            GameMain.instance.uiMain.SwitchGiftLight(true);
        }
    }
    #endregion

    public void RecoverBoolState()
    {
        // Clears the three flags without touching the buttons. LoopVedioButtonState stops at its
        // next tick once isVedioState is false.
        isVedioState = false;
        isChangeState = false;
        UnPress = false;
    }

    //判断当前小球升级按钮的状态
    private void JudgeSmallBallISCanChangeItemButtonState()
    {
        // No video switch is considered while offline. Rows only turn into video buttons once the
        // player is past level 11. The two type branches are the same, and other types do nothing.
        // When both the edit test flag and video availability hold, the delayed check is scheduled
        // twice.
        if (GameController._instance.NotNetWork())
        {
            return;
        }
        if (_TypeID == 1)
        {

            if (GameController._instance.m_EditTest == true && userdata.level > 11)
            {
                CompareGoldToChangeState();
            }
            if (userdata.level > 11 && SDKSupervisorDemo._ins.HasVideoADS)
            {
                CompareGoldToChangeState();
            }
        }
        else if (_TypeID == 2)
        {
            if (GameController._instance.m_EditTest == true && userdata.level > 11)
            {
                CompareGoldToChangeState();
            }
            if (userdata.level > 11 && SDKSupervisorDemo._ins.HasVideoADS)
            {
                CompareGoldToChangeState();
            }
        }
    }
    //比较金币临界值，改变当前按钮状态
    private void CompareGoldToChangeState()
    {
        // The check runs after the SDK's ad delay and uses the costs in UserData at that time, not
        // the cached snapshot. If gold still covers the cost by then, nothing happens.
        GameController._instance.mLogicScheduler.Schedule(() => {
            if (_TypeID == 1)
            {
                if (!MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]))
                {
                    if (userdata.currentBallItem != null)
                    {
                        // The previous video row is reset with recover set to true, so it leaves
                        // currentBallItem alone; this row takes it over just below.
                        userdata.currentBallItem.ChangeButtonState(0, userdata.currentBallItem._ItemID, userdata.currentBallItem._TypeID,true);
                    }
                    GameMain.instance.uiMain.RecoverBoolState();
                    isVedioState = true;
                    userdata.currentBallItem = this;
                    ChangeButtonState(1, _ItemID, _TypeID);
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["adlvup_appear"]);
                    // Starts the once-per-second check that turns the button back when gold
                    // catches up.
                    LoopVedioButtonState();
                }
            }
            else if (_TypeID == 2)
            {
                if (!MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]))
                {
                    if (userdata.currentBallItem != null)
                    {
                        userdata.currentBallItem.ChangeButtonState(0, userdata.currentBallItem._ItemID, userdata.currentBallItem._TypeID, true);
                    }
                    GameMain.instance.uiMain.RecoverBoolState();
                    isVedioState = true;
                    userdata.currentBallItem = this;
                    ChangeButtonState(1, _ItemID, _TypeID);
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["adlvup_appear"]);
                    LoopVedioButtonState();
                }
            }
        }, SDKSupervisorDemo._ins.adDelayTime(), string.Empty);
    }
    //循环检测按钮视频状态
    private void LoopVedioButtonState()
    {
        // On each tick, if gold now covers the cost, the row leaves video state and
        // ChangeButtonState(0) clears UserData.currentBallItem. The next tick is still scheduled
        // on that turn, and it then stops because isVedioState is false.
        if (isVedioState)
        {
            if (_TypeID == 1)
            {
                if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]))
                {
                    isVedioState = false;
                    buttonController.SetActive(true);
                    vedioController.SetActive(false);
                    ChangeButtonState(0, _ItemID, _TypeID);
                }
            }
            else if (_TypeID == 2)
            {
                if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]))
                {
                    isVedioState = false;
                    buttonController.SetActive(true);
                    vedioController.SetActive(false);
                    ChangeButtonState(0, _ItemID, _TypeID);
                }
            }

            // The key joins the type and index; for example, type 1 item 3 gives
            // LoopVedioButtonState13.
            GameController._instance.mLogicScheduler.Schedule(LoopVedioButtonState, 1f, "LoopVedioButtonState" + _TypeID + _ItemID);
        }
    }
    //改变按钮状态接口
    /// <summary>
    /// index 0 表示初始状态
    /// index 1 表示视频状态
    /// </summary>

    int _index = 1;  //初始化为1便于先显示普通按钮状态
                     /// <summary>
                     /// 改变按钮状态
                     /// </summary>
                     /// <param name="index">按钮状态  （0）：起始金币状态 （1）：视频升级状态</param>
                     /// <param name="itemIndex">当前球体项的下标</param>
                     /// <param name="typeID">当前球体类型（1）：小球 （2）：大球</param>
                     /// <param name="recover">转换到起始状态是否清空指针</param>
    public void ChangeButtonState(int index, int itemIndex, int typeID, bool recover = false)
    {
        // State 0 restores the normal button and sets interactability by comparing the gold index
        // first, and the mantissa only when the indices match. For example, goldIndex 2 against
        // cost index 3 disables the button, while equal indices with gold 5 and cost 7.5 disable
        // and grey it. When only the index is lower, just interactable changes and the colours
        // stay as they were.
        _index = index;
        switch (index)
        {
            case 0:
                if (!recover)
                {
                    // Setting recover to true keeps UserData.currentBallItem, for the case where
                    // another row is about to take it over.
                    userdata.currentBallItem = null;
                }
                isChangeState = false;
                isVedioState = false;
                buttonController.SetActive(true);
                vedioController.SetActive(false);

                if (typeID == 1)
                {
                    if (userdata.goldIndex < userdata.currentBallCostIndex[_ItemID])
                    {
                        _ItemButton.interactable = false;
                    }
                    else if (userdata.goldIndex == userdata.currentBallCostIndex[_ItemID])
                    {
                        if (userdata.gold < userdata.currentBallCost[_ItemID])
                        {
                            _ItemButton.interactable = false;
                            _ItemButImage.color = m_ButtonDisColor;
                            _ItemButText.color = m_ButtonDisColor;
                        }
                        else
                        {
                            _ItemButton.interactable = true;
                            _ItemButImage.color = m_YellowColor;
                            _ItemButText.color = m_normalColor;
                        }
                    }
                    else
                    {
                        _ItemButton.interactable = true;
                        _ItemButImage.color = m_YellowColor;
                        _ItemButText.color = m_normalColor;
                    }
                }
                else if (typeID == 2)
                {
                    if (userdata.goldIndex < userdata.currentBigBallCostIndex[_ItemID])
                    {
                        _ItemButton.interactable = false;
                    }
                    else if (userdata.goldIndex == userdata.currentBigBallCostIndex[_ItemID])
                    {
                        if (userdata.gold < userdata.currentBigBallCost[_ItemID])
                        {
                            _ItemButton.interactable = false;
                            _ItemButImage.color = m_ButtonDisColor;
                            _ItemButText.color = m_ButtonDisColor;
                        }
                        else
                        {
                            _ItemButton.interactable = true;
                            _ItemButImage.color = m_YellowColor;
                            _ItemButText.color = m_normalColor;
                        }
                    }
                    else
                    {
                        _ItemButton.interactable = true;
                        _ItemButImage.color = m_YellowColor;
                        _ItemButText.color = m_normalColor;
                    }
                }

                break;
            case 1:
                // isChangeState lets the next pointer release set UnPress. The label matches the
                // levels granted in RecoverButtonState. The button is enabled only when a video ad
                // is available or edit test mode is on.
                isChangeState = true;
                if (typeID == 1)
                {
                    _buttonText.text = "Lv.+5";
                }
                else if (typeID == 2)
                {
                    _buttonText.text = "Lv.+1";
                }
                buttonController.SetActive(false);
                vedioController.SetActive(true);
                _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                if (GameController._instance.m_EditTest == true)
                {
                    _ItemButton.interactable = true;
                }
                break;
        }
    }
    //切换按钮图片
    public void SwitchButtonPhoto(bool Isswitch = true)
    {
        // Does nothing when no SwitchButtonToNewPhoto is assigned; otherwise the flag is passed
        // through unchanged.
        if (SBT_NewPhoto != null)
        {
            SBT_NewPhoto.SwitchPhoto(Isswitch);
        }
    }
    #region 按钮长按触发
    public void EventTirggerPointDown()
    {
        // Pressing an enabled button arms a 0.5 s press target, and Update starts auto-repeating
        // once it is reached.
        if (!_ItemButton.interactable)
        {
            return;
        }
        SetTimerTarget(0.5f, false);
    }

    public void EventTirggerPointUp()
    {
        // A release replaces the target with a 1.5 s release target, which stops the repeat at
        // once. After 0.1 s, a pending isChangeState becomes UnPress; otherwise UnPress is
        // cleared. Because of this delay, a click fired by the same release still sees the old
        // UnPress value.
        SetTimerTarget(1.5f, true);
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            if (this.isChangeState)
            {
                UnPress = true;
                this.isChangeState = false;
            }
            else
            {
                UnPress = false;
            }
        }, 0.1f, string.Empty);
    }

    public void EvenetTriggerExit()
    {
        // Leaving the button also stops repeating, with a shorter 0.5 s release target.
        SetTimerTarget(0.5f, true);
    }
    public void SetTimerTarget(float target, bool downeffect = false)
    {
        // Restarting the timer with a new target replaces any pending one. downeffect tells Update
        // whether reaching the target repeats clicks (false) or ends a release (true).
        m_Timer.SetTarget(target);
        m_Timer.Start();
        m_IsDownEffect = downeffect;
    }
    #endregion

    #region 光效处理
    //循环播放光效
    public void ShowGlow()
    {
        // Starts the first glow that is not already playing, one per call, so rapid clicks can run
        // several glows at once up to the list size. Nothing plays while the button is disabled.
        if (_ItemGlowList.Count <= 0 || _ItemButton.interactable == false)
        {
            return;
        }
        for (int i = 0; i < _ItemGlowList.Count; ++i)
        {
            if (!_ItemGlowList[i].isPlaying)
            {
                _ItemGlowList[i].gameObject.SetActive(true);
                _ItemGlowList[i].Play();
                break;
            }
        }
    }

    public void HideGlow()
    {
    }
    #endregion
    #endregion
}
