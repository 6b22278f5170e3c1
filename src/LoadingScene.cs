/*
 * Loads the GameMainScreen scene in the background while fading an image in step with a smoothed
 * percentage, activating the scene only after the display reaches 100. Two texture atlases are
 * requested alongside the scene load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CommonWorkFlow;
using UnityEngine.EventSystems;
public class LoadingScene : MonoBehaviour
{
    AsyncOperation asyncOperation;
    float percentage;
    float loadingSpeed = 1;

    public Slider mySlider;
    public Image Image;
    public AnimationCurve m_LerpCurve;
    void Awake()
    {

    }
    // Use this for initialization
    void Start()
    {
        LoadButton();
    }
    void LoadButton()
    {
        StartCoroutine(StartLoading());
    }
    IEnumerator StartLoading()
    {
        //显示进度（整数，从0到100）
        int displayProgress = 0;
        //实际进度目标
        int toProgress = 0;
        //异步场景加载（就是unity里面的场景，比如战斗场景，主游戏场景等，不是发生本次游戏更新的时候的第一个弹出界面）
        AsyncOperation op = SceneManager.LoadSceneAsync("GameMainScreen");
        PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup");
        PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups");
        //跳转场景允许为False（后续代码执行完毕，此值为True，场景才能跳转。此处逻辑为手动跳转场景）
        op.allowSceneActivation = false;
        //unitypro里面说，加载场景完成通常需要10几帧的针，当progress值为0.9的时候，才会进行场景的跳转，所以小于0.9
        while (op.progress < 0.9f)
        {
            //预期进度为场景跳转的进度，赋值给预期进度
            toProgress = (int)(op.progress * 100);
            //当现实进度小于预期进度，现实进度就慢慢的加1
            while (displayProgress < toProgress)
            {
                //显示进度递增
                ++displayProgress;
                // Each step waits a frame, so the display lags behind real progress: a jump to 45
                // takes 45 frames to show.
                SetLoadingPercentage(displayProgress);
                yield return new WaitForEndOfFrame();
            }
            yield return null;
        }

        // Progress stops at 0.9 while activation is held, so the rest up to 100 is counted out
        // here one step per frame before activation is allowed.
        toProgress = 100;
        while (displayProgress < toProgress)
        {
            ++displayProgress;
            SetLoadingPercentage(displayProgress);
            yield return new WaitForEndOfFrame();
        }

        //结束跳转标志为True，也即是跳转场景执行。
        op.allowSceneActivation = true;


    }

    /// <summary>
    /// 按进度设置图片透明度
    /// </summary>
    /// <param name="displayProgress"></param>
    void SetLoadingPercentage(float displayProgress)
    {
        // Progress 0–100 is scaled by 0.03 to curve time 0–3; for example, 50 samples the curve at
        // 1.5 for the alpha.
        Image.color = new Color(1, 1, 1, m_LerpCurve.Evaluate(displayProgress*0.03f));
    }

}
