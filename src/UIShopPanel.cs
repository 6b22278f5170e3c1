/*
 * Builds the shop once in Awake from the JSON array in Resources/Config/ShopInfo, one ShopItem
 * prefab for each entry in file order. The items are kept in shopItemInfo, so other code addresses
 * them by position. ShowTween plays the open tween and refreshes which buy buttons can be used.
 * OnEnter and OnExit set mGameData.isInShopPanel while the panel is shown.
 */
using System.Collections.Generic;
using CommonWorkFlow.UIBase;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow;
public class UIShopPanel : BaseView
{
    public List<ShopItem> shopItemInfo = new List<ShopItem>();
    public Button closeButton;
    public Transform itemParent;
    ShopItem _shopItem;
    public HCTweenRectTranPosition _hctTween;
    Text title;

    public Sprite[] hotAndAccountSprite;

    public override void OnEnter()
    {
        mGameData.isInShopPanel = true;
        base.OnEnter();
    }

    public override void OnExit()
    {
        GameSoundManager._Ins.PlaySound("MachineDoorClose");
        mGameData.isInShopPanel = false;
        base.OnExit();
    }


    /// <summary>
    /// Registers this panel on GameMain and fills the shop before the close button is wired. Since
    /// Awake runs once, the item list is never rebuilt.
    /// </summary>
    private void Awake()
    {
        GameMain.instance.uiShopPanel = this;
        _shopItem = Resources.Load<ShopItem>("Prefabs/UI/ShopItem");
        title = transform.Find("ShopBG/BG/Title").GetComponent<Text>();
        title.text = GameMain.instance.GetGameLanguageText("SHOP");
        GetShopInfo();
        closeButton.onClick.AddListener(delegate () {
            GameController._instance.pm.CloseCurrentPanel();
        });

    }

    public void ShowTween()
    {
        _hctTween.PlayForward();
        InitShopItemButtonState();
    }

    /// <summary>
    /// Relies on fixed positions from the config order: item 0 is disabled once ads are removed,
    /// and items 7 and 8 are enabled only when gameGold is at least their price parsed as an int.
    /// Example: with gold 500 and a price of 800 the button is disabled. A price that isn't an
    /// integer makes int.Parse throw.
    /// </summary>
    void InitShopItemButtonState()
    {
        if (UserData.instance.removeADS)
        {
            shopItemInfo[0].buyButton.interactable = false;
        }
        if (UserData.instance.gameGold < int.Parse(shopItemInfo[7].ButtonPrice)) {
            shopItemInfo[7].buyButton.interactable = false;
        }
        else
        {
            shopItemInfo[7].buyButton.interactable = true;
        }
        if (UserData.instance.gameGold < int.Parse(shopItemInfo[8].ButtonPrice)) {
            shopItemInfo[8].buyButton.interactable = false;
        }
        else
        {
            shopItemInfo[8].buyButton.interactable = true;
        }
    }

    void GetShopInfo()
    {
        // Each array entry must be a JSON object, because the cast with "as" gives null otherwise
        // and the next read would fail.
        TextAsset text_asset = Resources.Load<TextAsset>("Config/ShopInfo");
        JsonArray json = SimpleJson.SimpleJson.DeserializeObject<JsonArray>(text_asset.text);
        for (int i = 0; i < json.Count; i++)
        {
            var perItem = Instantiate(_shopItem, itemParent);
            var item = json[i] as JsonObject;
            perItem.ID = item.GetInt("ID");
            // Two config names are swapped for localized text; all other names are shown exactly
            // as written in the file.
            switch (item.GetString("ItemName"))
            {
                case "NO ADS":
                    perItem.ItemName = GameMain.instance.GetGameLanguageText("no_ADS");
                    break;
                case "TIMEWARP":
                    perItem.ItemName = GameMain.instance.GetGameLanguageText("Timewarps");
                    break;
                default:
                    perItem.ItemName = item.GetString("ItemName");
                    break;
            }
            perItem.ItemImage = item.GetString("ItemImage");
            perItem.AdsImage = item.GetString("AdsImage");
            perItem.DiamondImage = item.GetString("DiamondImage");
            perItem.ButtonPrice = item.GetString("ButtonPrice");
            perItem.awardTime = item.GetFloat("Time");
            perItem.AwardCount = item.GetString("AwardCount");
            perItem.ItemState = item.GetString("ItemState");
            perItem.DiamondCount = item.GetInt("DiamondCount");
            // The item's index in the file sets its layout position, so reordering the config
            // moves items and changes which ones sit at positions 7 and 8.
            perItem.UpdatePosition(i);
            perItem.InitShopItem(hotAndAccountSprite);
            shopItemInfo.Add(perItem);
        }
    }

    /// <summary>
    /// Only items 7 and 8 compare against the diamond award, which defaults to 0, and every other
    /// item is skipped.
    /// </summary>
    public void JudgeMyDiamond(int award = 0)
    {
        for (int i = 0; i < shopItemInfo.Count; i++)
        {
            if(i == 7 || i == 8)
            {
                shopItemInfo[i].CompareMyDiamond(award);
            }
        }
    }
}
