/*
 * Drives one row of the settings page. InitItem receives an index that selects the row's role,
 * collects the row's glow animations, then sets the title, icon and button text and registers the
 * click handler. Index 0 toggles sound, 1 opens the agreement panel, 2 swaps the shooting hand and
 * 3 restores purchases; rows 1 and 3 hide themselves when their localized title matches a fixed
 * string. Every click ends by playing one glow animation, which HideGlow later turns off. userdata
 * is read when the component is created, and the click handler flips its flags in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AudioEntitySpace;

public class SettingItem : MonoBehaviour
{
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
    //发光特效
    private List<Animation> _ItemGlowList = new List<Animation>();

    private GameBasic.TimeCounter m_Timer = new GameBasic.TimeCounter();

    private Image ButtonImage;
    private int GlowListID;

    public GameObject _FreeMask;
    public Image _FreeImage;
    public Text _FreeText;

    private bool m_IsDownEffect;
    public SwitchButtonToNewPhoto SBT_NewPhoto;


    private UserData userdata = UserData.instance;

    void Start()
    {

    }

    void Update()
    {

    }

    public void InitItem(int _ID)
    {
        _ItemID = _ID;

        ButtonImage = _ItemButton.GetComponent<Image>();

        // Glow objects are looked up by name, from ItemLevelUpButton_glow1 up to the child count.
        // A missing name is skipped, and a missing GlowList007 leaves the list empty, which turns
        // ShowGlow into a no-op.
        Transform glowList = this.transform.Find("BackGround/GlowList007");

        if (glowList != null)
        {
            for (int j = 0; j < glowList.childCount; j++)
            {
                Transform childGo = glowList.Find("ItemLevelUpButton_glow" + (j + 1));

                if (childGo != null)
                {
                    Animation glowAnimation = childGo.GetComponent<Animation>();
                    _ItemGlowList.Add(glowAnimation);
                    // Glows start hidden and are shown only by ShowGlow.
                    glowAnimation.gameObject.SetActive(false);
                }
            }
        }
        // Runs last because InitItemText registers the click listener, and ShowGlow on click reads
        // the list filled above.
        InitItemText();
    }


    /// <summary>
    /// 初始化每个设置物体的文本信息
    /// </summary>
    private void InitItemText()
    {
        _ItemNameText.text = GetSettingName();

        // Hides the agreement row by comparing its localized title, so it stays hidden only while
        // the text lookup returns exactly one of these strings.
        if(_ItemNameText.text == "Privacy" || _ItemNameText.text == "隐私协议")
        {
            this.gameObject.SetActive(false);
        }

        if (_ItemNameText.text == "RestoreADS" || _ItemNameText.text == "恢复内购")
        {
            this.gameObject.SetActive(false);
        }

        _ItemImage.sprite = GetSettingImage(_ItemID);


        //声音按钮切换图片需要设置为NativeSize,处理不同图片显示差异
        if (_ItemID == 0)
        {
            // With sound off the icon is moved 30 units left; SetNativeSize runs after the sprite
            // swap so icons of different sizes keep their own dimensions.
            Vector3 pos = Vector3.zero;
            if (!userdata.audio)
            {
                pos = new Vector3(-30, 0, 0);
            }
            _ItemImage.transform.localPosition = pos;
            _ItemImage.SetNativeSize();

            _ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
        }
        else if (_ItemID == 1)
        {
            _ItemButText.text = GameMain.instance.GetGameLanguageText("Check");
        }

        //左右手初始化图片的NativeSize
        else if (_ItemID == 2)
        {
            Vector3 pos = Vector3.zero;
            if (!userdata.audio)
            {
                pos = new Vector3(-30, 0, 0);
            }
            _ItemImage.transform.localPosition = pos;
            _ItemImage.SetNativeSize();

            _ItemButText.text = GetSwtichHandleText(userdata.IsRight);
        }
        //恢复页面(ID:3)初始化按下按钮显示文本文字
        else if (_ItemID == 3)
        {
            // Only Cn and En set a text here; any other language keeps the label's existing text.
            if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
            {
                _ItemButText.text = "恢复";
            }
            else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
            {
                _ItemButText.text = "Restore";
            }
        }

        AddButtonOnClick();
    }


    /// <summary>
    /// 返回不同页面的标题字符
    /// </summary>
    /// <returns>0:声音或振动</returns>
    private string GetSettingName()
    {
        //返回声音或者振动的文本
        if (_ItemID == 0)
        {
            return GameMain.instance.GetSettingTitleText(3);
        }
        else if (_ItemID == 1)
        {
            return GameMain.instance.GetGameLanguageText("Privacy");
        }
        else if (_ItemID == 2)
        {
            return GameMain.instance.GetGameLanguageText("StrongHand");
        }
        else if (_ItemID == 3)
        {
            return GameMain.instance.GetGameLanguageText("RestoreADS");
        }

        // An index outside 0 to 3 gets this title, and the row stays visible with it.
        return "Error";
    }

    /// <summary>
    /// 返回设置物体图片
    /// </summary>
    /// <param name="index">0:声音或振动按钮</param>
    /// <returns></returns>
    private Sprite GetSettingImage(int index)
    {
        if (_ItemID == 0)
        {
            return GetAudioImage(userdata.audio);
        }
        else if (_ItemID == 1)
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Setting_4");
        }
        else if (_ItemID == 2)
        {
            return GetStrongHandImage(userdata.IsRight);
        }
        else if (_ItemID == 3)
        {
            return GetVibratorImage(userdata.IsVibrate);
        }

        return null;
    }


    /// <summary>
    /// 添加按钮点击监听
    /// </summary>
    private void AddButtonOnClick()
    {
        // InitItem must run only once per row: each call adds a listener, and a second one would
        // make a click run ButtonOnClick twice.
        _ItemButton.onClick.AddListener(() =>
        {
            GameMain.instance.PlayButtonAudio();
            ButtonOnClick();
        });

    }

    /// <summary>
    /// 设置页面的按钮事件
    /// </summary>
    private void ButtonOnClick()
    {
        switch (_ItemID)
        {
            //声音按钮
            case 0:
                {
                    // Flips the stored sound flag first so the text, sprite and offset below all
                    // reflect the new state.
                    userdata.audio = !userdata.audio;
                    _ItemButText.text = GameMain.instance.GetSwtichAuidoText(userdata.audio);
                    _ItemImage.sprite = GetAudioImage(userdata.audio);      
                    Vector3 pos = Vector3.zero;
                    if (!userdata.audio)
                    {
                        pos = new Vector3(-30, 0, 0);
                    }
                    _ItemImage.transform.localPosition = pos;
                    _ItemImage.SetNativeSize();
                }
                break;

            //隐私协议
            case 1:
                {
                    GameMain.instance.uiMain.EUAgreement.SetActive(true);
                }
                break;

            //左右手
            case 2:
                {
                    // After flipping the flag, SwitchShootButton tells the main UI to update its
                    // shoot button, and the icon is reset to the centre with no offset.
                    userdata.IsRight = !userdata.IsRight;
                    _ItemButText.text = GetSwtichHandleText(userdata.IsRight);
                    _ItemImage.sprite = GetStrongHandImage(userdata.IsRight);
                    GameMain.instance.uiMain.SwitchShootButton();

                    _ItemImage.transform.localPosition = Vector3.zero;
                    _ItemImage.SetNativeSize();
                }
                break;

            //恢复购买
            case 3:
                {
                    // Restore is started with a null callback, so nothing here waits for its
                    // result; the label is rewritten right away.
                    GameController._instance.m_Purchaser.RestorePurchases(null);
                    if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
                    {
                        _ItemButText.text = "恢复";
                    }
                    else if (GameMain.instance._CurrentGameLanguage == GameLanguage.En)
                    {
                        _ItemButText.text = "Restore";
                    }
                }
                break;
        }
        // Runs for every case, including indices outside 0 to 3.
        ShowGlow();
    }


    /// <summary>
    /// 开启或者关闭音效
    /// </summary>
    /// <param name="onoff"></param>
    /// <returns></returns>
    private Sprite GetAudioImage(bool onoff)
    {
        // Both states come from the same atlas under TexturesOnLoad/UITextureGroups; only the
        // sprite name changes.
        if (onoff)
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "Setting_" + 3);
        }
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "CloseAudioImage");
    }

    private Sprite GetStrongHandImage(bool onoff)
    {
        if (onoff)
        {
            return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "RightHandle");
        }
        return CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "LiftHandle");
    }

    private Sprite GetVibratorImage(bool onoff)
    {
        if (onoff)
        {
            return Resources.Load<Sprite>("TexturesOnLoad/Restore");
        }
        return Resources.Load<Sprite>("TexturesOnLoad/Restore");
    }

    private string GetSwtichHandleText(bool onoff)
    {
        if (onoff)
        {
            if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
            {
                return "左手";
            }
            else
            {
                return "left";
            }
        }
        else
        {
            if (GameMain.instance._CurrentGameLanguage == GameLanguage.Cn)
            {
                return "右手";
            }
            else
            {
                return "right";
            }
        }
    }

    /// <summary>
    /// 显示可点击按钮的按钮光效
    /// </summary>
    public void ShowGlow()
    {
        // Returns early when the row has no glows or its button is not interactable. Otherwise the
        // first animation that is not playing is shown and started, so quick repeated clicks use
        // the next glow while earlier ones still run. Once all are playing, a click adds none.
        if (_ItemGlowList.Count == 0)
        {
            return;
        }

        if (_ItemButton.interactable == false)
        {
            return;
        }

        for (int i = 0; i < _ItemGlowList.Count; i++)
        {
            if (_ItemGlowList[i].isPlaying == false)
            {
                _ItemGlowList[i].gameObject.SetActive(true);
                _ItemGlowList[i].Play();
                break;
            }
        }
    }

    public void HideGlow()
    {
        // Deactivates every glow object whether or not its animation is still running.
        foreach (Animation glow in _ItemGlowList)
        {
            glow.gameObject.SetActive(false);
        }
    }

}
