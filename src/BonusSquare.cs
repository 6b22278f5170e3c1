/*
 * Runs a timed bonus square: each enable starts a 15-second countdown shown as text, and the
 * square hides when time runs out. ShowBouns plays the burst and, 0.1 seconds later, opens a
 * random reward panel and hides the square.
 */
using GameBasic;
using UnityEngine;

public class BonusSquare : MonoBehaviour
{
    public GameObject BounsParent;
    public ParticleSystem BoomEffect;
    public TextMesh BounsText;


    private TimeCounter m_DieTime = new TimeCounter();

    void Start()
    {

    }

    private void Update()
    {

        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget())
        {
            //死亡倒计时初始化
            m_DieTime.Update();
            // Casting to int drops the fraction, so 14.7 left shows as 14.
            int Time = (int)(m_DieTime.target - m_DieTime.Time);
            BounsText.text = string.Empty + Time;
        }

        
        if (m_DieTime.HasTarget()&&m_DieTime.ReachTarget())
        {
            //死亡计时时间达到，隐藏奖励方块
            BounsParent.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Pausing here keeps the burst from showing until ShowBouns plays it.
        BoomEffect.Pause();
        m_DieTime.SetTarget(15f);
        m_DieTime.Start();
    }

    public void ShowBouns()
    {
        BoomEffect.Play();
        Invoke("ShowBounsPanel", 0.1f);
    }
    private void ShowBounsPanel()
    {
        GameMain.instance.uiMain.m_RewardPanel = GameController._instance.OpenUIRamdomRewardPanel();
        GameMain.instance.uiMain.IsShowBouns = false;
        BounsParent.SetActive(false);
    }
}
