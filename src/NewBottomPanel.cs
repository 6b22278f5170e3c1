/*
 * Builds one scrollable page of the bottom menu and relays update calls to the items it created.
 * Awake finds the scroll view and its content and caches the shared game singletons. Start then
 * fills the content once, with _ID picking the item kind and count, and hides every page except
 * _ID 1. The public methods relay calls to the item lists, and each only affects the list that
 * matches this page's kind, since the other lists stay empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// 底部菜单
/// </summary>
public class NewBottomPanel : MonoBehaviour
{
    //预制体路径
    public const string FIND_PANELCONTENT_ROUTE_NAME = "Scroll View/Viewport/Content";
    public const string RES_UIBIGBALLEFFECT_PATH = "Prefabs/UIBigBallEffect/UIBigBallEffect_";

    [Header("Basic Attributes")]
    //当前物体ID
    public int _ID;
    //滑动窗口的Content
    public RectTransform _Content;
    //子物体宽
    private float _ItemWidth = 340;
    //滑动窗口
    public ScrollRect _ScrollRect;
    /// <summary>
    /// Set by ReturnItemCount as a side effect and read again by InitItem after the loop.
    /// </summary>
    private int _ItemCount;

    [Header("Perfab")]
    //科技物体
    public TechnologyItem _TechnologyItem;
    public BallItem _BallItem;
    public SettingItem _SettingItem;



    private UserData userdata;
    private UIMain _uIMain;
    private WorldRoot _worldRoot;


    [Header("ItemList")]
    //科技物体列表
    public List<TechnologyItem> _TechnologyItemList = new List<TechnologyItem>();
    //小球物体列表
    public List<BallItem> _NewBallItemList = new List<BallItem>();
    /// <summary>
    /// Filled instead of _NewBallItemList when _ID is 2.
    /// </summary>
    public List<BallItem> _NewBigBallItemList = new List<BallItem>();
    //设置物体列表
    public List<SettingItem> _NewSettingList = new List<SettingItem>();

    private void Awake()
    {
        if (_ScrollRect == null)
        {
            _ScrollRect = transform.Find("Scroll View").GetComponent<ScrollRect>();
        }
        if (_Content == null)
        {
            _Content = transform.Find(FIND_PANELCONTENT_ROUTE_NAME).GetComponent<RectTransform>();
        }

        // While the guide is on and bigBallCount is 0, keeps the guide finger on its current
        // target as the content scrolls. It moves the finger only when the finger shows its first
        // color and no animation is moving it.
        _ScrollRect.onValueChanged.AddListener((pos) =>
        {
            if (userdata.IsGuideState == true && userdata.bigBallCount == 0)
            {

                if (GameMain.instance._newPlayerGuide != null && GameMain.instance._newPlayerGuide.fingerTransform != null && GameMain.instance._newPlayerGuide.fingerChilds.Length > 0 && GameMain.instance._newPlayerGuide.fingerChilds[0].color == GameMain.instance._newPlayerGuide.fingerColors[0])
                {
                    if (GameMain.instance._newPlayerGuide.AnimationPlaying == false)
                    {
                        GameMain.instance._newPlayerGuide.fingerTransform.transform.position = _uIMain._newPlayerGuide._circleGuidanceController.Target[userdata.newPlayerIndexCount].transform.position;
                    }
                }
            }
        });

        // The listener above reads these fields only when a scroll event fires, so assigning them
        // after registering it still works; InitItem in Start relies on _uIMain being set here.
        userdata = UserData.instance;
        _uIMain = GameMain.instance.uiMain;
        _worldRoot = GameMain.instance.worldRoot;
    }

    private void Start()
    {
        InitItem();

        //窗口默认显示小球
        if (_ID != 1)
        {
            // Runs after InitItem, so hidden pages still get their items built and centred.
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化窗口内的子物体
    /// </summary>
    private void InitItem()
    {
        //初始化位置到场景外
        if (_ID != 1)
        {
            // Parks every page other than the ball page far outside the visible area.
            transform.localPosition = Vector3.one * 4000;
        }

        // ReturnItemCount is called on every loop test and returns the same value each time for a
        // given _ID; an _ID outside 0 to 4 leaves the count at zero and creates nothing.
        for (int i = 0; i < ReturnItemCount(); i++)
        {
            if (ReturnID() == 0)////科技
            {
                TechnologyItem item = null;
                item = Instantiate(_TechnologyItem, _Content.transform);
                item.InitItem(i);
                _TechnologyItemList.Add(item);
            }
            else if (ReturnID() == 1)//小球
            {
                BallItem item = Instantiate(_BallItem, _Content.transform);
                // _ID 1 and 2 share the ball prefab; the prefix passed to InitItem and the target
                // list separate small balls from big balls.
                if (_ID == 1)
                {
                    item.InitItem(_ID, i, "Ball_");
                    _NewBallItemList.Add(item);
                }
                else
                {
                    item.InitItem(_ID, i, "BigBall_");
                    _NewBigBallItemList.Add(item);
                }
            }
            else if (ReturnID() == 2)//设置
            {
                SettingItem item = Instantiate(_SettingItem, _Content.transform);
                item.InitItem(i);
                _NewSettingList.Add(item);
            }
        }

        // Shifts the content so the row is centred in the panel body: with 5 items and a 1080-wide
        // body, 1080 / 340 is about 3.18 visible items, and (5 - 3.18) / 2 * 340 gives an offset
        // of about 310.
        float offset = (_ItemCount - _uIMain._BottomPanelBody.rect.width / _ItemWidth) / 2 * _ItemWidth;
        _Content.anchoredPosition = new Vector2(offset, _Content.anchoredPosition.y);
    }


    /// <summary>
    /// 设置物品是否可交互
    /// </summary>
    public void SwitchTechnologyinteractable()
    {
        for (int i = 0; i < _TechnologyItemList.Count; i++)
        {
            _TechnologyItemList[i].SetInteractable();
        }
    }

    /// <summary>
    /// 设置科技-自动攻击按钮
    /// </summary>
    public void SwitchAutoAtk(bool IsShow)
    {
        // Returns on pages that hold no technology items; otherwise index 1 needs at least two
        // items, which the four created for _ID 0 provide.
        if (_TechnologyItemList.Count == 0)
        {
            return;
        }

        _TechnologyItemList[0].SwitchAutoAtk(IsShow);
        _TechnologyItemList[1].SetInteractable();
        _TechnologyItemList[0].SwitchText();
    }

    /// <summary>
    /// 设置科技-增加钻石按钮
    /// </summary>
    public void SwitchGainDiamond()
    {
        _TechnologyItemList[0].SwitchGainDiamond();
    }

    /// <summary>
    /// 刷新数值
    /// </summary>
    public void UpDataBallItem()
    {
        // Small balls and big balls use different update calls on the same item type.
        for (int i = 0; i < _NewBallItemList.Count; i++)
        {
            _NewBallItemList[i].UpdateBallItemInfo();
        }
        for (int i = 0; i < _NewBigBallItemList.Count; i++)
        {
            _NewBigBallItemList[i].UpdateBigBallItemInfo();
        }
    }

    /// <summary>
    /// 重置解锁状态
    /// </summary>
    public void RecoverBoolState()
    {
        for (int i = 0; i < _NewBallItemList.Count; i++)
        {
            _NewBallItemList[i].RecoverBoolState();
        }
        for (int i = 0; i < _NewBigBallItemList.Count; i++)
        {
            _NewBigBallItemList[i].RecoverBoolState();
        }
    }

    public void CreartNewBallItem()
    {
        for (int i = 0; i < _NewBallItemList.Count; i++)
        {
            _NewBallItemList[i].CreateNewBallItemInfo();
        }
        for (int i = 0; i < _NewBigBallItemList.Count; i++)
        {
            _NewBigBallItemList[i].CreateNewBallItemInfo();
        }
    }

    public void HideGlow()
    {
        for (int i = 0; i < _NewBallItemList.Count; i++)
        {
            _NewBallItemList[i].HideGlow();
        }
        for (int i = 0; i < _NewBigBallItemList.Count; i++)
        {
            _NewBigBallItemList[i].HideGlow();
        }
        for (int i = 0; i < _NewSettingList.Count; i++)
        {
            _NewSettingList[i].HideGlow();
        }
        for (int j = 0; j < _TechnologyItemList.Count; j++)
        {
            _TechnologyItemList[j].HideGlow();
        }
    }


    /// <summary>
    /// 切换子物体类型
    /// </summary>
    /// <returns></returns>
    [ContextMenu("ChangeLanguage")]
    private int ReturnID()
    {
        //科技
        if (_ID == 0)
        {
            // Groups _ID into item kinds: 0 technology, 1 and 2 balls, 3 and 4 settings, and
            // anything else -1, so InitItem creates nothing.
            return 0;
        }
        //小球
        else if (_ID == 1 || _ID == 2)
        {
            return 1;
        }

        else if (_ID == 3 || _ID == 4)
        {
            return 2;
        }

        return -1;
    }

    /// <summary>
    /// 返回物品个数
    /// </summary>
    /// <returns></returns>
    private int ReturnItemCount()
    {
        // Counts per _ID: 4 technology, 26 small balls, 5 big balls, and 4 or 5 settings.
        switch (_ID)
        {
            //科技
            case 0:
                _ItemCount = 4;
                break;
            //小球
            case 1:
                _ItemCount = 26;
                break;
            case 2:
                _ItemCount = 5;
                break;
            case 3:
                _ItemCount = 4;
                break;
            case 4:
                _ItemCount = 5;
                break;
        }

        return _ItemCount;
    }
}
