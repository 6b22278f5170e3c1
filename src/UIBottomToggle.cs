/*
 * Runs the bottom tab bar, where each child of the toggle group is a tab whose checkmark sprite
 * and label color show whether it is on. Start builds the tab, label and checkmark lists from the
 * group's children and registers one listener per tab. ToggleValueChanged then restyles every tab,
 * opens the matching bottom panel through GameMain, and advances or shows the new player guide.
 * Labels come from GameMain's language texts and can be refreshed with UpdateGameLanguage once
 * Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UIBottomToggle : MonoBehaviour {
    public ToggleGroup _ToggleGroup;

    /// <summary>
    /// Rebuilt from the group's children in Start, so entries set in the inspector are replaced.
    /// </summary>
    public List<Toggle> _ToggleList = new List<Toggle>();

    private List<Image> _toggleImage = new List<Image>();
    private List<Text> _ToggleLabel = new List<Text>();

    /// <summary>
    /// Found under tab 3 only; ChangeSettingImageColor tints it with that tab's label color.
    /// </summary>
    private Image _SettingImage;
    public Color _StartColor;

    public Color _TargetColor;

    public Sprite[] markSprite;

    public GameObject SettingTips;
    private void Awake()
    {

        // Falls back to a ToggleGroup on this same GameObject.
        if (_ToggleGroup == null)
            _ToggleGroup = GetComponent<ToggleGroup>();
    }

    // Use this for initialization
    void Start () {
        _ToggleList = new List<Toggle>();
        // Every child needs a Toggle with Background/Label and Background/Checkmark, and the
        // fourth child also SettingImage and Tips; positions follow child order, so index i is the
        // same tab in all three lists.
        for (int i = 0; i < _ToggleGroup.transform.childCount; i++)
        {
            _ToggleList.Add(_ToggleGroup.transform.GetChild(i).GetComponent<Toggle>());
            _ToggleLabel.Add(_ToggleList[i].transform.Find("Background/Label").GetComponent<Text>());
            _toggleImage.Add(_ToggleList[i].transform.Find("Background/Checkmark").GetComponent<Image>());
            if (i == 3)
            {
                _SettingImage = _ToggleList[i].transform.Find("SettingImage").GetComponent<Image>();
                SettingTips = _ToggleList[i].transform.Find("Tips").gameObject;
            }
            // On tabs get markSprite 0 and _StartColor, off tabs markSprite 1 and _TargetColor,
            // matching the later restyling in ToggleValueChanged.
            if (_ToggleList[i].isOn)
            {
                _toggleImage[i].sprite = markSprite[0];
                _ToggleLabel[i].color = _StartColor;
                ChangeSettingImageColor(i, _StartColor);
            }
            else
            {
                _toggleImage[i].sprite = markSprite[1];
                _ToggleLabel[i].color = _TargetColor;
                ChangeSettingImageColor(i, _TargetColor);
            }
            _ToggleLabel[i].text = StartGameLanguage(i);
            // Every tab calls the same handler, which finds the selected tab again by scanning
            // isOn.
            _ToggleList[i].onValueChanged.AddListener((bool isOn) => { ToggleValueChanged(isOn); });
        }


    }

    void ToggleValueChanged(bool isOn)
    {
        // Handled only for the toggle being turned on, so the click sounds once a switch. Group
        // exclusivity turns the others off.
        if (isOn)
        {
            GameSoundManager._Ins.PlaySound("ClickTag", 1.0f);

            for (int i = 0; i < _ToggleList.Count; i++)
            {
                if (_ToggleList[i].isOn)
                {
                    // Guide steps: step 13 advances when tab 2 opens with level 31 or more and no
                    // big balls, and step 11 advances when tab 0 opens. The checks below run in
                    // the same pass, so going from 11 to 12 on tab 0 reaches step 12 with i 0 and
                    // opens the finger at once.
                    if (i == 2 && UserData.instance.IsGuideState == true && UserData.instance.level >= 31 && UserData.instance.bigBallCount == 0 && UserData.instance.newPlayerIndexCount == 13)
                    {
                        UserData.instance.newPlayerIndexCount++;
                        GameMain.instance._newPlayerGuide.GuideCondition(14);
                    }
                    if (UserData.instance.IsGuideState == true)
                    {
                        if (i == 0 && UserData.instance.newPlayerIndexCount == 11)
                        {
                            UserData.instance.newPlayerIndexCount++;
                            GameMain.instance._newPlayerGuide.GuideCondition(12);
                        }
                        // At steps 4, 12 and 14 the guide expects tabs 1, 0 and 2: the expected
                        // tab shows the finger, and any other tab hides the guide.
                        if (UserData.instance.newPlayerIndexCount == 4)
						{
							if (i != 1)
							{
								GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
							}
							else
							{
								GameMain.instance._newPlayerGuide.OpenNewPlayerFinger();
							}
						}
						if (UserData.instance.newPlayerIndexCount == 12)
						{
							if (i != 0)
							{
								GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
							}
							else
							{
								GameMain.instance._newPlayerGuide.OpenNewPlayerFinger();
							}
						}
                        if (UserData.instance.newPlayerIndexCount == 14)
                        {
                            if (i != 2)
                            {
                                GameMain.instance._newPlayerGuide.HideNewPlayerGuide();
                            }
                            else
                            {
                                GameMain.instance._newPlayerGuide.OpenNewPlayerFinger();
                            }
                        }
                    }
                    

                    _toggleImage[i].sprite = markSprite[0];
                    // Only the tab that is on opens its bottom panel.
                    GameMain.instance.uiMain.OpenBottomPanel(i);
                    _ToggleLabel[i].color = _StartColor;
                    ChangeSettingImageColor(i, _StartColor);
                }
                else
                {
                    _toggleImage[i].sprite = markSprite[1];
                    _ToggleLabel[i].color = _TargetColor;
                    ChangeSettingImageColor(i, _TargetColor);
                }
            }
        }

    }

    private void ChangeSettingImageColor(int index,Color color)
    {
        if (index == 3)
        {
            _SettingImage.color = color;
        }
    }
    /// <summary>
    /// Language keys for tabs 0 to 3; any other index gives an empty label.
    /// </summary>
    private string StartGameLanguage(int index)
    {
        switch (index)
        {
            case 0:
                return GameMain.instance.GetGameLanguageText("Gain");
            case 1:
                return GameMain.instance.GetGameLanguageText("Balls");
            case 2:
                return GameMain.instance.GetGameLanguageText("Prestige");
            case 3:
                return GameMain.instance.GetGameLanguageText("SHOP");
            default:
                return string.Empty;
        }
    }

    public void UpdateGameLanguage()
    {
        // Covers only labels collected in Start; before that the list is empty.
        for (int i = 0; i < _ToggleLabel.Count; i++)
        {
            _ToggleLabel[i].text = StartGameLanguage(i);
        }
    }

    private void ResetSetTips()
    {
        bool isShow = false;
        // Shows the tips marker when at least one achievement reports its mission complete, and
        // calls SetActive only when the state changes.
        for (int i = 0; i < UserData.instance.PlayerAchieveDataList.Count; i++)
        {
            if (UserData.instance.PlayerAchieveDataList[i].MissionComplete())
            {
                isShow = true;
            }
        }

        if (SettingTips.activeSelf != isShow)
        {
            SettingTips.SetActive(isShow);
        }
    }
}
