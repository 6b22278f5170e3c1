/*
 * Renders and runs one shop row whose behaviour is chosen by its numeric ID. The public data
 * fields are filled from outside, and InitShopItem draws them. The buy button plays a glow and
 * then routes by ID. IDs 1 and 3 to 6 go through in-app purchase, IDs 2 and 7 play a rewarded
 * video with a limit of 5 per day, and IDs 8 and 9 spend gameGold for gold scaled by ball damage.
 * The video counters and their date are kept in UserData and shared by all rows, and Update keeps
 * the video buttons in step with ad availability.
 */
using CommonWorkFlow;
using System;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// This field decides every branch in this class; it is read when the button is clicked, so it
    /// may be set after Awake.
    /// </summary>
    [HideInInspector]
    public int ID;

    [HideInInspector]
    public string ItemName;

    [HideInInspector]
    public string ItemImage;

    /// <summary>
    /// An empty string hides the image; null does not count as empty here, so a null value shows
    /// the image.
    /// </summary>
    [HideInInspector]
    public string AdsImage;

    [HideInInspector]
    public string DiamondImage;

    /// <summary>
    /// The price is shown on the button, and for IDs 8 and 9 it is parsed as a whole-number cost;
    /// int.Parse throws on text such as a "$" price, so only numeric prices may reach those paths.
    /// </summary>
    [HideInInspector]
    public string ButtonPrice;

    /// <summary>
    /// This value scales the gold in GainMoreGold and is added to the speed boost time in GainBuff.
    /// </summary>
    [HideInInspector]
    public float awardTime;
    [HideInInspector]
    public string AwardCount;
    [HideInInspector]
    public string ItemState;
    /// <summary>
    /// The number of diamonds granted by IDs 2 to 6, also reported in the purchase analytics.
    /// </summary>
    [HideInInspector]
    public int DiamondCount;

    public Text _itemName;
    public Image _itemImage;
    public Image _adsImage;
    public Image _diamondImage;
    public Text _buttonPrice;
    public Button buyButton;
    public Text _awardCount;
    public Text _itemState;
    public Image _itemStateImageColor;
    public Color hotColor;
    public Color multipleColor;
    /// <summary>
    /// These two sprites are swapped on the diamond image of IDs 8 and 9 to show whether the row
    /// can be bought.
    /// </summary>
    Sprite ShowDiamond;
    Sprite HideDiamond;

    WorldRoot _worldRoot;

    UserData userData;

    Animator CommonGlowList;

    void Awake()
    {
        userData = UserData.instance;

        _worldRoot = GameController._instance._worldRoot;

        // The glow stays hidden until the first click calls ShowGlow.
        CommonGlowList = transform.Find("ItemButton/GlowList/CollectButton_glow").GetComponent<Animator>();

        CommonGlowList.gameObject.SetActive(false);

        ShowDiamond = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "ShopImage_0");
        HideDiamond = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Diamond1");

        // ShowGlow runs before the purchase routing, so the glow plays even when the click has no
        // other effect.
        buyButton.onClick.AddListener(() => { ShowGlow(); OnButtonClick(ID);});


    }

    /// <summary>
    /// The sprite array needs at least two entries whenever ItemState is set: index 0 is used for
    /// "HOT" and index 1 for any other state. Call this method after the data fields are filled.
    /// </summary>
    public void InitShopItem(Sprite[] sprite)
    {
        _itemName.text = ItemName;
        _itemImage.sprite = GainAssetImage(ItemImage);
        if (AdsImage != string.Empty)
        {
            _adsImage.gameObject.SetActive(true);
            _adsImage.sprite = GainAssetImage(AdsImage);
        }
        else
        {
            _adsImage.gameObject.SetActive(false);
        }

        if (DiamondImage != string.Empty)
        {
            _diamondImage.gameObject.SetActive(true);
            _diamondImage.sprite = GainAssetImage(DiamondImage);
        }
        else
        {
            _diamondImage.gameObject.SetActive(false);
        }


        // An award of "0" leaves the label empty rather than showing a zero.
        if (AwardCount == "0")
        {
            _awardCount.text = string.Empty;
        }
        else
        {
            _awardCount.text = AwardCount;
        }

        if (ItemState == string.Empty)
        {
            _itemStateImageColor.gameObject.SetActive(false);
        }
        else
        {
            _itemStateImageColor.gameObject.SetActive(true);
            _itemState.text = ItemState;
            // Any state text other than "HOT" takes the second sprite.
            if (ItemState == "HOT")
            {
                _itemStateImageColor.sprite = sprite[0];
            }
            else
            {
                _itemStateImageColor.sprite = sprite[1];
            }
        }

        // Rows with these names are hidden, but the rest of the method still sets them up.
        if (ItemName == "无广告" || ItemName == "no ADS" || ItemName == "20G" || ItemName == "40G" || ItemName == "200G" || ItemName == "600G")
        {
            this.gameObject.SetActive(false);
        }

        _buttonPrice.text = ButtonPrice;

        // This runs after the price text is set, so the video rows end up showing their remaining
        // count, such as "3/5", instead of the price.
        JudgeAwardCount();

        // The button starts out interactable and is then restricted for the video rows.
        buyButton.interactable = true;
        // Each video row is disabled here once its own daily limit of 5 is used up.
        if (userData.firstVedioCount < 5)
        {
            if (ID == 2)
            {
                // When offline, the video row stays disabled even if a video is ready.
                if (GameController._instance.NotNetWork())
                {
                    buyButton.interactable = false;
                }
                else
                {
                    buyButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                }
            }
            if (GameController._instance.m_EditTest)
            {
                buyButton.interactable = true;
            }
        }
        else if (ID == 2)
        {
            buyButton.interactable = false;
        }

        if (userData.secondVedioCount < 5)
        {
            if (ID == 7)
            {
                if (GameController._instance.NotNetWork())
                {
                    buyButton.interactable = false;
                }
                else
                {
                    buyButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                }
            }
            if (GameController._instance.m_EditTest)
            {
                buyButton.interactable = true;
            }
        }
        else if (ID == 7)
        {
            buyButton.interactable = false;
        }
        // SetNativeSize makes the image take the size of whichever sprite was chosen.
        if (ID == 8 || ID == 9)
        {
            _diamondImage.sprite = buyButton.interactable == false ? HideDiamond : ShowDiamond;
            _diamondImage.SetNativeSize();
        }

    }

    /// <summary>
    /// Shifts the local x of the ad icon, the price and the diamond for list positions 1, 6, 7 and
    /// 8, keeping y; other positions keep the prefab layout. The id here is the parameter, not the
    /// ID field.
    /// </summary>
    public void UpdatePosition(int id)
    {
        switch (id)
        {
            case 0:
                break;
            case 1:
                _adsImage.transform.localPosition = new Vector2(-54.3f, _adsImage.transform.localPosition.y);
                _buttonPrice.transform.localPosition = new Vector2(43.2f, _buttonPrice.transform.localPosition.y);
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            case 5:
                break;
            case 6:
                _adsImage.transform.localPosition = new Vector2(-54.3f, _adsImage.transform.localPosition.y);
                _buttonPrice.transform.localPosition = new Vector2(43.2f, _buttonPrice.transform.localPosition.y);
                break;
            case 7:
                _buttonPrice.transform.localPosition = new Vector2(29f, _buttonPrice.transform.localPosition.y);
                _diamondImage.transform.localPosition = new Vector2(-56f, _diamondImage.transform.localPosition.y);
                break;
            case 8:
                _buttonPrice.transform.localPosition = new Vector2(29f, _buttonPrice.transform.localPosition.y);
                _diamondImage.transform.localPosition = new Vector2(-56f, _diamondImage.transform.localPosition.y);
                break;
        }
    }

    Sprite GainAssetImage(string infoName)
    {
        // Resources.Load returns null when no sprite has that name, which leaves the image blank.
        return Resources.Load<Sprite>("TexturesOnLoad/ShopUI/" + infoName);
    }

    void OnButtonClick(int ID)
    {
        // Purchase rows map to product indices in order: IDs 1, 3, 4, 5 and 6 become 0 to 4, so ID
        // 4 buys index 2.
        if(ID == 1 || ID == 3 || ID == 4 || ID == 5 || ID == 6)
        {
           
            int id = 0;

            if(ID == 1)
            {
                id = 0;
            }
            else if (ID == 3)
            {
                id = 1;
            }
            else if (ID == 4)
            {
                id = 2;
            }
            else if (ID == 5)
            {
                id = 3;
            }
            else if (ID == 6)
            {
                id = 4;
            }
            // ADSPlaying stays true for the whole purchase and is cleared one scheduler unit after
            // the result arrives, whether the purchase succeeded or failed.
            SDKSupervisorDemo._ins.ADSPlaying = true;
            GameController._instance.m_Purchaser.DoIapPurchase(id,(type)=>
            {
                // Only a result of 1 grants anything; any other value just clears the flag.
                if(type == 1)
                {
                    GameController._instance.mLogicScheduler.Schedule(delegate
                    {
                        SDKSupervisorDemo._ins.ADSPlaying = false;
                    }, 1);

                    PurChaseState();

                    // Diamond packs report their diamond count, while ID 1 reports the no ads
                    // purchase instead.
                    if (ID != 1)
                    {
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Diamond", DiamondCount, "Consumable", "Diamond" + DiamondCount);


                        var level = Mathf.CeilToInt(UserData.instance.level / 10f * 10f);
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("buy_event : Type-Diamond" + DiamondCount + " : " + level);
                    }
                    else
                    {
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "NOADS", 1, "Consumable", "NOADS");

                        var index = Mathf.CeilToInt(UserData.instance.level / 10f * 10f);
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("buy_event : Type-NOADS : " + index);
                    }
                    
                }
                else
                {
                    GameController._instance.mLogicScheduler.Schedule(delegate
                    {
                        SDKSupervisorDemo._ins.ADSPlaying = false;
                    }, 1);
                }
            });        
        }
        else
        {
            PainDiamondToGainBuff();
        }
    }

    /// <summary>
    /// Applies a completed purchase. ID 1 turns ads off, and IDs 3 to 6 open the award tip with
    /// DiamondCount and pass the count to the shop's diamond check.
    /// </summary>
    void PurChaseState()
    {
        switch (ID)
        {
            case 1:
                userData.removeADS = true;
                // The button stays disabled until InitShopItem sets it back to interactable.
                buyButton.interactable = false;
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                mGameData.awardCount = DiamondCount;
                GameController._instance.OpenUIAwardTip();
                GameController._instance.awardTip.InitCollectionCount(mGameData.awardCount, 0);
                GameMain.instance.uiShopPanel.JudgeMyDiamond(DiamondCount);
                break;
        }

        // Saving and the gold display refresh happen for every ID, including IDs that the switch
        // ignores.
        userData.SaveAsync();

        GameMain.instance.uiMain.UpdateGameGold();
    }

    /// <summary>
    /// Handles every ID that is not bought through in-app purchase; IDs other than 2, 7, 8 and 9
    /// fall through with no effect.
    /// </summary>
    void PainDiamondToGainBuff()
    {
        switch (ID)
        {
            case 8:
            case 9:
                // When gameGold is not enough, the method returns silently, with no message and no
                // gold granted.
                if(userData.gameGold < int.Parse(ButtonPrice))
                {
                    return;
                }

                GainMoreGold();
            break;
            case 2:
                SDKSupervisorDemo._ins.ShowADS(2, 2, delegate
                {    
                    // The count rises only inside the first callback, so a video use is counted
                    // only when that callback runs; JudgeAwardCount then redraws the "n/5" label.
                    userData.firstVedioCount += 1;
                    JudgeAwardCount();

                    mGameData.awardCount = DiamondCount;
                    GameController._instance.OpenUIAwardTip();
                    GameController._instance.awardTip.InitCollectionCount(mGameData.awardCount, 0);
                },delegate
                {

                }, delegate
                {

                });
                // Both events are logged as soon as the ad is requested, whatever the outcome of
                // the ad.
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ShopDiamond"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["shop_diamond_click_behave"]);
                break;
            
            // ID 7 pays out gold through GainMoreGold after the video, with no balance check
            // first, unlike IDs 8 and 9.
            case 7:
                SDKSupervisorDemo._ins.ShowADS(2, 2, delegate
                {
                    userData.secondVedioCount += 1;
                    JudgeAwardCount();
                    GainMoreGold();
                },delegate
                {

                }, delegate
                {

                });
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["ShopOulineBenefit"]);
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["shop_timewarp4h_click_behave"]);
                break;
        }
    }
    /// <summary>
    /// Takes the price, then opens the award tip with gold derived from the current ball damage.
    /// </summary>
    void GainMoreGold()
    {
        // The check uses the ButtonPrice field, not the label that JudgeAwardCount rewrites; a
        // price containing "$" or "/", or an empty price, deducts nothing.
        if (!ButtonPrice.Contains("$") && ButtonPrice != string.Empty && !ButtonPrice.Contains("/"))
        {
            userData.gameGold -= int.Parse(ButtonPrice);
            GameMain.instance.uiMain.UpdateGameGold();
        }
        GameMain.instance.uiShopPanel.JudgeMyDiamond();

        // For example, damage 50 and awardTime 60 give 50 * 2 * 60 = 6000 before AsForFloat is
        // applied with totalDamageIndex.
        float goldend = _worldRoot.StatisticsBallDamage() * 2 * awardTime;

        goldend = goldend.AsForFloat(_worldRoot.totalDamageIndex);

        // The new index is read from MathfExpand.MathfForIndex right after AsForFloat runs and is
        // stored before InitGoldCount passes it on.
        _worldRoot.totalDamageIndex = MathfExpand.MathfForIndex;

        GameController._instance.OpenUIAwardTip();
        GameController._instance.awardTip.InitGoldCount(goldend, 1, _worldRoot.totalDamageIndex);
    }
    void GainBuff(int _id)
    {
        if(_id == 7)
        {
           
            // Speed doubling is switched on only when less than 1 remains; otherwise the time is
            // just extended.
            if (userData.speedDoubleTime < 1)
            {
                _worldRoot.AllBallSpeedDouble(true, 3);
                
            }

            userData.speedDoubleTime += awardTime;
            userData.version = DateTime.Now.ToString();
        }
        
    }

    void Update()
    {
        // Outside edit test mode, the video rows are re-checked on every frame. A row is enabled
        // again once it is under the limit, online and has a video ready, and disabled as soon as
        // no video is ready.
        if (!GameController._instance.m_EditTest)
        {
            if (ID == 2)
            {
                if (buyButton.interactable == false)
                {
                    if (userData.firstVedioCount < 5 && !GameController._instance.NotNetWork() && SDKSupervisorDemo._ins.HasVideoADS)
                    {
                        buyButton.interactable = true;
                    }
                }
                else
                {
                    // This branch does not check the count or the network; reaching the limit is
                    // handled in JudgeAwardCount.
                    if (!SDKSupervisorDemo._ins.HasVideoADS)
                    {
                        buyButton.interactable = false;
                    }
                }
            }
            if (ID == 7)
            {
                if (buyButton.interactable == false)
                {
                    if (userData.secondVedioCount < 5 && !GameController._instance.NotNetWork() && SDKSupervisorDemo._ins.HasVideoADS)
                    {
                        buyButton.interactable = true;
                    }
                }

                else
                {
                    if (!SDKSupervisorDemo._ins.HasVideoADS)
                    {
                        buyButton.interactable = false;
                    }
                }
            }
        }

    }

    void JudgeAwardCount()
    {
        // JudgeTime runs first, so the counters from a past day are reset before the label is
        // drawn.
        int value = JudgeTime();

        if (value == 0)
        {
            if (ID == 2)
            {
                if (userData.firstVedioCount >= 5)
                {
                    _buttonPrice.text = "0" + "/5";
                    buyButton.interactable = false;
                }
                else
                {
                    // For example, a firstVedioCount of 2 shows "3/5"; when offline, the button
                    // keeps its current state.
                    _buttonPrice.text = (5 - userData.firstVedioCount) + "/5";
                    if (!GameController._instance.NotNetWork())
                    {
                        buyButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                    }
                }
            }
            if (ID == 7)
            {
                if (userData.secondVedioCount >= 5)
                {
                    _buttonPrice.text = "0" + "/5";
                    buyButton.interactable = false;
                }
                else
                {
                    _buttonPrice.text = (5 - userData.secondVedioCount) + "/5";
                    if (!GameController._instance.NotNetWork())
                    {
                        buyButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
                    }
                }
            }
        }
        // On a new day both video rows show "5/5", and when online the button follows ad
        // availability whatever the row's ID.
        if (value == 1)
        {
            if (ID == 2 || ID == 7)
            {
                _buttonPrice.text = "5" + "/5";
            }
            if (!GameController._instance.NotNetWork())
            {
                buyButton.interactable = SDKSupervisorDemo._ins.HasVideoADS;
            }
        }

        // In edit test mode, video rows under their limit are enabled even without an ad or a
        // network connection.
        if (GameController._instance.m_EditTest)
        {
            if (ID == 2)
            {
                if (userData.firstVedioCount < 5)
                {
                    buyButton.interactable = true;
                }
            }

            if (ID == 7)
            {
                if (userData.secondVedioCount < 5)
                {
                    buyButton.interactable = true;
                }
            }

        }
    }

    /// <summary>
    /// Returns 0 when the stored date is today and 1 otherwise.
    /// </summary>
    int JudgeTime()
    {
        // The date key keeps separators, e.g. "2024-1-15", so no two dates give the same key.
        string des = string.Concat(DateTime.Now.Year, "-", DateTime.Now.Month, "-", DateTime.Now.Day);
        // A null or empty stored date is treated like a new day.
        if (!(userData.dateTimeStr == null || userData.dateTimeStr.Equals(string.Empty)))
        {
            if (des == userData.dateTimeStr)
            {
                return 0;
            }
            else
            {
                // The counters are shared in UserData, so the first row to call this on a new day
                // resets them and gets 1, and every later call that day gets 0.
                userData.firstVedioCount = 0;
                userData.secondVedioCount = 0;
                userData.dateTimeStr = des;
                return 1;
            }
        }
        else
        {
            userData.firstVedioCount = 0;
            userData.secondVedioCount = 0;
            userData.dateTimeStr = des;
            return 1;
        }
    }

    public void CompareMyDiamond(int award)
    {
        // The button is enabled when gameGold plus the pending award covers the price: 80 + 30
        // against a price of 100 enables it, while 80 + 10 does not.
        if (userData.gameGold + award < int.Parse(ButtonPrice))
        {
            buyButton.interactable = false;
            _diamondImage.sprite = HideDiamond;
            _diamondImage.SetNativeSize();
        }
        else
        {
            buyButton.interactable = true;
            _diamondImage.sprite = ShowDiamond;
            _diamondImage.SetNativeSize();
        }
    }

    void ShowGlow()
    {
        // Turning the object off and on again restarts it, so a repeated click replays the glow
        // from the start.
        CommonGlowList.gameObject.SetActive(false);

        CommonGlowList.gameObject.SetActive(true);

        CommonGlowList.Play("CollectButton_glow", -1);

        // Update(0) evaluates the Animator right away, so the new state shows in this frame.
        CommonGlowList.Update(0);
    }
}
