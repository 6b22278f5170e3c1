/*
 * Drives the new-player tutorial as a step machine on UserData.newPlayerIndexCount.
 * GuideCondition(ID) advances the step only when ID matches the current one, sometimes skipping
 * steps, and JudgeTheCondition then shows the guide for the new step until guideStep is reached.
 * ShowNewPlayerGuide either parks the guide by setting OpenListener when a gold or level
 * requirement is unmet, or schedules the finger to tween to the matching CircleGuidanceController
 * target. While parked, GuideCondition does nothing, and OpenGuideListener re-checks the parked
 * step to resume it.
 */
using CommonWorkFlow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerGuide : MonoBehaviour
{
    public Image panelImage;        //新手引导遮罩的UI

    public CircleGuidanceController _circleGuidanceController;//脚本

    public UserData _useData;
    public UIMain _uiMain;

    public Transform fingerTransform;
    public Animation fingerAnimation;
    /// <summary>
    /// Sprites of the finger icon; when left empty in the inspector, ChangeSorting fills them from
    /// the child named shouzhi.
    /// </summary>
    public SpriteRenderer[] fingerChilds;
    /// <summary>
    /// Original colours of fingerChilds, index for index; hiding sets the sprites clear and showing
    /// copies these colours back.
    /// </summary>
    public Color[] fingerColors;

    /// <summary>
    /// GuideCondition ignores every call while this is true; the step-specific handlers below clear
    /// it when their requirement is met.
    /// </summary>
    public bool OpenListener = false;   //新手引导流程监听是否打开
    public bool AnimationPlaying;       //动画状态

    /// <summary>
    /// Step count at which the guide ends: JudgeTheCondition turns IsGuideState off once
    /// newPlayerIndexCount reaches it.
    /// </summary>
    public int guideStep = 15; //新手引导阶段索引

    //新手引导索引
    public int[] newPlayerGuideInde = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    private float animationTime = 0.3f;
    /// <summary>
    /// The first FingerMoveAnimation call jumps the finger into place instead of tweening.
    /// </summary>
    bool isFirst = true;

    void Awake()
    {
        _useData = UserData.instance;
        GameMain.instance._newPlayerGuide = this;
        _uiMain = GameMain.instance.uiMain;
        _circleGuidanceController = GetComponent<CircleGuidanceController>();
        // A player already past step 0 starts with the overlay hidden and a dimmed,
        // half-transparent mask colour.
        if(_useData.newPlayerIndexCount!=0){
            gameObject.SetActive(false);
            panelImage.color = new Color(0.2830189f, 0.2830189f, 0.2830189f, 0.5f);
        }
    }
    #region 判断新玩家是否玩过新手引导
    /// <summary>
    /// Shows the guide for the current step while it is below guideStep; at or past guideStep,
    /// IsGuideState is switched off so later checks return early.
    /// </summary>
    public void JudgeTheCondition()
    {
        if (!_useData.IsGuideState)
        {
            return;
        }
        if (_useData.newPlayerIndexCount < guideStep)
        {
            ShowNewPlayerGuide();
        }
        else
        {
            _useData.IsGuideState = false;
        }
    }
    #endregion

    #region 改变新手指引的Sorting Layer

    void ChangeSorting()
    {
        // The lazy fill runs only when the inspector array is empty, and fingerColors is rebuilt
        // with it so both arrays keep the same length.
        if (fingerChilds.Length == 0)
        {
            fingerChilds = fingerTransform.transform.Find("shouzhi").GetComponentsInChildren<SpriteRenderer>();
            fingerColors = new Color[fingerChilds.Length];
            for (int i = 0; i < fingerChilds.Length; i++)
            {
                fingerColors[i] = fingerChilds[i].color;
            }
        }

        // Step 10 raises the finger sprites to sorting order 25; every other step puts them back
        // at 0.
        if (_useData.newPlayerIndexCount == 10)//设置新手引导的图层顺序
        {
            for (int i = 0; i < fingerChilds.Length; i++)
            {
                fingerChilds[i].sortingOrder = 25;
            }
        }
        else
        {
            for (int i = 0; i < fingerChilds.Length; i++)
            {
                fingerChilds[i].sortingOrder = 0;
            }
        }
    }

    #endregion

    #region 动画播放和丢失后解决方案

    void ProcessOperation()
    {

        // Steps 1 and 5 use the alternate finger clip.
        if (_useData.newPlayerIndexCount == 1 || _useData.newPlayerIndexCount == 5)
        {
            fingerAnimation.Play("TipsAnimation_1");
        }
        else
        {
            fingerAnimation.Play("TipsAnimation");
        }
        for (int i = 0; i < fingerChilds.Length; i++)
        {
            fingerChilds[i].color = fingerColors[i];
        }
        // Steps 11 and 13 are skipped when their bottom toggle (0 or 2) is already on, while steps
        // 3, 12 and 14 switch their toggle on for the player.
        if (_useData.newPlayerIndexCount == 3)
        {
            if (!GameMain.instance.uiMain._BottomToggle._ToggleList[1].isOn)
            {
                GameMain.instance.uiMain._BottomToggle._ToggleList[1].isOn = true;
            }
        }
        else if (_useData.newPlayerIndexCount == 11)
        {
            if (GameMain.instance.uiMain._BottomToggle._ToggleList[0].isOn)
            {
                _useData.newPlayerIndexCount += 1;
            }
        }
        else if (_useData.newPlayerIndexCount == 12)
        {
            if (!GameMain.instance.uiMain._BottomToggle._ToggleList[0].isOn)
            {
                GameMain.instance.uiMain._BottomToggle._ToggleList[0].isOn = true;
            }
        }
        else if (_useData.newPlayerIndexCount == 13)
        {
            if (GameMain.instance.uiMain._BottomToggle._ToggleList[2].isOn)
            {
                _useData.newPlayerIndexCount += 1;
            }
        }
        else if (_useData.newPlayerIndexCount == 14)
        {
            if (!GameMain.instance.uiMain._BottomToggle._ToggleList[2].isOn)
            {
                GameMain.instance.uiMain._BottomToggle._ToggleList[2].isOn = true;
            }
        }
        //提前判断 防止导致数组越界
        if (_useData.newPlayerIndexCount >= 15)
        {
            _useData.newPlayerIndexCount = 14;
        }
    }

    #endregion

    #region 新手引导流程对应的方法

    //新手引导流程
    public void ShowNewPlayerGuide()
    {
        // Nothing happens without a controller or targets; a null target for the step hides the
        // guide instead.
        if (_circleGuidanceController == null || _circleGuidanceController.Target.Count <= 0)
        {
            return;
        }
        if (_circleGuidanceController.Target[_useData.newPlayerIndexCount] == null)
        {
            Debug.LogError("没有这个新手引导");
            HideNewPlayerGuide();
            return;
        }

        ChangeSorting();

        // From step 2 on the mask overlay starts hidden; the scheduled call below re-enables it
        // only for steps below 3.
        if (_useData.newPlayerIndexCount > 1)
        {
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
        // Step 3 parks until saved plus current gold reaches 200, but only while both gold indexes
        // are 0. Example: 150 saved plus 30 current is 180, so the guide parks.
        if (_useData.newPlayerIndexCount == 3)
        {
            if (_useData.goldIndex == 0 && GameMain.instance._CurrentGoldIndex == 0)
            {
                if (_useData.gold + GameMain.instance._CurrentGold < 200)
                {
                    OpenListener = true;
                    HideNewPlayerGuide();
                    return;
                }
            }
        }
        // Steps 5 and 6 show no finger.
        if (_useData.newPlayerIndexCount == 5 || _useData.newPlayerIndexCount == 6)
        {
            return;
        }
        // Step 9 parks below level 11; at level 11 or more, any parked state is cleared and the
        // finger shows.
        if (_useData.newPlayerIndexCount == 9)
        {
            if (_useData.level < 11)
            {
                OpenListener = true;
                HideNewPlayerGuide();
                return;
            }
            else
            {
                if (OpenListener)
                {
                    OpenListener = false;
                }
            }
        }
        if (_useData.newPlayerIndexCount == 13)
        {
            if (_useData.level < 31 || _useData.bigBallCount != 0)
            {
                HideNewPlayerGuide();
                return;
            }
        }
        // With bigBallCount nonzero, step 14 also shows nothing.
        if ((_useData.newPlayerIndexCount == 13 || _useData.newPlayerIndexCount == 14) && _useData.bigBallCount != 0)
        {
            return;
        }
        AnimationPlaying = true;
        float _time = 0;
        // Step 10 waits 0.3 before the finger moves and other steps wait 0.1; the overlay call
        // below uses 0.3 for every step.
        if (_useData.newPlayerIndexCount == 10)
        {
            _time = 0.3f;
        }
        else
        {
            _time = 0.1f;
        }

        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            OpenNewPlayerFinger();              //打开新手引导上的手指图标
            ProcessOperation();
            // ProcessOperation runs first, so a skip it makes (11 to 12, 13 to 14) is already
            // applied when the target is picked; Vector3.zero selects the target-following branch,
            // which clears AnimationPlaying when the tween ends.
            FingerMoveAnimation(fingerTransform, _circleGuidanceController.Target[_useData.newPlayerIndexCount].transform, Vector3.zero);

        }, _time);
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            if (_useData.newPlayerIndexCount < 3)
            {
                gameObject.SetActive(true);
                _circleGuidanceController.InitTargetSize();

            }
        }, 0.3f);
    }
    /// <summary>
    /// A non-zero extra moves the finger to that world position instead of the target. Only the
    /// first call teleports; later calls tween the position over animationTime (0.3) with DOTween,
    /// and only the target branch resets AnimationPlaying on completion.
    /// </summary>
    public void FingerMoveAnimation(Transform _myObj, Transform _target, Vector3 extra)
    {
        if (extra != Vector3.zero)
        {
            if (isFirst)
            {
                isFirst = false;
                _myObj.transform.position = extra;
                return;
            }

            DOTween.To(() =>
            {
                return _myObj.transform.position;
            }, (x) =>
            {
                _myObj.transform.position = x;
            }, extra, animationTime);
        }
        else
        {
            if (isFirst)
            {
                isFirst = false;
                _myObj.transform.position = _target.transform.position;
                return;
            }

            DOTween.To(() =>
            {
                return _myObj.transform.position;
            }, (x) =>
            {
                _myObj.transform.position = x;
            }, _target.transform.position, animationTime).OnComplete(() =>
            {
                AnimationPlaying = false;
            });
        }
    }

    public void HideNewPlayerGuide()//隐藏新手引导
    {
        // The finger object stays active; its sprites are made fully transparent, and
        // OpenNewPlayerFinger restores them from fingerColors.
        gameObject.SetActive(false);
        for (int i = 0; i < fingerChilds.Length; i++)
        {
            fingerChilds[i].color = Color.clear;
        }
    }
    public void OpenNewPlayerFinger()
    {
        if (!fingerTransform.gameObject.activeSelf)
            fingerTransform.gameObject.SetActive(true);
        for (int i = 0; i < fingerChilds.Length; i++)
        {
            fingerChilds[i].color = fingerColors[i];
        }
    }
    //新手引导的条件和对应的阶段
    public void GuideCondition(int ID)
    {
        // The call is ignored while parked, after the guide has ended, at or past guideStep, or
        // when ID is not the current step, so a stale or repeated event never advances the step.
        if (OpenListener)
        {
            return;
        }
        if (!_useData.IsGuideState)
        {
            return;
        }
        if (_useData.newPlayerIndexCount >= guideStep)
        {
            return;
        }
        if (ID != _useData.newPlayerIndexCount)
        {
            return;
        }
        switch (_useData.newPlayerIndexCount)
        {
            // Several steps jump: 1 goes to 3, 4 goes straight to 9, and step 6 may pass 7 through
            // TechnologyToggle. Steps 9 to 14 do not change the index here.
            case 0:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_01"]);
                    _useData.newPlayerIndexCount += 1;
                    break;
                }
            case 1:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_02"]);
                    _useData.newPlayerIndexCount += 2;
                    break;
                }
            case 2:
                {
                    _useData.newPlayerIndexCount += 1;
                    break;
                }
            case 3:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_03"]);
                    _useData.newPlayerIndexCount++;
                    if (!GameMain.instance.uiMain._BottomToggle._ToggleList[1].isOn)
                    {
                        GameMain.instance.uiMain._BottomToggle._ToggleList[1].isOn = true;
                    }
                    // OpenSecondBall may reset the step to 9, so it runs after the increment.
                    OpenSecondBall();
                    break;
                }
            case 4:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_04"]);
                    _useData.newPlayerIndexCount += 5;
                    BulletPower();
                    break;
                }
            case 5:
                {
                    _useData.newPlayerIndexCount += 1;
                    break;
                }
            case 6:
                {
                    _useData.newPlayerIndexCount++;
                    TechnologyToggle();
                    break;
                }
            case 7:
                {
                    _useData.newPlayerIndexCount += 1;
                    break;
                }
            case 8:
                {
                    TechnologyProfit();
                    break;
                }
            case 9:
                {
                    break;
                }
            case 10:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_05"]);
                    break;
                }
            case 11:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_06"]);
                    break;
                }
            case 12:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_07"]);
                    break;
                }
            case 13:
                {
                    break;
                }
            case 14:
                {
                    SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["guide_09"]);
                    break;
                }

            case 15:
                {
                    break;
                }
        }
        // A handler above that parked the guide stops the next step from showing now.
        if (OpenListener) return;
        JudgeTheCondition();
    }
    //比较特殊的新手引导
    private int shootCount;//射击次数
    /// <summary>
    /// Counts shots at step 1: the first four calls park the guide, and the fifth (shootCount
    /// already 4) resets the count and advances through GuideCondition(1).
    /// </summary>
    public void ClickShootButtonFive()
    {
        if (_useData.newPlayerIndexCount == 1)
        {
            if (shootCount >= 4)
            {
                shootCount = 0;
                OpenListener = false;
                GuideCondition(1);
            }
            else
            {
                shootCount++;
                OpenListener = true;
            }
        }
    }
    /// <summary>
    /// Returns false, showing nothing, only when both gold indexes equal goldIndex and saved plus
    /// current gold is below goldCount; every other case shows the guide and returns true.
    /// </summary>
    private bool JudgeGold(float goldCount, float goldIndex)
    {
        if (_useData.goldIndex == goldIndex)
        {
            if (GameMain.instance._CurrentGoldIndex == goldIndex)
            {
                if (_useData.gold + GameMain.instance._CurrentGold >= goldCount)
                {
                    ShowNewPlayerGuide();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            ShowNewPlayerGuide();
            return true;
        }
        ShowNewPlayerGuide();
        return true;
    }
    /// <summary>
    /// With ball 2 already bought the guide skips its step and goes on to the bullet power step,
    /// step 9.
    /// </summary>
    private void OpenSecondBall()
    {

        // With unlockBall[2] set, the guide shows for the current step (4 after
        // GuideCondition(3)); otherwise the step jumps to 9 and the bullet power check decides
        // whether to show or park.
        if (_useData.unlockBall[2])
        {
            ShowNewPlayerGuide();
        }
        else
        {
            _useData.newPlayerIndexCount = 9;
            BulletPower();
        }
    }
    private void InlimiteShootBoss()
    {
    }
    public void JudgeBossDie()//杀死Boss的回调
    {
    }
    public bool ChangeBossButtonState()//对应boss界面的Active方法 boss界面进入之前调用
    {
        if (_useData.newPlayerIndexCount == 6)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Called right after step 6 becomes 7; it moves on to 8 only when bottom toggle 0 is already
    /// on.
    /// </summary>
    private void TechnologyToggle()
    {
        if (!_uiMain._BottomToggle._ToggleList[0].isOn)
        {
            return;
        }
        _useData.newPlayerIndexCount++;
    }
    /// <summary>
    /// With any game gold the guide parks at step 8; with none it hides, moves on to step 9 and
    /// also parks. Either way OpenListener ends true, so GuideCondition(8) does not show the next
    /// step itself.
    /// </summary>
    private void TechnologyProfit()
    {
        if (_useData.gameGold >= 1)
        {
            OpenListener = true;
        }
        else
        {
            OpenListener = false;
            HideNewPlayerGuide();
            _useData.newPlayerIndexCount++;
            OpenListener = true;
        }
    }
    public void BulletPower()//子弹强化
    {
        // At level 11 or more, a parked guide is released and step 9 is re-entered through
        // GuideCondition(9), which then shows the finger; below 11 the guide parks and hides.
        if (_useData.level >= 11)
        {
            if (OpenListener)
            {
                OpenListener = false;
                GuideCondition(9);
            }
        }
        else
        {
            OpenListener = true;
            HideNewPlayerGuide();
        }
    }
    /// <summary>
    /// A nonzero argument overwrites the stored ClickCount first. At step 10 the guide advances to
    /// 11 as soon as the count is not negative; a negative count goes up by one per call and parks.
    /// For example, -2 parks twice and advances on the third call.
    /// </summary>
    public bool BulletPowerClick(int _ClickCount = 0)
    {
        if (_ClickCount != 0)
        {
            _useData.ClickCount = _ClickCount;
        }

        if (_useData.newPlayerIndexCount == 10)
        {

            if (_useData.ClickCount >= 0)
            {
                _useData.ClickCount = 0;
                OpenListener = false;
                _useData.newPlayerIndexCount++;
                // The index is already 11 here, so GuideCondition(11) matches, sends its event and
                // shows step 11.
                GuideCondition(11);
                return true;
            }
            else
            {
                _useData.ClickCount++;
                OpenListener = true;
                return false;
            }

        }
        return false;
    }
    public void ChangeAutoShootButtonState()
    {
        if (_useData.newPlayerIndexCount == 12)
        {
            _useData.tapXSixTime = 0;
            _uiMain._NewUIBottomPanels[0].SwitchTechnologyinteractable();

        }
    }
    /// <summary>
    /// From level 31 with no big balls, the guide moves forward to step 13 (never backward) and
    /// re-enters it; otherwise it hides.
    /// </summary>
    public void MyCurrentClevel()
    {
        if (_useData.level < 31 || _useData.bigBallCount != 0)
        {
            HideNewPlayerGuide();
        }
        else
        {
            if (_useData.newPlayerIndexCount<13)
            {
                _useData.newPlayerIndexCount = 13;
            }
            GameMain.instance._newPlayerGuide.GuideCondition(_useData.newPlayerIndexCount);
        }
    }
    #endregion
    /// <summary>
    /// 检查用户新手引导阶段是否到达监听，进行特殊阶段的处理
    /// </summary>
    public void OpenGuideListener()
    {
        // Re-checks the parked requirement of steps 3, 5, 8 and 9. These are separate ifs, so when
        // step 3 passes and OpenSecondBall jumps to 9, the step 9 check runs in the same call.
        if (OpenListener)
        {
            if (_useData.newPlayerIndexCount == 3)
            {
                OpenListener = !JudgeGold(200, 0);
                if (!OpenListener)
                {
                    OpenSecondBall();
                }
            }
            if (_useData.newPlayerIndexCount == 5)
            {
                InlimiteShootBoss();
            }

            if (_useData.newPlayerIndexCount == 8)
            {
                TechnologyProfit();
            }
            if (_useData.newPlayerIndexCount == 9)
            {
                BulletPower();
            }
        }
    }
}
