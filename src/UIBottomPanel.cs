/*
 * Builds and runs one horizontal scrolling strip of rows, and the kind of rows depends on _ID:
 * gain boosts (0), balls (1), big balls (2), shop offers (3) or settings (4). Start calls InitItem
 * once. InitItem clones a prefab row into _Content for each index, fills it from the UserData
 * singleton and GameResInfo tables, attaches a click listener that captures that row's index, and
 * shifts the content by an offset based on item count. A click handler spends gold (a value plus
 * index pair handled by MathfExpand) or gameGold, asks WorldRoot to create or level up a ball, and
 * then reruns CheckBallItemButtonInfo or CheckBigBallItemButtonInfo, which restyle every row by
 * affordability and lock state. A ball or big-ball row flagged isVedioState sends its click to
 * RecoverButtonState, which offers a rewarded ad and grants several levels. UIMain fields such as
 * the free-diamond sprite and position are written here and read back later, so InitItem has to
 * run before FreeDiamondClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GameAnalyticsSDK;
using CommonWorkFlow;
using DG.Tweening;

/// <summary>
/// 底部面板的各种面板
/// </summary>

public class UIBottomPanel : MonoBehaviour
{
    //路径查询
    public const string FIND_PANELCONTENT_ROUTE_NAME = "Scroll View/Viewport/Content";

    //粒子效果
    public const string RES_UIBIGBALLEFFECT_PATH = "Prefabs/UIBigBallEffect/UIBigBallEffect_";
    //标记各个面板的
    [Header("Basic Attributes")]
    public int _ID;
    //容器
    public RectTransform _Content;
    public HorizontalLayoutGroup _HLG;
    public ContentSizeFitter _CSF;
    public ScrollRect _ScrollRect;
    //Item的多少
    private int _ItemCount;
    //子物体列表
    [Header("ItemList")]
    public List<UIBottomPanelItem> _GainItemList = new List<UIBottomPanelItem>();
    /// <summary>
    /// Each list holds the rows of one panel kind, and a row's position in it equals its item
    /// index. The click handlers and refresh loops index these lists by that item index, so the
    /// order of rows must not change after InitItem.
    /// </summary>
    public List<UIBottomPanelItem> _BallItemList = new List<UIBottomPanelItem>();
    public List<UIBottomPanelItem> _BigBallItemList = new List<UIBottomPanelItem>();
    public List<UIBottomPanelItem> _SettingList = new List<UIBottomPanelItem>();
    public List<UIPartitionItem> _PartitionItemList = new List<UIPartitionItem>();
    //Item宽度
    float _ItemWidth = 340;
    //分割组件的列表的位置
    private int[] _PartitionItemIndex = new int[] { 0, 7, 11};
    /// <summary>
    /// m_YellowColor and m_normalColor style a button the player can press, and m_ButtonDisColor
    /// greys out both the image and the text of one that cannot be pressed.
    /// </summary>
    [Header("ColorValue")]
    public Color m_YellowColor;
    public Color m_ButtonDisColor;
    public Color m_normalColor;
    [Header("Perfab")]
    public UIBottomPanelItem _GainItem;
    public UIBottomPanelItem _BallAndPrestigeItem;
    public UIBottomPanelItem _ShopAndSettingItem;
    public UIPartitionItem _PartitionItem;

    //图片的种类
    private Sprite _LevelUpImage;
    private Sprite _LockImage;
    private Sprite _UnLockImage;

    /// <summary>
    /// These references are cached in Awake. GameMain.instance must already hold uiMain and
    /// worldRoot when this component wakes.
    /// </summary>
    private UserData userdata;
    private UIMain _uIMain;
    private WorldRoot _worldRoot;

    /// <summary>
    /// Maps each of the four gain rows to its atlas sprite. Any other index gives null, so the row
    /// keeps no image.
    /// </summary>
    private Sprite GetGainImage(int index)
    {
        switch (index)
        {
            case 0:
                return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "AutoFire");
            case 1:
                return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_3");
            case 2:
                return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Destroy");
            case 3:
                return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LeaveM");
            default:
                return null;
        }
    }
    private Sprite GetBallImage(int index)
    {
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "Ball_" + index);
    }
    private Sprite GetBigBallImage(int index)
    {
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "BigBall_" + index);
    }
    private Sprite GetShopImage(int index)
    {

        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_" + index);
    }
    /// <summary>
    /// Settings row 1 takes the first shop sprite and not a Setting_ sprite. Every other index
    /// takes Setting_ followed by the index.
    /// </summary>
    private Sprite GetSettingImage(int index)
    {
        if (index == 1)
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_" + 0);
        }
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Setting_" + index);
    }
    private Sprite GetSettingLanguageImage(int index)
    {
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LanguageImage_" + index);
    }
    /// <summary>
    /// The audio-on icon is the same sprite as settings row 3 (Setting_3). Audio off switches to a
    /// separate closed icon.
    /// </summary>
    private Sprite GetAudioImage(bool onoff)
    {
        if (onoff)
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Setting_" + 3);
        }
        else
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "CloseAudioImage");
        }
    }
    /// <summary>
    /// With isTitle set, the call goes to GameMain's localized settings title. Otherwise only index
    /// 0 has a value, the fixed price label, and every other index falls through to "Null".
    /// </summary>
    private string GetSettingText(int index,bool isTitle=false)
    {
        if (isTitle)
        {
            return GameMain.instance.GetSettingTitleText(index);
        }
        else
        {
            if (index == 0)
            {
                return "2.99$";
            }
            
        }

        return "Null";
    }
    /// <summary>
    /// Gives the titles of the three shop section dividers in the same order as the divider
    /// positions in _PartitionItemIndex. Any index outside 0 to 2 gives "Null".
    /// </summary>
    private string GetPartitionText(int index)
    {
        switch (index)
        {
            case 0:
                return GameMain.instance.GetGameLanguageText("Currency");
            case 1:
                return GameMain.instance.GetGameLanguageText("Multipliers");
            case 2:
                return GameMain.instance.GetGameLanguageText("Timewarps");
            default:
                break;
        }
        return "Null";
    }


    private void Awake()
    {
        //获取items的Content
        if (_ScrollRect == null)
        {
            // These fallbacks only run when the inspector left the field empty. They expect a
            // "Scroll View" child and the content path below it, and Find would give null if that
            // hierarchy differs.
            _ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
        }
        if (_Content == null)
        {
            _Content = transform.Find(FIND_PANELCONTENT_ROUTE_NAME).GetComponent<RectTransform>();
        }
        //玩家信息
        userdata = UserData.instance;
        // These three button sprites are loaded once and shared by every row. The refresh methods
        // swap between them to show states such as level up, locked and ready to unlock.
        _LevelUpImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LevelUpImage");
        _LockImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LockImage");
        _UnLockImage = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "UnLockImage");

        _uIMain = GameMain.instance.uiMain;
        _worldRoot = GameMain.instance.worldRoot;
    }

    private void Start()
    {
        //初始化item
        InitItem();
    }

    /// <summary>
    /// OnEnable runs before Start the first time, so the row lists are still empty then and these
    /// loops do nothing. On later enables, it re-checks affordability each time the ball or
    /// big-ball panel is shown.
    /// </summary>
    private void OnEnable()
    {
        if(_ID == 1)
        {
            CheckBallItemButtonInfo();
        }
        else if(_ID == 2)
        {
            CheckBigBallItemButtonInfo();
        }
    }

    public void UpdateGainButtonInfo(bool on)
    {
       
    }

    /// <summary>
    /// 初始化item
    /// </summary>
    private void InitItem()
    {
        // Every panel except the ball panel (_ID 1) is moved to 4000 on each axis. The ball panel
        // is the only one left in view at start.
        if (_ID != 1)
        {
            transform.localPosition = Vector3.one * 4000;
        }

        // ReturnItemCount also stores the count in _ItemCount, which the centering step below
        // needs. For an _ID it does not know, the count stays at its default of 0, so no rows are
        // built.
        for (int itemIndex = 0; itemIndex < ReturnItemCount(); itemIndex++)
        {
            UIBottomPanelItem item=null;
            //获取
            if (ReturnID() == 0)
            {
                item = Instantiate(_GainItem, _Content.transform);
                item._ItemNameText.text = GameMain.instance.GetGainName(itemIndex);
                item._ItemImage.sprite = GetGainImage(itemIndex);
                // Gain row 0 is the auto-fire boost and row 1 is the ad reward of four diamonds.
                // Both show a fixed label and keep the active button look.
                if (itemIndex == 0)
                {
                    item._ItemDamageText.gameObject.SetActive(false);
                    item._ItemButText.text = "60 Sec.";
                    item.SwitchButtonPhoto(true);
                }
                else if (itemIndex == 1)
                {
                    item._ItemDamageText.text = "10 G";
                    item._ItemButText.text = "Get 4G";
                    item.SwitchButtonPhoto(true);
                }
                else if (itemIndex == 2)
                {
                    item._ItemDamageText.gameObject.SetActive(true);
                    // The percentage is twice the stored level. For example, DestoryProfitLevel 5
                    // shows "10%".
                    item._ItemDamageText.text = 2 * userdata.DestoryProfitLevel + "%";
                    // The number GetGainItemTimeText returns is used as the label here.
                    // TECHNOLOGY_ButtonOnClick also subtracts that same number from gameGold, so
                    // the label and the charge always match.
                    item._ItemButText.text = item.GetGainItemTimeText(itemIndex) + string.Empty;
                }
                else if (itemIndex == 3)
                {
                    item._ItemDamageText.gameObject.SetActive(true);
                    item._ItemDamageText.text = 2 * userdata.OfflineRevenueLevel + "%";
                    item._ItemButText.text = item.GetGainItemTimeText(itemIndex) + string.Empty;
                }
                AddGainItemButtonOnClick(item, itemIndex);
                _GainItemList.Add(item);
            }
            else if (ReturnID() == 1)
            {

                item = Instantiate(_BallAndPrestigeItem, _Content.transform);

                if (_ID == 1)
                {
                    item._TypeID = _ID;
                    item._ItemImage.sprite = GetBallImage(itemIndex);
                    item._ItemNameText.text = GameMain.instance.GetBallName(itemIndex,false);
                    item._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[itemIndex],userdata.currentBallCostIndex[itemIndex]);
                    item._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[itemIndex],userdata.currentBallDamageIndex[itemIndex]);
                    item._ItemLevelText.text = "Level" + userdata.currentBallLevel[itemIndex];

                    // Ball 1 at level 1 shows an overlay hint only while no big ball has been
                    // bought (bigBallCount 0). unlockBall[i] true means the ball is not bought
                    // yet, and then the hint reads "Tap Here". Once it is bought, the hint reads
                    // "Touch To\nUpgrade".
                    if (itemIndex == 1 && userdata.currentBallLevel[itemIndex] == 1)
                    {
                        if(userdata.bigBallCount == 0)
                        {
                            item._FreeImage.color = HexColor.HexToColor("0593FFFF");
                            item._FreeMask.SetActive(true);
                            item._FreeText.text = (userdata.unlockBall[itemIndex] == false) ? "Touch To\nUpgrade" : "Tap Here";
                            item._FreeImage.color = (userdata.unlockBall[itemIndex] == false) ? HexColor.HexToColor("0593FFFF") : HexColor.HexToColor("E2583DFF");
                        }
                        else
                        {
                            item._FreeMask.SetActive(false);
                        }
                    }

                    // A ball that is already bought shows its level and the row's starting damage
                    // color.
                    if (userdata.unlockBall[itemIndex] == false)
                    {
                        item._ItemLevelText.gameObject.SetActive(true);
                        item._ItemDamageText.color = item._StartColor;
                    }

                    // Row 0 is the tapping ball. While the six-times boost has time left
                    // (tapXSixTime > 0), it shows damage multiplied by six.
                    if(itemIndex == 0)
                    {
                        RectTransform rt = item._ItemImage.GetComponent<RectTransform>();
                        rt.sizeDelta = new Vector2(65, rt.sizeDelta.y);
                        if(userdata.tapXSixTime > 0)
                        {
                            item._ItemDamageText.color = m_YellowColor;
                            item._ItemButText.color = m_normalColor;

                            // The index is worked out from the multiplied value before AsFloat
                            // rescales it, so the displayed pair keeps the same magnitude. For
                            // example, with a damage of 3, the value 18 is passed to GetIndex.
                            float damage = (userdata.tapXSixTime <= 0) ? userdata.currentBallDamage[itemIndex] : userdata.currentBallDamage[itemIndex] * 6;
                            int index = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[itemIndex]);
                            damage = MathfExpand.AsFloat(damage);

                            item._ItemDamageText.text = GameMain.instance.GetCompanyStr(damage, index);
                        }
                        item.SwitchButtonPhoto(false);
                    }

                    //集合按钮点击
                    AddBallItemButtonOnClick(item, itemIndex);
                    _BallItemList.Add(item);
                }
                else
                {
                    item._TypeID = _ID;
                    item._ItemImage.sprite = GetBigBallImage(itemIndex);
                    // The particle effect prefab is optional. A row only gets one when a prefab
                    // with that index suffix exists under Resources.
                    if (Resources.Load<GameObject>(RES_UIBIGBALLEFFECT_PATH + itemIndex) != null)
                    {
                        Instantiate(Resources.Load<GameObject>(RES_UIBIGBALLEFFECT_PATH + itemIndex), item._ItemImage.transform);
                    }
                    item._ItemNameText.text = GameMain.instance.GetBallName(itemIndex,true);
                    item._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[itemIndex];
                    item._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[itemIndex], userdata.currentBigBallDamageIndex[itemIndex]);
                    // unlockBigBall true means the big ball is not bought yet. Its button then
                    // shows the required level and the lock look.
                    if (userdata.unlockBigBall[itemIndex])
                    {
                        // The button is only disabled while the player level is below needlevel -
                        // 1. For example, with needlevel 10, levels up to 8 are disabled and level
                        // 9 stays pressable. CheckBigBallItemButtonInfo later disables level 9
                        // too, because it asks for level > needlevel - 1.
                        if(userdata.level < GameResInfo.instance.BigBallBodyData[itemIndex].needlevel - 1)
                        {
                            item._ItemButton.interactable = false;
                        }
                        item._ItemButText.text = "lv" + GameResInfo.instance.BigBallBodyData[itemIndex].needlevel.ToString();
                        item._ItemButImage.sprite = _LockImage;
                        item._ItemButImage.color = m_ButtonDisColor;
                        item._ItemButText.color = m_ButtonDisColor;
                        item.SwitchButtonPhoto(false);
                    }
                    else
                    {
                        item._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[itemIndex], userdata.currentBigBallCostIndex[itemIndex]);
                        item._ItemButImage.sprite = _LevelUpImage;
                        item._ItemButImage.color = m_YellowColor;
                        item._ItemButText.color = m_normalColor;
                        item._ItemLevelText.gameObject.SetActive(true);
                        item._ItemDamageText.color = item._StartColor;
                        item.SwitchButtonPhoto(true);
                    }
                    AddPrestigeItemButtonOnClick(item, itemIndex);
                    _BigBallItemList.Add(item);
                }
            }
            else if (ReturnID() == 2)
            {
                //如果是商店栏则插入PartitionItem
                if (_ID == 3)
                {
                    //如果是列表群
                    for (int insertIndex = 0; insertIndex < _PartitionItemIndex.Length; insertIndex++)
                    {
                        // On the shop panel, a divider is cloned just before rows 0, 7 and 11.
                        // Combined with the index ranges in ShopItemButtonOnClick, this gives
                        // sections 0–6 (paid purchases), 7–10 (multipliers) and 11–14 (timewarps).
                        // _ItemCount stays at 15 and does not count the three dividers.
                        if (itemIndex == _PartitionItemIndex[insertIndex])
                        {
                            UIPartitionItem _PI = Instantiate(_PartitionItem, _Content.transform);

                            // insertIndex is the position within _PartitionItemIndex and not the
                            // item index. That is why it matches the 0 to 2 keys in
                            // GetPartitionText.
                            _PI.m_PartitionText.text = GetPartitionText(insertIndex);
                            _PartitionItemList.Add(_PI);
                        }
                    }
                    //itemIndex本身不用+1 因为设置栏和商店要多一个所以索引刚好多了1 因为在中间插入了一个设置面板
                }

                item = Instantiate(_ShopAndSettingItem, _Content.transform);
                //如果是商店界面
                if (_ID == 3)
                {
                    // Shop rows index GameResInfo.ShopInfo directly, so that table needs at least
                    // 15 entries.
                    item._ItemImage.sprite = GetShopImage(itemIndex);
                    item._ItemNameText.text = GameResInfo.instance.ShopInfo[itemIndex].content;
                    item._ItemButText.text = GameResInfo.instance.ShopInfo[itemIndex].pricetext.ToString();

                    AddShopItemButtonOnClick(item, itemIndex);
                }
                // 如果是设置界面
                else
                {
                    item._ItemNameText.text = GameMain.instance.GetSettingTitleText(itemIndex);

                    //根据index插入单个数据
                    switch (itemIndex)
                    {
                        //广告
                        case 0:
                            item._ItemButText.text = "2.99$";
                            // Once ads have been removed, the button for row 0 is disabled for
                            // good.
                            if (userdata.removeADS == true)
                            {
                                item._ItemButton.interactable = false;
                            }
                            break;
                        //奖励广告
                        case 1:
                            {
                                // The prefab's original button color, sprite and position are
                                // saved on UIMain before any of them change. FreeDiamondClose and
                                // the refill path use these saved values to restore or offset the
                                // icon.
                                _uIMain.m_Beige = item._ItemButImage.color;
                                _uIMain.m_FreeDStartImage = item._ItemButImage.sprite;
                                _uIMain.m_FreeDStartPos = item._ItemButImage.rectTransform.anchoredPosition;
                                item._ItemButImage.gameObject.SetActive(true);
                                item._ItemButText.alignment = TextAnchor.MiddleRight;
                                item._ItemButText.fontSize = 45;
                                // While free claims remain, the row shows the original icon and
                                // "current/total". For example, with 2 of 3 left it shows "2/3  ".
                                // Otherwise it shows a grey countdown icon and the time left until
                                // the refresh.
                                if (userdata.currentfreeCount > 0)
                                {
                                    item._ItemButImage.color = Color.white;
                                    item._ItemButImage.sprite = _uIMain.m_FreeDStartImage;
                                    item._ItemButImage.rectTransform.anchoredPosition = _uIMain.m_FreeDStartPos;
                                    item._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 100);
                                    item._ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount + "  ";
                                }
                                else
                                {
                                    item._ItemButImage.color = Color.gray;
                                    item._ItemButImage.sprite = _uIMain.m_FreerChangeImage;
                                    // The position is reset to the saved start before the offset
                                    // is added. This way, building the row again or calling
                                    // FreeDiamondClose again does not add the offset twice.
                                    item._ItemButImage.rectTransform.anchoredPosition = _uIMain.m_FreeDStartPos;
                                    item._ItemButImage.rectTransform.anchoredPosition += _uIMain.m_FreeDOffset;
                                    item._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 80);
                                    item._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
                                }
                                // The button can only be pressed when at least one claim is left
                                // and the SDK reports that a video ad is available.
                                item._ItemButton.interactable = (userdata.currentfreeCount >= 1) ? SDKSupervisorDemo._ins.HasVideoADS : false;
                            }
                            break;
                        //任务
                        case 2:
                            item._ItemButText.text = "MISSION";
                            item._ItemNameText.text = "MISSION";
                            item._ItemButton.gameObject.SetActive(true);
                            item._DropDown.gameObject.SetActive(false);
                            break;
                        //音效
                        case 3:
                            {
                                item._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                                item._ItemImage.sprite = GetAudioImage(userdata.audio);
                                Vector3 pos = Vector3.zero;
                                // With sound off, the icon is moved 30 units to the left.
                                // SetNativeSize is called after the sprite change, so the image
                                // takes the new sprite's size.
                                if (userdata.audio == false)
                                {
                                    pos = new Vector3(-30, 0, 0);
                                }
                                item._ItemImage.transform.localPosition = pos;
                                item._ItemImage.SetNativeSize();
                                break;
                            }
                        //隐私协议
                        case 4:
                            item._ItemImage.sprite = GetSettingImage(itemIndex);
                            item._ItemButText.text = GameMain.instance.GetGameLanguageText("Check");
                            item._ItemNameText.text = GameMain.instance.GetGameLanguageText("Privacy");
                            break;

                        default:
                            break;
                    }
                    // Only settings rows 3 (audio) and 4 (privacy) stay visible. Rows 0 to 2 are
                    // still built, configured and kept in _SettingList, so code that uses indexes
                    // 1 and 2 still finds them.
                    if (itemIndex > 4 || itemIndex < 3)
                    {
                        item.gameObject.SetActive(false);
                    }
                    AddSettingItemButtonOnClick(item, itemIndex);

                    _SettingList.Add(item);
                }
            }

            //标记ID
            item._ItemID = itemIndex;
            // InitItem never assigns _TypeID for gain, shop or settings rows. So whether
            // SetGainInteractable runs here depends on the value the prefab holds.
            if (item._TypeID == 0)
            {
                item.SetGainInteractable();
            }
        }

        //更新按钮状态
        CheckBallItemButtonInfo();

        //位置居中
        float _ContentPosX = ((_ItemCount - _uIMain._BottomPanelBody.rect.width / _ItemWidth)/2)*_ItemWidth;
        // The offset is (item count − visible slots) / 2 × 340. For example, 5 rows with a bottom
        // panel body 1020 wide give (5 − 3) / 2 × 340 = 340.
        _Content.anchoredPosition = new Vector2(_ContentPosX,_Content.anchoredPosition.y);
    }

    public void AddGainItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        // The listener captures the method parameter index, so each row keeps its own value.
        item._ItemButton.onClick.AddListener(delegate () {
            TECHNOLOGY_ButtonOnClick(item, index);
        });
    }

    /// <summary>
    /// Refreshes the gain rows after row 0. Row 0 (auto-fire) is skipped, because its button is
    /// disabled when the boost starts.
    /// </summary>
    public void ReGainSet()
    {
        for (int i = 0; i < _GainItemList.Count; i++)
        {
            if (i != 0)
            {
                _GainItemList[i].SetGainInteractable();
            }
        }
    }

    private void TECHNOLOGY_ButtonOnClick(UIBottomPanelItem item, int index)
    {
        switch (index)
        {
            case 0:
                {
                    // With m_EditTest on, the boost starts at once, and then the guide or ad
                    // branch below still runs.
                    if (GameController._instance.m_EditTest == true)
                    {
                        userdata.tapXSixTime = 60;
                        item._ItemDamageText.gameObject.SetActive(true);
                        item._ItemDamageText.text = userdata.tapXSixTime + "s";
                        item._ItemButton.interactable = false;
                        BulletManager.instance.StartAutoBulletPower();
                    }
                    // Guide step 12 gives the boost without an ad and moves the guide to the next
                    // step. Every other case shows a rewarded ad and starts the boost in its first
                    // callback.
                    if (userdata.newPlayerIndexCount == 12)
                    {
                        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_08"]);
                        userdata.tapXSixTime = 60;
                        item._ItemDamageText.gameObject.SetActive(true);
                        item._ItemDamageText.text = userdata.tapXSixTime + "s";
                        item._ItemButton.interactable = false;
                        BulletManager.instance.StartAutoBulletPower();
                        userdata.newPlayerIndexCount++;
                        GameMain.instance._newPlayerGuide.MyCurrentClevel();
                    }
                    else
                    {
                        SDKSupervisorDemo._ins.ShowADS(2, 2, delegate
                        {
                            // The boost lasts 60 seconds, the button stays disabled, and
                            // BulletManager starts automatic firing.
                            userdata.tapXSixTime = 60;
                            item._ItemDamageText.gameObject.SetActive(true);
                            item._ItemDamageText.text = userdata.tapXSixTime + "s";
                            item._ItemButton.interactable = false;
                            BulletManager.instance.StartAutoBulletPower();
                        }, delegate { }, delegate { });
                    }
                   
                    // These analytics events are sent as soon as the button is clicked, whether or
                    // not the ad ends up giving the reward.
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["AutomaticShootTechnology"]);
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_tec_autoatk_behave"]);
                    break;
                }
            case 1:
                {
                    SDKSupervisorDemo._ins.ShowADS(2, 3,delegate 
                    {
                        // The four-diamond reward is set on UIMain, with gold zeroed and the start
                        // position at the origin, before AchieveReward(1, false) is called. This
                        // matches the "Get 4G" label.
                        _uIMain.m_AddADSGold = 0f;
                        _uIMain.m_AddADSGoldIndex = 0;
                        _uIMain.m_AddADSDiamond = 4;
                        _uIMain.m_StartPostion = Vector3.zero;
                        UnityADSClass.m_Instance.AchieveReward(1, false);
                    }, delegate { }, delegate { });
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["DiamondTechnology"]);
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["click_tec_diamond_behave"]);
                }
                break;
            case 2:
                {
                    // The upgrade costs what GetGainItemTimeText returns. The level goes up before
                    // SetGainInteractable, so the row's state is checked again at the new level.
                    userdata.gameGold -= item.GetGainItemTimeText(index);

                    userdata.DestoryProfitLevel++;
                    item.SetGainInteractable();

                    _uIMain.UpdateGameGold();

                    // Buying the profit upgrade can also satisfy guide condition 8.
                    GameMain.instance._newPlayerGuide.GuideCondition(8);
                    break;
                }
            case 3:
                {
                    userdata.gameGold -= item.GetGainItemTimeText(index);

                    userdata.OfflineRevenueLevel++;
                    item.SetGainInteractable();

                    _uIMain.UpdateGameGold();
                    break;
                }
        }
        // The glow plays for every index, including ad rows where the reward has not arrived yet.
        item.ShowGlow();
    }
    public void GaninItemButtonOnClick(int index)
    {

    }
    public void ChangeClickItemColor(Color color)
    {
        float damage = (userdata.tapXSixTime <= 0) ? userdata.currentBallDamage[0] : userdata.currentBallDamage[0] * 6;
        int index = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[0]);
        damage = MathfExpand.AsFloat(damage);
    }
    
    /// <summary>
    /// 添加银子球按钮侦听事件
    /// </summary>
    private void AddBallItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        // A click first runs the purchase or upgrade, then refreshes ball 1's hint overlay from
        // the updated level and bigBallCount. While the tutorial is active, buying ball 1 or ball
        // 2 reports guide condition 0 or 4.
        item._ItemButton.onClick.AddListener(delegate () {
            BallItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        if (index == 1 && userdata.currentBallLevel[index] == 1)
            {
                if (userdata.bigBallCount == 0)
                {
                    Debug.LogError("@@@@__0_");
                    item._FreeImage.color = HexColor.HexToColor("E2583DFF");
                    item._FreeMask.SetActive(true);
                    item._FreeText.text = (userdata.unlockBall[index] == false) ? "Touch To\nUpgrade" : "Tap Here";
                    item._FreeImage.color = (userdata.unlockBall[index] == false) ? HexColor.HexToColor("0593FFFF") : HexColor.HexToColor("E2583DFF");
                }
                else
                {
                    item._FreeMask.SetActive(false);
                }
            }
            if(userdata.IsGuideState == true)
            {
                if(index == 1)
                {
                    GameMain.instance._newPlayerGuide.GuideCondition(0);
                }
                if(index == 2)
                {
                    GameMain.instance._newPlayerGuide.GuideCondition(4);
                }
            }

        });
    }

    /// <summary>
    /// Handles a click on a row flagged isVedioState. It returns true so the caller skips the
    /// normal purchase, and false when the row is not flagged or typeID is neither 1 nor 2. The ad
    /// reward calls BallLevelUp or BigBallLevelUp level times on userdata.currentBallItem._ItemID,
    /// which may differ from index. For example, balls pass 5 and get five levels for one ad.
    /// </summary>
    private bool RecoverButtonState(int index,int level, int typeID)
    {
        if (typeID == 1)
        {
            {
                if (_BallItemList[index].isVedioState == true)
                {
                    if (GameController._instance.m_EditTest == true)
                    {
                        _BallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                        for (int i = 0; i < level; i++)
                        {
                            _worldRoot.BallLevelUp(userdata.currentBallItem._ItemID);
                        }
                        UpdateBallItemInfo();
                    }

                    // The first callback grants the levels and clears both video flags. The second
                    // only clears the flags. ChangeButtonState below runs right away, without
                    // waiting for either callback.
                    SDKSupervisorDemo._ins.ShowADS(2, 2, delegate
                    {
                        _BallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                        for (int i = 0; i < level; i++)
                        {
                            _worldRoot.BallLevelUp(userdata.currentBallItem._ItemID);
                        }
                        UpdateBallItemInfo();
                    }, delegate
                    {
                        _BallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                    }, delegate { });

                    // ChangeButtonState is called with state 0 on the current ball item right
                    // after the ad request. It uses that item's own ID and type.
                    userdata.currentBallItem.ChangeButtonState(0, userdata.currentBallItem._ItemID, userdata.currentBallItem._TypeID, true);

                    return true;
                }
            }
        }
        else if (typeID == 2)
        {
            {
                if (_BigBallItemList[index].isVedioState == true)
                {
                    if (GameController._instance.m_EditTest == true)
                    {
                        _BigBallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                        for (int i = 0; i < level; i++)
                        {
                            _worldRoot.BigBallLevelUp(userdata.currentBallItem._ItemID);
                        }
                        UpdatePrestigeItemComponent(userdata.currentBallItem._ItemID);
                    }

                    // This is the same flow for big balls. The ad grants one level, and the row is
                    // restyled through UpdatePrestigeItemComponent and not UpdateBallItemInfo.
                    SDKSupervisorDemo._ins.ShowADS(2, 2,delegate 
                    {
                        _BigBallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                        for (int i = 0; i < level; i++)
                        {
                            _worldRoot.BigBallLevelUp(userdata.currentBallItem._ItemID);
                        }
                        UpdatePrestigeItemComponent(userdata.currentBallItem._ItemID);
                    }, delegate
                    {
                        _BigBallItemList[index].isVedioState = false;
                        userdata.currentBallItem.isVedioState = false;
                    }, delegate { });

                    userdata.currentBallItem.ChangeButtonState(0, userdata.currentBallItem._ItemID, userdata.currentBallItem._TypeID, true);

                    return true;
                }
            }
        }
        return false;
    }
    

    public void BallItemButtonOnClick(int index)
    {
        // Only the video path applies while the row is flagged and a current item exists whose
        // UnPress is true. If RecoverButtonState returns false, the normal purchase goes ahead.
        if(_BallItemList[index].isVedioState == true && userdata.currentBallItem != null && userdata.currentBallItem.UnPress == true)
        {
            if(RecoverButtonState(index,5,1))
            {
                return;
            }
        }


        // Compare returns true when the gold pair can cover the cost pair. Otherwise nothing is
        // bought, but the refresh at the end still runs.
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[index], userdata.currentBallCostIndex[index]))
        {
            // SUB writes the new index to MathfExpand.MathfSUBIndex. CheckNum is still given the
            // old goldIndex, so goldIndex has to be assigned last.
            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.MathfSUBIndex;

            // unlockBall true means this ball has not been bought yet. The first purchase creates
            // the ball, and later purchases level it up.
            if (userdata.unlockBall[index])
            {
                // For ball 0, the method returns here after the gold is taken. It skips the
                // achievement counter, CheckBallItemButtonInfo and UpdateTopPanelInfo below.
                if (index == 0)
                {
                    return;
                }
                //创建新的
                BallBody Temp = Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
                // The new ball is placed under WorldRoot's ball container. Its starting stats come
                // from GameResInfo.BallBodyData[index].
                Temp.transform.parent = _worldRoot._BallList.transform;
                //图片和id
                Temp._Sprite.sprite = GetBallImage(index);
                Temp._BallID = index;
                //初始数据
                Temp._Force = GameResInfo.instance.BallBodyData[index].speed;
                Temp._Damage = GameResInfo.instance.BallBodyData[index].damage;
                Temp._DamageIndex = GameResInfo.instance.BallBodyData[index].damageindex;
                Temp._Cost = GameResInfo.instance.BallBodyData[index].cost;
                Temp._CostIndex = GameResInfo.instance.BallBodyData[index].costindex;
                Temp.UpdateBallInfo();

                // The ball is stored in its slot in the world's list, and its stats are copied
                // into UserData so the row labels and the save use them.
                _worldRoot._CurrentBallList[index] = Temp;

                //保存
                userdata.currentBallDamage[index] = Temp._Damage;
                userdata.currentBallDamageIndex[index] = Temp._DamageIndex;
                userdata.currentBallCost[index] = Temp._Cost;
                userdata.currentBallCostIndex[index] = Temp._CostIndex;
                //解锁开关
                userdata.unlockBall[index] = false;

                //刷新显示样式

                _BallItemList[index]._ItemButImage.sprite = _LevelUpImage;
                _BallItemList[index]._ItemButImage.color = m_YellowColor;
                _BallItemList[index]._ItemButText.color = m_normalColor;
                _BallItemList[index].SwitchButtonPhoto(true);
                _BallItemList[index]._ItemLevelText.gameObject.SetActive(true);
                _BallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
                _BallItemList[index]._ItemDamageText.color = _BallItemList[index]._StartColor;
                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
                _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);

                // The save is started straight after the unlock, so the purchase is written even
                // if no level-up follows.
                UserData.instance.SaveAsync();

            }
            else
            {
                //升级
                BallItemLevelUp(index);
            }
            
            // Achievement 2 counts every successful purchase. When its mission is complete, the
            // gift light is switched on.
            UserData.instance.PlayerAchieveDataList[2].AddCounter(0, 0);
            if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
            {
                GameMain.instance.uiMain.SwitchGiftLight(true);
            }
        }

        CheckBallItemButtonInfo();
        _uIMain.UpdateTopPanelInfo();
    }

    /// <summary>
    /// 银子球升级
    /// </summary>
    public void BallItemLevelUp(int index)
    {
        // With m_EditTest on, each upgrade of ball 1 adds 500 to gold at the current index before
        // the level-up.
        if (GameController._instance.m_EditTest == true)
        {
            if (index == 1)
            {
                userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, 500f, userdata.goldIndex);
                userdata.goldIndex = MathfExpand.ADDIndex;
                userdata.SaveAsync();
            }
        }

        // BallLevelUp runs first, and the labels below read UserData after it. Called through
        // BallItemButtonOnClick, the achievement counter is incremented here and again in the
        // caller.
        _worldRoot.BallLevelUp(index);
        _BallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
        //岁index不同而变化
        if (index == 0)
        {
            if (userdata.tapXSixTime > 0)
            {
                // As in InitItem, row 0 shows six times the damage while the boost is running.
                float damage = userdata.currentBallDamage[index] * 6;
                int damageIndex = MathfExpand.GetIndex(damage, userdata.currentBallDamageIndex[index]);
                damage = MathfExpand.AsFloat(damage);

                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(damage, damageIndex);
            }
            else
            {
                _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
            }

            _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
        }
        else
        {
            _BallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
            _BallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[index], userdata.currentBallCostIndex[index]);
        }
        

        // Ball 1 shows the "Touch To\nUpgrade" hint only at level 1 with no big balls. At any
        // other level the overlay is hidden.
        if (index == 1)
        {
            if (userdata.currentBallLevel[index] == 1)
            {
                if (userdata.bigBallCount == 0)
                {
                    _BallItemList[index]._FreeImage.color = HexColor.HexToColor("E2583DFF");
                    _BallItemList[index]._FreeMask.SetActive(true);
                    _BallItemList[index]._FreeText.text = "Touch To\nUpgrade";
                }
            }
            else
            {
                _BallItemList[index]._FreeMask.SetActive(false);
            }
        }

        UserData.instance.PlayerAchieveDataList[2].AddCounter(0, 0);
        if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
        {
            GameMain.instance.uiMain.SwitchGiftLight(true);
        }
    }

    /// <summary>
    /// 检查按钮2开启
    /// </summary>
    public void CheckBallItemButtonInfo()
    {
        // Restyles every ball row from two facts: whether gold covers the row's cost, and whether
        // the ball is bought (unlockBall false) or still locked. A row that is not affordable only
        // gets disabled when its button is currently interactable. In that case it stays enabled
        // if it is the current item waiting on a video.
        for (int itemIndex = 0; itemIndex < _BallItemList.Count; itemIndex++)
        {
            //如果金币还能买银子球就可以买也就是没解锁的时候
            if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[itemIndex], userdata.currentBallCostIndex[itemIndex]))
            {
                if (_BallItemList[itemIndex]._ItemButton.interactable == false)
                {
                    _BallItemList[itemIndex]._ItemButton.interactable = true;
                }

                // An affordable locked ball shows the unlock sprite. An affordable bought ball
                // shows the level-up sprite.
                if (userdata.unlockBall[itemIndex]) _BallItemList[itemIndex]._ItemButImage.sprite = _UnLockImage;
                else
                {
                    _BallItemList[itemIndex]._ItemButImage.sprite = _LevelUpImage;
                    _BallItemList[itemIndex].SwitchButtonPhoto(true);
                }

                _BallItemList[itemIndex]._ItemButImage.color = m_YellowColor;
                _BallItemList[itemIndex]._ItemButText.color = m_normalColor;
            }
            else
            {
                if (_BallItemList[itemIndex]._ItemButton.interactable == true)
                {
                    _BallItemList[itemIndex]._ItemButton.interactable = false;
                    if (userdata.currentBallItem != null && userdata.currentBallItem.isVedioState == true && userdata.currentBallItem._ItemID == itemIndex)
                    {
                        _BallItemList[itemIndex]._ItemButton.interactable = true;
                    }
                }

                if (userdata.unlockBall[itemIndex])
                {
                    _BallItemList[itemIndex]._ItemButImage.sprite = _LockImage;
                    _BallItemList[itemIndex]._ItemButImage.color = m_ButtonDisColor;
                    _BallItemList[itemIndex]._ItemButText.color = m_ButtonDisColor;
                    _BallItemList[itemIndex].SwitchButtonPhoto(false);
                }
                else
                {
                    _BallItemList[itemIndex]._ItemButImage.sprite = _LevelUpImage;
                    _BallItemList[itemIndex]._ItemButImage.color = m_ButtonDisColor;
                    _BallItemList[itemIndex]._ItemButText.color = m_ButtonDisColor;
                    _BallItemList[itemIndex].SwitchButtonPhoto(true);
                }
            }
        }
    }

    /// <summary>
    /// 添加银子球按钮侦听事件
    /// </summary>
    public void AddPrestigeItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        // On guide step 14, clicking big ball 0 ends the tutorial. The step is set to 16 and the
        // guide is hidden before the normal click runs.
        item._ItemButton.onClick.AddListener(delegate () {
            if (userdata.IsGuideState == true)
            {
                if (index == 0 && userdata.newPlayerIndexCount == 14)
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_10"]);
                    userdata.newPlayerIndexCount = 16;
                    GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
                    userdata.IsGuideState = false;
                }
            }
            PrestigeItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    public void PrestigeItemButtonOnClick(int index)
    {
        // Big-ball rows in video state take the ad path and gain one level per ad.
        if(_BigBallItemList[index].isVedioState == true && userdata.currentBallItem != null && userdata.currentBallItem.UnPress == true)
        {
            if(RecoverButtonState(index,1,2))
            {
                return;
            }
        }


        // A locked big ball only opens the confirmation panel once the player level reaches
        // needlevel. The index is set on the panel after it is switched on.
        if (userdata.level >= GameResInfo.instance.BigBallBodyData[index].needlevel && userdata.unlockBigBall[index])
        {
            _uIMain.SwitchPerstigeTipsPanel(true);
            _uIMain._PerstigeTipsPanel.m_Index = index;
        }
        // Only a big ball that is already bought (unlockBigBall false) and affordable is paid for
        // and levelled here. Locked ones never get past the panel above.
        if (!userdata.unlockBigBall[index] && MathfExpand.Compare(userdata.gold,userdata.goldIndex,userdata.currentBigBallCost[index],userdata.currentBigBallCostIndex[index]))
        {
            userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);
            userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.MathfSUBIndex;

            PrestigeItemLevelUp(index);
        }

        CheckBigBallItemButtonInfo();
        _uIMain.UpdateTopPanelInfo();
    }

    /// <summary>
    /// 银子球升级
    /// </summary>
    public void UpdatePrestigeItemComponent(int index)
    {
        // Restyles one big-ball row as bought: level-up sprite, level label and starting damage
        // color. The button is enabled and colored only when gold covers the next cost.
        _BigBallItemList[index]._ItemButImage.sprite = _LevelUpImage;
        _BigBallItemList[index].SwitchButtonPhoto(true);
        if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]))
        {
            _BigBallItemList[index]._ItemButton.interactable = true;
            _BigBallItemList[index]._ItemButImage.color = m_YellowColor;
            _BigBallItemList[index]._ItemButText.color = m_normalColor;
        }
        else
        {
            _BigBallItemList[index]._ItemButton.interactable = false;
            _BigBallItemList[index]._ItemButImage.color = m_ButtonDisColor;
            _BigBallItemList[index]._ItemButText.color = m_ButtonDisColor;
        }

        _BigBallItemList[index]._ItemLevelText.gameObject.SetActive(true);
        _BigBallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
        _BigBallItemList[index]._ItemDamageText.color = _BigBallItemList[index]._StartColor;
        _BigBallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index]);
        _BigBallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);

        UserData.instance.PlayerAchieveDataList[2].AddCounter(0, 0);
        if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
        {
            GameMain.instance.uiMain.SwitchGiftLight(true);
        }
    }

    /// <summary>
    /// 银子球升级
    /// </summary>
    public void PrestigeItemLevelUp(int index)
    {
        // BigBallLevelUp updates the big ball's level, damage and cost. The labels are then
        // refilled from UserData.
        _worldRoot.BigBallLevelUp(index);
        _BigBallItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
        _BigBallItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index]);
        _BigBallItemList[index]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index]);

        UserData.instance.PlayerAchieveDataList[2].AddCounter(0, 0);
        if (UserData.instance.PlayerAchieveDataList[2].MissionComplete())
        {
            GameMain.instance.uiMain.SwitchGiftLight(true);
        }
    }

    /// <summary>
    /// 检查按钮3开启
    /// </summary>
    public void CheckBigBallItemButtonInfo()
    {
        // For bought big balls, Compare is called as (cost, gold). This is the reverse of the
        // purchase check, so a true result here disables the button. The current video-state item
        // stays pressable.
        for (int itemIndex = 0; itemIndex < _BigBallItemList.Count; itemIndex++)
        {
            if (userdata.unlockBigBall[itemIndex] == false)
            {
                _BigBallItemList[itemIndex]._ItemButImage.sprite = _LevelUpImage;
                _BigBallItemList[itemIndex].SwitchButtonPhoto(true);
                if (MathfExpand.Compare(userdata.currentBigBallCost[itemIndex], userdata.currentBigBallCostIndex[itemIndex], userdata.gold, userdata.goldIndex))
                {
                    _BigBallItemList[itemIndex]._ItemButton.interactable = false;
                    if (userdata.currentBallItem != null && userdata.currentBallItem.isVedioState == true && userdata.currentBallItem._ItemID == itemIndex)
                    {
                        _BigBallItemList[itemIndex]._ItemButton.interactable = true;
                    }
                    _BigBallItemList[itemIndex]._ItemButImage.color = m_ButtonDisColor;
                    _BigBallItemList[itemIndex]._ItemButText.color = m_ButtonDisColor;
                }
                else
                {
                    _BigBallItemList[itemIndex]._ItemButton.interactable = true;
                    _BigBallItemList[itemIndex]._ItemButImage.color = m_YellowColor;
                    _BigBallItemList[itemIndex]._ItemButText.color = m_normalColor;
                }
            }
            else
            {
                // A locked big ball whose level is reached gets the unlock look, but this branch
                // does not change interactable. CheckPrestigeItemInfo is what sets it back to
                // true. For example, with needlevel 10, level 10 gets the unlock look and level 9
                // gets the lock look.
                if (userdata.level > GameResInfo.instance.BigBallBodyData[itemIndex].needlevel - 1)
                {
                    _BigBallItemList[itemIndex]._ItemButImage.sprite = _UnLockImage;
                    _BigBallItemList[itemIndex]._ItemButImage.color = m_YellowColor;
                    _BigBallItemList[itemIndex]._ItemButText.color = m_normalColor;
                }
                else
                {
                    _BigBallItemList[itemIndex]._ItemButton.interactable = false;
                    _BigBallItemList[itemIndex]._ItemButImage.sprite = _LockImage;
                    _BigBallItemList[itemIndex]._ItemButImage.color = m_ButtonDisColor;
                    _BigBallItemList[itemIndex]._ItemButText.color = m_ButtonDisColor;
                    _BigBallItemList[itemIndex].SwitchButtonPhoto(false);
                }
            }
        }
    }

    #region 商店按钮侦听事件
    /// <summary>
    /// The listener captures the row index, and the index picks the kind of purchase in
    /// ShopItemButtonOnClick.
    /// </summary>
    public void AddShopItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        item._ItemButton.onClick.AddListener(delegate () {
            ShopItemButtonOnClick(index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    public void ShopItemButtonOnClick(int index)
    {
        //购买钞票
        if (index <= 6)
        {

            // ADSPlaying stays true for the whole store purchase. The callback sets it back to
            // false for every result type, not only success.
            SDKSupervisorDemo._ins.ADSPlaying = true;
            // Shop row i maps to store product i + 1. Only result type 1 credits gameGold, and the
            // collect animation is given the old and new totals before the gold is added.
            GameController._instance.m_Purchaser.DoIapPurchase(index + 1, (type) =>
            {
                //购买成功游戏钞票增加
                if (type == 1)
                {
                    _uIMain._CollectMask.SaveGameGoldLerpData(userdata.gameGold, userdata.gameGold + GameResInfo.instance.ShopInfo[index].multiple,GameResInfo.instance.ShopInfo[index].multiple);
                    _uIMain._CollectMask.OpenPanel(2);
                    userdata.gameGold += GameResInfo.instance.ShopInfo[index].multiple;
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Diamond", GameResInfo.instance.ShopInfo[index].multiple, "Consumable", "Diamond" + GameResInfo.instance.ShopInfo[index].multiple);
                }
                SDKSupervisorDemo._ins.ADSPlaying = false;
            });

        }
        //购买Speed
        else if (index > 6 && index <= 10)
        {
            // Rows 7 to 10 trade gameGold for a higher currentMultiple. The gold display is
            // refreshed even when there is not enough gold.
            if (userdata.gameGold >= GameResInfo.instance.ShopInfo[index].price)
            {
                userdata.gameGold -= GameResInfo.instance.ShopInfo[index].price;
                userdata.currentMultiple += GameResInfo.instance.ShopInfo[index].multiple;
            }
            _uIMain.UpdateGameGold();
        }
        //购买收藏金币
        else if (index > 10)
        {
            // Rows 11 to 14 need enough gameGold and a total ball damage above zero. m_ShopIndex
            // becomes 0 to 3.
            if (userdata.gameGold >= GameResInfo.instance.ShopInfo[index].price && _worldRoot.StatisticsBallDamage() > 0)
            {
                userdata.gameGold -= GameResInfo.instance.ShopInfo[index].price;

                _uIMain._CollectMask.m_ShopIndex = index - 11;

                // The payout is total damage × 2 × the row's multiple. For example, damage 3.5
                // with multiple 10 gives 70, which AsForFloat then scales against
                // totalDamageIndex.
                float _SaveGold = _worldRoot.StatisticsBallDamage() * 2 * GameResInfo.instance.ShopInfo[index].multiple;
                _SaveGold = MathfExpand.AsForFloat(_SaveGold, _worldRoot.totalDamageIndex);
                // The new index from MathfForIndex is written back to WorldRoot before it is
                // copied to the collect mask, so both agree.
                _worldRoot.totalDamageIndex = MathfExpand.MathfForIndex;

                _uIMain._CollectMask.m_ShopGold = _SaveGold;
                _uIMain._CollectMask.m_ShopGoldIndex = _worldRoot.totalDamageIndex;
                _uIMain.SwitchCollectMask(true, true);
            }
            _uIMain.UpdateGameGold();
        }
    }
    #endregion

    #region 设置界面按钮侦听事件
    public void AddSettingItemButtonOnClick(UIBottomPanelItem item, int index)
    {
        // The listener passes its own row, which the audio case needs for its position and size.
        item._ItemButton.onClick.AddListener(delegate () {
            SettingItemButtonOnClick(item,index);
            GameMain.instance.PlayButtonAudio();
        });
    }
    public void SettingItemButtonOnClick(UIBottomPanelItem item,int index)
    {
        switch (index)
        {
            // Clicks on rows 0 and 1 do nothing here.
            case 0:
                break;
            case 1:
                break;
            case 2:
                GameController._instance.OpenUIAchievePanel();
                break;
            case 3:
                // Toggling audio updates the label and the sprite through _SettingList[3], and the
                // position through the clicked row. These are the same object when the call comes
                // from the row's listener.
                userdata.audio = !userdata.audio;
                _SettingList[index]._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                _SettingList[index]._ItemImage.sprite = GetAudioImage(userdata.audio);
                Vector3 pos = Vector3.zero;
                if (userdata.audio == false)
                {
                    pos = new Vector3(-30, 0, 0);
                }
                item._ItemImage.transform.localPosition = pos;
                item._ItemImage.SetNativeSize();
                break;
            case 4:
                _uIMain.EUAgreement.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Settings row 1 is the free-diamond row, so _SettingList must have been filled by InitItem
    /// first.
    /// </summary>
    public void FreeDiamondOffOn(bool onoff)
    {
        _SettingList[1]._ItemButton.interactable = onoff;
    }
    public void FreeDiamondOpen(int index=1)
    {
    }
    /// <summary>
    /// Shows the free-diamond row's countdown look. It uses the start position saved in InitItem
    /// plus the offset, so calling it again leaves the icon in the same place.
    /// </summary>
    public void FreeDiamondClose(int index = 1)
    {
        _SettingList[index]._ItemButImage.color = Color.gray;
        _SettingList[index]._ItemButImage.sprite = _uIMain.m_FreerChangeImage;
        _SettingList[index]._ItemButImage.rectTransform.anchoredPosition = _uIMain.m_FreeDStartPos;
        _SettingList[index]._ItemButImage.rectTransform.anchoredPosition += _uIMain.m_FreeDOffset;
        _SettingList[index]._ItemButImage.rectTransform.sizeDelta = new Vector2(80, 80);
        _SettingList[index]._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
    }
    /// <summary>
    /// Stores the chosen language in UserData and GameMain. The value is cast straight to
    /// GameLanguage, so the dropdown options must follow that enum's order.
    /// </summary>
    void SettingDropdownValueChanged(Dropdown change)
    {
        userdata.currentGameLanguage = change.value;
        GameMain.instance._CurrentGameLanguage = (GameLanguage)change.value;
        _SettingList[2]._ItemImage.sprite = GetSettingLanguageImage(change.value);
        _uIMain.UpdateGameLanguage();
    }
    /// <summary>
    /// ContextMenu makes this runnable from the inspector. It rewrites only the localized texts and
    /// images and leaves prices and states unchanged.
    /// </summary>
    [ContextMenu("ChangeLanguage")]
    public void UpdateGameLanguage()
    {
        for (int itemIndex = 0; itemIndex < ReturnItemCount(); itemIndex++)
        {
            //获取
            if (ReturnID() == 0)
            {
                _GainItemList[itemIndex]._ItemNameText.text = GameMain.instance.GetGainName(itemIndex);
                _GainItemList[itemIndex]._ItemImage.sprite = GetGainImage(itemIndex);
                if (itemIndex == 0)
                {
                    _GainItemList[itemIndex]._ItemButText.text = "60 Sec";
                }
                else if (itemIndex == 1)
                {
                    _GainItemList[itemIndex]._ItemButText.text = "Get 4G";
                }
                else
                {
                    _GainItemList[itemIndex]._ItemButText.text = _GainItemList[itemIndex].GetGainItemTimeText(itemIndex) + string.Empty;
                }
            }
            else if (ReturnID() == 1)
            {
                if (_ID == 1)
                {
                    _BallItemList[itemIndex]._ItemNameText.text = GameMain.instance.GetBallName(itemIndex,false);
                }
                else
                {
                    _BigBallItemList[itemIndex]._ItemNameText.text = GameMain.instance.GetBallName(itemIndex,true);
                }
            }
            else if (ReturnID() == 2)
            {
                // The divider loop sits inside the item loop, so it runs once for each of the 15
                // items. It gives the same result every time.
                if (_ID == 3)
                {
                    for (int i = 0; i < _PartitionItemList.Count; i++)
                    {
                        _PartitionItemList[i].m_PartitionText.text = GetPartitionText(i);
                    }
                }
                if (_ID == 4)
                {
                    _SettingList[itemIndex]._ItemNameText.text = GameMain.instance.GetSettingTitleText(itemIndex);
                    _SettingList[itemIndex]._ItemImage.sprite = GetSettingImage(itemIndex);
                    // After the title and base image, the free-diamond counter, language flag,
                    // audio label and privacy button text are refreshed, each from current
                    // UserData.
                    switch (itemIndex)
                    {
                        case 1:
                            if (userdata.currentfreeCount > 0)
                            {
                                _SettingList[itemIndex]._ItemButText.text = userdata.currentfreeCount + "/" + userdata.freeCount + "  ";
                            }
                            else
                            {
                                _SettingList[itemIndex]._ItemButText.text = GameMain.instance.FloatInHMS(userdata.freeRefreshTime) + " ";
                            }
                            break;
                        case 2:
                            _SettingList[itemIndex]._ItemImage.sprite = GetSettingLanguageImage(userdata.currentGameLanguage);
                            break;
                        case 3:
                            _SettingList[itemIndex]._ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                            break;
                        case 4:
                            _SettingList[itemIndex]._ItemButText.text = GameMain.instance.GetGameLanguageText("Check");
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// 返回ID对应
    /// </summary>
    /// <returns></returns>
    private int ReturnID()
    {
        // Groups the panels by prefab family: gain (0), balls and big balls (1), shop and settings
        // (2), or -1 for any other _ID. The meaning of _ID only decides details within a family.
        if (_ID == 0)
        {
            return 0;
        }
        else if (_ID == 1 || _ID == 2)
        {
            return 1;
        }
        else if (_ID == 3 || _ID == 4)
        {
            return 2;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 返回数据数目
    /// </summary>
    /// <returns></returns>
    private int ReturnItemCount()
    {
        // Stores the row count for the current _ID in _ItemCount and returns it. An unknown _ID
        // leaves the previous value unchanged.
        switch (_ID)
        {
            case 0:
                _ItemCount = 4;
                break;
            case 1:
                _ItemCount = 26;
                break;
            case 2:
                _ItemCount = 5;
                break;
            case 3:
                _ItemCount = 15;
                break;
            case 4:
                _ItemCount = 5;
                break;
        }
        return _ItemCount;
    }


    #region 存档
    public void CheckPrestigeItemInfo()
    {
        // Enables every locked big ball whose level requirement is met. This is the only place
        // shown that turns such a button back on.
        for (int itemIndex = 0; itemIndex < _BigBallItemList.Count; itemIndex++)
        {
            if (userdata.unlockBigBall[itemIndex] && userdata.level > GameResInfo.instance.BigBallBodyData[itemIndex].needlevel - 1)
            {
                _BigBallItemList[itemIndex]._ItemButImage.sprite = _UnLockImage;
                _BigBallItemList[itemIndex]._ItemButImage.color = m_YellowColor;
                _BigBallItemList[itemIndex]._ItemButText.color = m_normalColor;
                _BigBallItemList[itemIndex]._ItemButton.interactable = true;
            }
        }
    }

    public void CreateNewGame()
    {
        // UserData is reset first, then the world is rebuilt, then the top panel is redrawn from
        // the reset data.
        userdata.CreateNewGame();
        _worldRoot.CreateNewGame();
        _uIMain.UpdateTopPanelInfo();
    }

    #endregion
    /// <summary>
    /// Refreshes all ball rows after a level-up from an ad. CheckBallItemButtonInfo runs first, and
    /// then labels, controllers and the ball 1 hint are overwritten for every row.
    /// </summary>
    private void UpdateBallItemInfo()
    {
        CheckBallItemButtonInfo();
        for (int itemIndex = 0; itemIndex < _BallItemList.Count; itemIndex++)
        {
            _BallItemList[itemIndex]._ItemLevelText.text = "Level" + userdata.currentBallLevel[itemIndex];
            _BallItemList[itemIndex]._ItemDamageText.color = _BallItemList[itemIndex]._StartColor;
            _BallItemList[itemIndex]._ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[itemIndex], userdata.currentBallDamageIndex[itemIndex]);
            _BallItemList[itemIndex]._ItemButText.text = GameMain.instance.GetCompanyStr(userdata.currentBallCost[itemIndex], userdata.currentBallCostIndex[itemIndex]);
            // The normal button controller is shown and the video controller hidden. Every row
            // except 0 gets SwitchButtonPhoto(false), which replaces what the check above set.
            _BallItemList[itemIndex].buttonController.SetActive(true);
            _BallItemList[itemIndex].vedioController.SetActive(false);
            if (itemIndex != 0)
                _BallItemList[itemIndex].SwitchButtonPhoto(false);

            if (itemIndex == 1)
            {
                // Ball 1's "Tap Here" overlay is shown at any level while no big ball exists, and
                // hidden otherwise.
                if (userdata.bigBallCount == 0)
                {
                    _BallItemList[itemIndex]._FreeImage.color = HexColor.HexToColor("E2583DFF");
                    _BallItemList[itemIndex]._FreeMask.SetActive(true);
                    _BallItemList[itemIndex]._FreeText.text = "Tap Here";
                }
                else
                {
                    _BallItemList[itemIndex]._FreeMask.SetActive(false);
                }
            }
        }
    }
}
