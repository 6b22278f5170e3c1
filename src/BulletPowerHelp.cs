/*
 * Keeps a timed bullet power boost running across sessions. Start subtracts the seconds elapsed
 * since the date stored in UserData.instance.version from the saved remaining time Bouns_DieTime
 * and keeps the result in Bouns_MaxDieTime. If time remains, it restarts the counter and shows the
 * "PowerNow" sprite; otherwise it clears the boost fields and shows "PowerWait". Each frame the
 * counter writes the remaining time back to Bouns_DieTime and drains the slider, and at the end it
 * clears everything. PowerUp starts a countdown from whatever Bouns_DieTime holds, so that value
 * must be set before calling it.
 */
using CommonWorkFlow;
using GameBasic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BulletPowerHelp : MonoBehaviour {

    public static BulletPowerHelp instance;

    public Image Slider;

    public Image PowerButton;

    private TimeCounter m_DieTime = new TimeCounter();

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        DateTime PostTime = DateTime.Now;
        // Convert.ToDateTime parses the stored string as a date and throws FormatException if it
        // is not one. Example: 120 s saved and 30 s elapsed gives Bouns_MaxDieTime = 90.
        TimeSpan time = PostTime - Convert.ToDateTime(UserData.instance.version);
        UserData.instance.Bouns_MaxDieTime = UserData.instance.Bouns_DieTime - (float)time.TotalSeconds;
        if (UserData.instance.Bouns_MaxDieTime <= 0)
        {
            UserData.instance.Bouns_DieTime = 0;
            UserData.instance.Bouns_MaxDieTime = 0;
        }
        if (UserData.instance.Bouns_DieTime > 0)
        {
            m_DieTime.SetTarget(UserData.instance.Bouns_MaxDieTime);
            m_DieTime.Start();
            PowerButton.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "PowerNow");
            PowerButton.SetNativeSize();
        }
        else
        {
            UserData.instance.Bouns_DieTime = 0;
            UserData.instance.Bouns_MaxDieTime = 0;
            UserData.instance.Bouns_powerLevel = 0;
            Slider.fillAmount = 0;
            PowerButton.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "PowerWait");
            PowerButton.SetNativeSize();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget())
        {
            m_DieTime.Update();
            // Remaining time is the full span minus elapsed time, so Bouns_DieTime always holds a
            // value that can be saved and resumed.
            UserData.instance.Bouns_DieTime = UserData.instance.Bouns_MaxDieTime - m_DieTime.Time;
            // Fill runs from 1 at the start down to 0 at the end of the countdown.
            Slider.fillAmount = Mathf.Lerp(1.0f, 0.0f, m_DieTime.Completion);
        }
        // Stays true on later frames, so the reset and sprite load repeat every frame until a new
        // target is set.
        if (m_DieTime.HasTarget() && m_DieTime.ReachTarget())
        {
            UserData.instance.Bouns_DieTime = 0;
            UserData.instance.Bouns_MaxDieTime = 0;
            UserData.instance.Bouns_powerLevel = 0;
            Slider.fillAmount = 0;
            PowerButton.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "PowerWait");
            PowerButton.SetNativeSize();
        }
    }

    public void PowerUp()
    {
        PowerButton.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/UITextureGroups", "PowerNow");
        PowerButton.SetNativeSize();
        m_DieTime.SetTarget(UserData.instance.Bouns_DieTime);
        m_DieTime.Start();
    }

    public float Completion()
    {
        return m_DieTime.Completion;
    }
}
