/*
 * Runs the bullet power boost earned by watching a rewarded video. Each reward adds AddTime to a
 * remaining time stored in UserData, raises a power level and restarts a countdown. Update ticks
 * that countdown, writes the remaining time back to UserData and fills the slider, and clears the
 * boost when the countdown ends. SetBulletPower turns the level into a BulletManager multiplier,
 * and ButtonText describes the next reward. The remaining time is computed as the stored max minus
 * elapsed time, so the max must be reset whenever the countdown restarts.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class FloatReward : MonoBehaviour
{
    /// <summary>
    /// Seconds added per reward; ButtonText shows it in minutes, so 100 / 60 is shown as "1.67".
    /// </summary>
    public float AddTime = 100f;

    public Slider m_BonusSlider;

    public Button m_RewardButton;

    public Text Bouns_Power_text, Bouns_Time_text;

    GameBasic.TimeCounter m_DieTime = new GameBasic.TimeCounter();

    void OnEnable()
    {
    }

    void Start()
    {
        // Resumes the saved remaining time, so a boost survives reloading the scene; the max is
        // that time, as the countdown in Update counts down from it.
        UserData.instance.Bouns_MaxDieTime = UserData.instance.Bouns_DieTime;
        m_DieTime.SetTarget(UserData.instance.Bouns_DieTime);

        m_DieTime.Start();

        SetBulletPower();

        ButtonText();

        m_RewardButton.onClick.AddListener(WacthAdsVideo);
    }

    void Update()
    {
        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget())
        {
            m_DieTime.Update();
            // Remaining time is derived rather than decremented: with a max of 130 and 30 seconds
            // elapsed, 100 is stored.
            UserData.instance.Bouns_DieTime = UserData.instance.Bouns_MaxDieTime - m_DieTime.Time;
            Debug.LogError("@@@_Bouns_DieTime__0_" + UserData.instance.Bouns_DieTime + "__" + UserData.instance.Bouns_MaxDieTime + "__" + m_DieTime.Time);
            // Lerp from 0 to 1 returns the completion clamped to that range, so the slider fills
            // as the boost runs out.
            m_BonusSlider.value = Mathf.Lerp(0, 1f, m_DieTime.Completion);
        }
        // On expiry every boost value is cleared, and SetBulletPower falls back to level 0, which
        // is multiplier 1.
        if (m_DieTime.HasTarget() && m_DieTime.ReachTarget())
        {
            UserData.instance.Bouns_DieTime = 0;
            UserData.instance.Bouns_MaxDieTime = 0;
            UserData.instance.Bouns_powerLevel = 0;
            m_BonusSlider.value = 0;
            SetBulletPower();
        }
        ButtonText();
    }

    void WacthAdsVideo()
    {
        // The boost is handed on only through uiMain.m_Action, which is set before the ad starts;
        // the success callback itself calls only AchieveReward(1).
        GameMain.instance.uiMain.m_Action = BulletPoweUp;

        SDKSupervisorDemo._ins.ShowADS(2,2,delegate()
        {
            UnityADSClass.m_Instance.AchieveReward(1);
        },delegate()
        {

        },delegate()
        {

        });

        // In edit test mode the reward is granted at once, without waiting for any ad callback.
        if (GameController._instance.m_EditTest)
        {
            UnityADSClass.m_Instance.AchieveReward(1);
        }
    }

    void BulletPoweUp()
    {
        // Time stacks: 30 seconds left plus 100 gives 130, and the max is reset so that the
        // countdown and the slider start over from the new total.
        UserData.instance.Bouns_DieTime += AddTime;
        UserData.instance.Bouns_MaxDieTime = UserData.instance.Bouns_DieTime;
        UserData.instance.Bouns_powerLevel += 1;
        SetBulletPower();
        m_DieTime.SetTarget(UserData.instance.Bouns_DieTime);
        m_DieTime.Start();
    }

    void SetBulletPower()
    {
        // Without a BulletManager the level is kept in UserData but not applied.
        if (BulletManager.instance != null)
        {

            // Levels map to 1, 2, 2.5 and 3 times; levels of 3 and above, and any negative level,
            // fall to the default of 3.
            switch (UserData.instance.Bouns_powerLevel)
            {
                case 0:
                    BulletManager.instance.SetPowerMultiple(1);
                    break;
                case 1:
                    BulletManager.instance.SetPowerMultiple(2);
                    break;
                case 2:
                    BulletManager.instance.SetPowerMultiple(2.5f);
                    break;
                default:
                    BulletManager.instance.SetPowerMultiple(3);
                    break;
            }
        }
    }

    void ButtonText()
    {
        string powerText = string.Empty, timeText = string.Empty;

        string addMinutes = (AddTime / 60).ToString("0.00");

        // The texts describe the next reward, one level ahead: at level 0 the button offers X2,
        // which is what level 1 applies.
        switch (UserData.instance.Bouns_powerLevel)
        {
            case 0:
                powerText = "Bullet Power X2";
                timeText = "for " + addMinutes + "min";
                break;
            case 1:

                powerText = "Bullet Power X2.5";
                // The casts and the / operator bind before +, so 75.4 seconds gives "for 1:15 +
                // 1.67min".
                timeText = "for " + (int)(UserData.instance.Bouns_DieTime) / 60 + ":" + ((int)(UserData.instance.Bouns_DieTime) % 60).ToString("00") + " + " + addMinutes + "min";
                break;

            default:

                powerText = "Bullet Power X3";

                timeText = "for " + (int)(UserData.instance.Bouns_DieTime) / 60 + ":" + ((int)(UserData.instance.Bouns_DieTime) % 60).ToString("00") + " + " + addMinutes + "min";
                break;
        }
        Bouns_Power_text.text = powerText;

        Bouns_Time_text.text = timeText;
    }
}
