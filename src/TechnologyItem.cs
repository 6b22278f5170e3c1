/*
 * One row in the skill and boost list, set up by InitItem with an id from 0 to 3 that picks its
 * behavior. Id 0 grants auto-fire seconds after a rewarded video, or for free at tutorial step 12.
 * Id 1 grants diamonds through a video, limited by a free count and a refresh timer. Ids 2 and 3
 * spend gameGold (100 or 80) for a multiplier increase or a cash payout. A TimeCounter provides
 * hold-to-repeat buying, and UpdateDiamondsItem, UpdateTechnology and SwitchAutoAtk refresh the
 * row from outside state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow;
using GameBasic;
using DG.Tweening;

/// <summary>
/// This class used to TechnologyItem. 技能Item
/// </summary>
public class TechnologyItem : MonoBehaviour
{
	/// <summary>
	/// 技能id
	/// </summary>
	public int _ItemID;
	/// <summary>
	/// 技能名字
	/// </summary>
	public Text _ItemNameText;
	/// <summary>
	/// 技能等级
	/// </summary>
	public Text _ItemLevelText;
	/// <summary>
	/// 技能Image
	/// </summary>
	public Image _ItemImage;
	/// <summary>
	/// 技能Damage
	/// </summary>
	public Text _ItemDamageText;
	/// <summary>
	/// 升级按钮
	/// </summary>
	public Button _ItemButton;
	/// <summary>
	/// 升级按钮背景
	/// </summary>
	public Image _ItemButImage;
	/// <summary>
	/// 等级提升图
	/// </summary>
	public GameObject _ItemLevelUpImage;
	/// <summary>
	/// 技能花销
	/// </summary>
	public Text _ItemButText;

    /// <summary>
    /// 初始化颜色
    /// </summary>
    public Color _StartColor;

    private Image ButtonImage;

    /// <summary>
    /// 技能自动发光播放计数
    /// </summary>
    private int GlowListID;
    /// <summary>
    /// 技能自动发光节点
    /// </summary>
    private List<Animator> _ItemGlowList = new List<Animator>();

    /// <summary>
    /// For ids 2 and 3, SetInteractable shows ShowDiamond when the price is affordable and
    /// HideDiamond otherwise.
    /// </summary>
    public Image _DiamondSprite;
	
	/// <summary>
	/// 定时器
	/// </summary>
	private TimeCounter m_Timer = new TimeCounter();
	
	/// <summary>
	/// 是否按下效果
	/// </summary>
	private bool m_IsDownEffect;


    /// <summary>
    /// Optional; SwitchButtonPhoto does nothing when it is null.
    /// </summary>
    public SwitchButtonToNewPhoto SBT_NewPhoto;

	public bool isChangeState = false;

    /// <summary>
    /// A field initializer, so this captures UserData.instance as it was when the component was
    /// created.
    /// </summary>
    private UserData userdata = UserData.instance;

    private Sprite ShowDiamond;

    private Sprite HideDiamond;

    public bool UnPress = false;

	/// <summary>
	/// Seconds of auto-fire per grant, indexed by userdata.autoAtkTimeIndex. Each grant moves the
	/// index up until the last entry: index 0 gives 150 s and the next grant gives 200 s, and once
	/// at 600 it stays there.
	/// </summary>
	private float[] AutoShootTime = new float[] { 150.0f,200.0f,250.0f,300.0f,600.0f };

    private void Start()
    {

    }

    private void Update()
    {
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();
        }
        // After the timer reaches its target it stays reached, so this branch runs every frame
        // until a new target is set.
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            if (!m_IsDownEffect)
            {
                // Hold-to-repeat applies only to the gold-priced ids 2 and 3, and only while the
                // price is still affordable; this repeats the purchase every frame after the 0.5 s
                // hold.
                if (_ItemID > 1)
                {
                    if (_ItemButton.interactable)
                    {
                        TECHNOLOGY_ButtonOnClick();
                    }
                }
            }
            else
            {
                // Release mode: after the 1.5 s set by pointer up, clear the flag and set the
                // timer target to 0 instead of buying.
                m_IsDownEffect = false;
                SetTimerTarget(0.0f);
            }
        }
    }

    /// <summary>
    /// Must run before the row is used, and only once, because AddButtonOnClick adds a new listener
    /// on every call.
    /// </summary>
    public void InitItem(int _ID)
    {
        _ItemID = _ID; 
        ButtonImage = _ItemButton.GetComponent<Image>();
        ShowDiamond = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_0");
        HideDiamond = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Diamond1");

        Transform Glow = transform.Find("BackGround/GlowList");
        if (Glow != null)
        {
            for (int a = 0; a < Glow.childCount; a++)
            {
                // Looks for children named ItemLevelUpButton_glow1 up to the child count; children
                // with other names are skipped, and each glow found starts hidden.
                Transform _tr = Glow.Find("ItemLevelUpButton_glow" + (a + 1));
                if (_tr != null)
                {
                    Animator _Anim = _tr.GetComponent<Animator>();
                    _ItemGlowList.Add(_Anim);
                    _Anim.gameObject.SetActive(false);
                }
            }
        }
        InitItemText();
    }
	
	/// <summary>
	/// 初始化
	/// </summary>
	private void InitItemText()
	{
		_ItemNameText.text = GameMain.instance.GetGainName(_ItemID);
		_ItemImage.sprite = GetGainImage(_ItemID);
		if(_ItemID == 0)
		{
			_ItemDamageText.gameObject.SetActive(false);
            // Language 0 uses the "秒" suffix, other languages " sec."; if the index is past the
            // array, the text is left unchanged.
            if (GameMain.instance._CurrentGameLanguage == 0)
            {
                if (userdata.autoAtkTimeIndex < AutoShootTime.Length)
                {
                    _ItemButText.text = AutoShootTime[userdata.autoAtkTimeIndex] + " 秒";
                }
            }
            else
            {
                if (userdata.autoAtkTimeIndex < AutoShootTime.Length)
                {
                    _ItemButText.text = AutoShootTime[userdata.autoAtkTimeIndex] + " sec.";
                }
            }
            SwitchButtonPhoto();
        }
        else if(_ItemID == 1)
        {
            _ItemDamageText.text = "10G"; 
            // Shows remaining over total free uses, for example "3/5". The row then registers
            // itself with uiMain as m_DiamondsItem.
            _ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount;
            SwitchButtonPhoto();
            GameMain.instance.uiMain.m_DiamondsItem = this;
        }
		else if(_ItemID == 2)
		{
			_ItemDamageText.gameObject.SetActive(true);
			_ItemDamageText.text = "Permanent";
			// The label shows the gameGold price, 100 for id 2 and 80 for id 3, shifted to x = 12.
			_ItemButText.text = GetGainItemTimeText(_ItemID) + string.Empty;
			_ItemButText.rectTransform.anchoredPosition = new Vector2(12.0f,_ItemButText.rectTransform.anchoredPosition.y);
		}
		else if(_ItemID == 3)
		{
			_ItemDamageText.gameObject.SetActive(true);
			_ItemDamageText.text = "24h";
			_ItemButText.text = GetGainItemTimeText(_ItemID) + string.Empty;
			_ItemButText.rectTransform.anchoredPosition = new Vector2(12.0f,_ItemButText.rectTransform.anchoredPosition.y);
		}
        // Listener first, then interactability, so the button state reflects current userdata
        // right after setup.
        AddButtonOnClick();

        SetInteractable();
	}

    public void UpdateDiamondsItem()
    {
        if (_ItemID == 1)
        {
            // With uses left, the button is enabled only when a video ad is available, except in
            // edit-test mode where that check is skipped.
            if (userdata.currentfreeCount > 0)
            {
                _ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount;
                if (!GameController._instance.m_EditTest)
                {
                    _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                }
            }
            else
            {
                // Clamps a negative count to 0 and shows the refresh countdown from
                // freeRefreshTime instead of the count.
                userdata.currentfreeCount = 0;
                _ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime);
                _ItemButton.interactable = false;
            }
        }
    }

    public void UpdateTechnology()
    {
        if(_ItemID == 0)
        {
            _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
        }
    }

    /// <summary>
    /// 获取增益图
    /// </summary>
    private Sprite GetGainImage(int index)
    {
        // Unknown ids get null, which leaves _ItemImage without a sprite.
        switch(index)
        {
            case 0:
                return PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "AutoFire");
            case 1:
                return PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_3");
            case 2:
                return PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Destroy");
            case 3:
                return PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LeaveM");
        }
        return null; 
    }
	
	/// <summary>
    /// 技能按钮监听事件
    /// </summary>
    private void AddButtonOnClick()
    {
        // The click buys, then plays a glow. TECHNOLOGY_ButtonOnClick also calls ShowGlow at its
        // end, so one click can advance the glow twice while the button stays interactable.
        _ItemButton.onClick.AddListener(delegate ()
        {
            TECHNOLOGY_ButtonOnClick();
            ShowGlow();
        });
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    private void TECHNOLOGY_ButtonOnClick()
    {
        switch (_ItemID)
        {
            case 0:
                // Tutorial step 12 grants auto-fire without an ad, moves the tutorial counter to
                // 13 and notifies the guide.
                if(userdata.newPlayerIndexCount == 12)
                {
                    if (userdata.autoAtkTimeIndex < AutoShootTime.Length)
                    {
                        userdata.tapXSixTime += AutoShootTime[userdata.autoAtkTimeIndex];
                    }
                    _ItemDamageText.gameObject.SetActive(true);
                    _ItemDamageText.text = userdata.tapXSixTime + "s";
                    _ItemButton.interactable = false;
                    BulletManager.instance.StartAutoBulletPower();
                    userdata.newPlayerIndexCount++;
                    GameMain.instance._newPlayerGuide.MyCurrentClevel();
                    // Caps the index at the last entry (4), which is what makes the unchecked
                    // lookup in the ad callback below stay in range.
                    if (userdata.autoAtkTimeIndex < AutoShootTime.Length - 1)
                    {
                        userdata.autoAtkTimeIndex++;
                    }
                    SwitchText();
                }
                else
                {
                    // The first delegate runs after the video and grants the same auto-fire reward
                    // as the tutorial branch, without touching the tutorial counter.
                    SDKSupervisorDemo._ins.ShowADS(2, 2,
                        delegate ()
                        {
                            userdata.tapXSixTime += AutoShootTime[userdata.autoAtkTimeIndex];
                            _ItemDamageText.gameObject.SetActive(true);
                            _ItemDamageText.text = userdata.tapXSixTime + "s";
                            _ItemButton.interactable = false;
                            BulletManager.instance.StartAutoBulletPower();
                            if (userdata.autoAtkTimeIndex < AutoShootTime.Length - 1)
                            {
                                userdata.autoAtkTimeIndex++;
                            }
                            SwitchText();
                        },
                        delegate ()
                        {
                        },
                        delegate ()
                        {
                        }
                    );
                }

                // Analytics are skipped when the counter is 13, which includes the call right
                // after the tutorial grant.
                if (userdata.newPlayerIndexCount != 13)
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["AutomaticShootTechnology"]);
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_tec_autoatk_behave"]);
                }
                break;
            case 1:

                // Edit-test mode grants 10 gold over 3 s immediately, sets the 43200 s (12 h)
                // refresh and spends a free use; ShowADS below is still called afterward.
                if (GameController._instance.m_EditTest)
                {
                    GameMain.instance.uiMain.LerpUpGameGold(10, 3.0f);
                    GameMain.instance.worldRoot.StartDiamondsEffect(GameMain.instance.uiMain.m_AddADSDiamond, GameMain.instance.uiMain.m_StartPostion, GameMain.instance.uiMain.m_TopGameGold.transform.position); 

                    userdata.freeRefreshTime = 43200f;
                    userdata.currentfreeCount--;
                    _ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount;
                    if (userdata.currentfreeCount <= 0)
                    {
                        _ItemButton.interactable = false;
                    }
                }
                // On success the diamond amount is staged on uiMain (10) before AchieveReward, and
                // a free use is spent with a 12 h refresh.
                SDKSupervisorDemo._ins.ShowADS(2, 3, delegate ()
				{
					//给予奖赏
					GameMain.instance.uiMain.m_AddADSGold = 0.0f;
					GameMain.instance.uiMain.m_AddADSGoldIndex = 0;
					GameMain.instance.uiMain.m_AddADSDiamond = 10;
					GameMain.instance.uiMain.m_StartPostion = Vector3.zero;
					UnityADSClass.m_Instance.AchieveReward(1, false);
					userdata.freeRefreshTime = 43200f;
					userdata.currentfreeCount--;
				}, delegate ()
				{
				},
				delegate ()
				{
				});
				SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["DiamondTechnology"]);
				SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_tec_diamond_behave"]);
				break;
			case 2:
				// Price matches GetGainItemTimeText(2); the multiplier rises by 2 per purchase.
				if(userdata.gameGold >= 100)
				{
                    userdata.currentMultiple += 2;
					userdata.gameGold -= 100;
					GameMain.instance.uiMain.UpdateGameGold();
				}
				break;
			case 3:
				// Pays out 86400 s, one day, of earnings through GetFastCash.
				if(userdata.gameGold >= 80)
				{
                    GetFastCash(86400.0f);
					userdata.gameGold -= 80;
					GameMain.instance.uiMain.UpdateGameGold();
				}
				break;
		}
        // Every branch ends here, so affordability and the diamond icon are recomputed after each
        // purchase.
        SetInteractable();
        ShowGlow();
    }

    public void GetFastCash(float t)
    {
        // Payout is the damage statistic × 2 × t; for example, 5 per second over 86400 s gives
        // 864000 before conversion with totalDamageIndex.
        float heapsCoin = GameMain.instance.worldRoot.StatisticsBallDamage() * 2.0f * t;
        int HeapsCoinIndex = GameMain.instance.worldRoot.totalDamageIndex;
        heapsCoin = MathfExpand.AsForFloat(heapsCoin, HeapsCoinIndex);
        // The matching index is read from MathfExpand.MathfForIndex right after the call; ADD and
        // ADDIndex below follow the same pattern.
        HeapsCoinIndex = MathfExpand.MathfForIndex;
        GameMain.instance.worldRoot.StartGoldEffectOBJ(50, Vector2.zero, GameMain.instance.uiMain._AssetsImage.transform.position, true);
        // Runs before userdata.gold is changed, so the animation starts from the old amount.
        GameMain.instance.uiMain.LerpChangeGold(userdata.gold, userdata.goldIndex, heapsCoin, HeapsCoinIndex, 1.5f);
        userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, heapsCoin, HeapsCoinIndex);
        userdata.goldIndex = MathfExpand.ADDIndex;
        GameMain.instance.uiMain.UpDataBallItem();
    }

	/// <summary>
	/// 获取话费时间文本
	/// </summary>
    public int GetGainItemTimeText(int index)
    {
        switch (index)
        {
            case 2:
                return 100;
            case 3:
                return 80;
        }
        return 0;
    }

    /// <summary>
    /// Id 0 uses the suffix " Sec" here, unlike " sec." in InitItemText, and id 1 gets the fixed
    /// label "Get 4G".
    /// </summary>
    public void SwitchText()
    {
        _ItemNameText.text = GameMain.instance.GetGainName(_ItemID);
        if (_ItemID == 0)
        {
            if (GameMain.instance._CurrentGameLanguage == 0)
            {
                if (userdata.autoAtkTimeIndex < AutoShootTime.Length)
                {
                    _ItemButText.text = AutoShootTime[userdata.autoAtkTimeIndex] + " 秒";
                }
            }
            else
            {
                if (userdata.autoAtkTimeIndex < AutoShootTime.Length)
                {
                    _ItemButText.text = AutoShootTime[userdata.autoAtkTimeIndex] + " Sec";
                }
            }
        }
        else if (_ItemID == 1)
        {
            _ItemButText.text = "Get 4G";
        }
        else
        {
            _ItemButText.text = GetGainItemTimeText(_ItemID) + string.Empty;
        }
    }

    public void SwitchButtonPhoto(bool Isswitch = true)
    {
        if (SBT_NewPhoto != null)
        {
            SBT_NewPhoto.SwitchPhoto(Isswitch);
        }
    }

    /// <summary>
    /// Ignored on a disabled button; otherwise arms the 0.5 s hold timer that Update turns into
    /// repeated purchases.
    /// </summary>
    public void EventTirggerPointDown()
    {
        if (!_ItemButton.interactable)
        {
            return;
        }
        SetTimerTarget(0.5f);
        ShowGlow();
    }
	
	public void EventTirggerPointUp()
    {
        // Replaces any hold timer with a 1.5 s one in release mode, so Update stops buying.
        SetTimerTarget(1.5f, true);
    }
	
	public void SetTimerTarget(float target, bool downeffect = false)
    {
        m_Timer.SetTarget(target);
        m_Timer.Start();
        m_IsDownEffect = downeffect;
    }

    /// <summary>
    /// Id 1 returns at once because UpdateDiamondsItem manages its button.
    /// </summary>
    public void SetInteractable()
    {
        //判断点击是否为技能Item
        if (_ItemID < 2)
        {
            if (_ItemID == 1)
            {
                return; 
            }

            if (!_ItemButImage.gameObject.activeSelf)
            {
                _ItemButImage.gameObject.SetActive(true);
            }
            if (_ItemLevelUpImage.gameObject.activeSelf)
            {
                _ItemLevelUpImage.gameObject.SetActive(false);
            }
            if (!GameController._instance.m_EditTest)
            {
                // At tutorial step 12 the button is always enabled and tapXSixTime is reset to 0
                // before the free grant adds to it.
                if(userdata.newPlayerIndexCount == 12)
                {
                    userdata.tapXSixTime = 0.0f;
                    _ItemButton.interactable = true;
                }
                else
                {
                    _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                }
                
            }
            else
            {
                _ItemButton.interactable = true;
            }
        }
        else if (_ItemID == 2)
        {
            _ItemButImage.gameObject.SetActive(false);
            _ItemLevelUpImage.gameObject.SetActive(true);
            // Example: with 90 gameGold, id 2 (100) is disabled and shows HideDiamond, while id 3
            // (80) stays enabled with ShowDiamond.
            _ItemButton.interactable = userdata.gameGold >= GetGainItemTimeText(_ItemID);
            _DiamondSprite.sprite = !_ItemButton.interactable ? HideDiamond : ShowDiamond;
            _DiamondSprite.SetNativeSize();
            _ItemDamageText.text = GameMain.instance.GetGameLanguageText("Permanent");
            _ItemButText.text = GetGainItemTimeText(_ItemID) + string.Empty;
        }
        else if (_ItemID == 3)
        {
            _ItemButImage.gameObject.SetActive(false);
            _ItemLevelUpImage.gameObject.SetActive(true);
            _ItemButton.interactable = userdata.gameGold >= GetGainItemTimeText(_ItemID);
            _DiamondSprite.sprite = !_ItemButton.interactable ? HideDiamond : ShowDiamond;
            _DiamondSprite.SetNativeSize();
            _ItemDamageText.text = "24h";
            _ItemButText.text = GetGainItemTimeText(_ItemID) + string.Empty;
        }
    }

    public void SwitchGainDiamond()
    {
        if(_ItemID == 1)
        {
            SetInteractable();
        }
    }
	
	/// <summary>
	/// True shows the remaining auto-fire seconds truncated, so 150.7 becomes "150s"; false
	/// restores the button, hides the text and stops the auto bullet power.
	/// </summary>
	public void SwitchAutoAtk(bool IsShow)
	{
		if(_ItemID == 0)
		{
			if(IsShow)
			{
                _ItemButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
				_ItemDamageText.text = (int)userdata.tapXSixTime + "s";
			}
			else
			{
				SetInteractable();
				if(_ItemDamageText.gameObject.activeSelf)
				{
					_ItemDamageText.gameObject.SetActive(false);
				}
				BulletManager.instance.StopAutoMaxBulletPower();
			}
		}
	}

	
	/// <summary>
	/// 显示技能提升效果图
	/// </summary>
	public void ShowGlow()
	{
        // Glows play in turn, wrapping to the first after the last, and none play when the list is
        // empty or the button is disabled.
        if (_ItemGlowList.Count <= 0 || !_ItemButton.interactable)
        {
            return;
        }

        if (GlowListID >= _ItemGlowList.Count)
        {
            GlowListID = 0;
        }
        // Turning the object off and on restarts its Animator, and Play on layer 1 followed by
        // Update(0) applies the first frame immediately.
        _ItemGlowList[GlowListID].gameObject.SetActive(false);
        _ItemGlowList[GlowListID].gameObject.SetActive(true);
        _ItemGlowList[GlowListID].Play("ItemLevelUpButton_glow", 1);
        _ItemGlowList[GlowListID].Update(0);
        GlowListID += 1;
    }

    /// <summary>
    /// Hides every glow without moving GlowListID, so the next ShowGlow continues the rotation.
    /// </summary>
    public void HideGlow()
    {
        for(int a = 0; a < _ItemGlowList.Count; a++)
        {
            _ItemGlowList[a].gameObject.SetActive(false);
        }
    }
}
