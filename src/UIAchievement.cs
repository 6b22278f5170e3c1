/*
 * Achievement window that is built once, on first entry. OnEnter calls InitGame. The first time,
 * it creates one prefab row per entry in GameResInfo's achievement data and wires the close
 * button. On later entries it only calls ResetData on the existing rows. Closing turns off the
 * main UI's gift light and closes the current panel through the panel manager.
 */
using CommonWorkFlow.UIBase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievement : BaseView
{
    List<AchieveEle> AchieveList = new List<AchieveEle>();
    bool IsBuild = false;
    Transform AchieveContent;
	Text title;
	public HCTweenRectTranPosition _htcTween;
    public override void OnEnter()
	{
		InitGame ();
		base.OnEnter();
	}
	public override void OnExit()
	{
        GameSoundManager._Ins.PlaySound("MachineDoorClose");

        base.OnExit();
	}
	public void ShowTween()
	{
		_htcTween.PlayForward();
        GameSoundManager._Ins.PlaySound("MachineDoor");
    }
	void Start () {
		title = transform.Find("Tween/Achievement/Title").GetComponent<Text>();
		title.text = GameMain.instance.GetGameLanguageText("Mission");
	}
	

	void Update () {
		
	}
	void BuildUI()
	{
		IsBuild = true;
		int AchieveNum =  GameResInfo.instance.GameAchieveData.Count;
		AchieveContent = transform.Find("Tween/Achievement/Scroll View/Viewport/Content");
		// Content height is 360 per row, so 5 achievements give a height of 1800 and the scroll
		// view can reach every row.
		AchieveContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0,360 * AchieveNum);
        for (int i = 0; i < AchieveNum; i++)
		{ 
			AchieveEle ele = Instantiate(Resources.Load<AchieveEle>("Prefabs/UI/AchieveEle"));
			// Each row is given its index, which matches its position in GameAchieveData.
			ele.InitData(i);
			ele.transform.SetParent(AchieveContent);
			ele.transform.localScale = Vector3.one;
			AchieveList.Add(ele);
		}
		// The listener is added only during the single build, so it is never registered more than
		// once.
		transform.Find("Tween/CloseButton").GetComponent<Button>().onClick.AddListener(CloseWindos);
    }
	void InitGame()
	{
		base.OnEnter();
		if (!IsBuild) {
			BuildUI ();
		} else {
			for (int i = 0; i < AchieveList.Count;i++) {
				AchieveList [i].ResetData ();
			}
		}
	}
	void CloseWindos()
	{
        GameMain.instance.uiMain.SwitchGiftLight(false);
        GameController._instance.pm.CloseCurrentPanel();
    }
}
