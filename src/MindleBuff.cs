/*
 * Polls UserData every frame and shows two timed boosts on screen. The power boost is shown with
 * its remaining time and multiplier. The auto shoot boost is shown with its remaining time and
 * also switches the main UI power light. Each panel is shown while its time is above zero and
 * hidden otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using CommonWorkFlow;
using DG.Tweening;
using GameAnalyticsSDK;

public class MindleBuff : MonoBehaviour
{
    public GameObject PowerBuff;
    public Text PowerTime;
    public Text PowerLevel;

    public GameObject AutoShootBuff;
    public Text AutoShootTime;

    void Start()
    {

    }


    void Update()
    {
        if (UserData.instance.Bouns_DieTime > 0)
        {
            // Whole seconds are shown as mm:ss with two digits each, so 125.9 gives "02:05".
            PowerTime.text = ((int)(UserData.instance.Bouns_DieTime) / 60).ToString("00") + ":" + ((int)(UserData.instance.Bouns_DieTime) % 60).ToString("00");
            PowerLevel.text = "X" + UserData.instance.Power_Multiple;
            // Checking activeSelf first means SetActive is called only when the state changes.
            if (!PowerBuff.activeSelf)
            {
                PowerBuff.SetActive(true);
            }
        }
        else
        {
            if (PowerBuff.activeSelf)
            {
                PowerBuff.SetActive(false);
            }
        }

        if (UserData.instance.tapXSixTime > 0)
        {
            AutoShootTime.text = ((int)(UserData.instance.tapXSixTime) / 60).ToString("00") + ":" + ((int)(UserData.instance.tapXSixTime) % 60).ToString("00");
            if (!AutoShootBuff.activeSelf)
            {
                AutoShootBuff.SetActive(true);
            }
            // ShowPowerLight is called on every frame, not only on a change; the null check skips
            // it while no main UI exists.
            if (GameMain.instance.uiMain != null)
            {
                GameMain.instance.uiMain.ShowPowerLight(true);
            }
        }
        else
        {
            if (AutoShootBuff.activeSelf)
            {
                AutoShootBuff.SetActive(false);
            }
            if (GameMain.instance.uiMain != null)
            {
                GameMain.instance.uiMain.ShowPowerLight(false);
            }
        }
    }
}
