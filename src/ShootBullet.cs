/*
 * Handles the shoot button and automatic fire. A manual Shoot plays a sound, calls
 * BulletManager.SetBullet, fires every ball and plays the particle, while a repeating timed action
 * only fires the balls. The TimedAction objects advance only when Update ticks them, and each one
 * restarts itself from its own callback. Update also fills the ammo image from BulletManager and
 * maps the A key to Shoot.
 */
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class ShootBullet : MonoBehaviour
{
    public Image BulletRatio;
    public Button ShootButton;
    private ParticleSystem _ShootParticle;
    float ssTime;

    GameBasic.TimedAction m_ShootAction;
    GameBasic.TimedAction m_AutoGlowAction;

    void Awake()
    {
        _ShootParticle = transform.Find("m_RooEffect1").GetComponent<ParticleSystem>();

        m_AutoGlowAction = null;
    }

    
    void Start()
    {
        ShootButton.onClick.AddListener(Shoot);

        // The callback restarts the action with a fresh interval from BulletManager, so a changed
        // fire rate applies from the next shot on. The lambda can name m_ShootAction because it
        // runs only after the assignment.
        m_ShootAction = new GameBasic.TimedAction(
            ()=> {
                AutoShoot();

                m_ShootAction.startDelay = BulletManager.instance.Return_interval();
                m_ShootAction.Start();
            }
            , BulletManager.instance.Return_interval());
    }

    void Update()
    {
        CheckRatio();

        // Either action may be null: m_ShootAction before Start creates it, and m_AutoGlowAction
        // while the glow is off.
        if (m_ShootAction != null)
            m_ShootAction.Update();
        if (m_AutoGlowAction != null)
            m_AutoGlowAction.Update();


        if (Input.GetKeyDown(KeyCode.A))
            Shoot();
     
    }

    /// <summary>
    /// Passing true replaces any running glow with a new action that plays the particle every
    /// interval, 0.1 by default; passing false drops the action so it is no longer ticked.
    /// </summary>
    public void ShowAutoGlow(bool isShow, float interval = 0.1f)
    {
        if (isShow)
        {
            m_AutoGlowAction = new TimedAction(
            () => {

                ShowShootParticle();

                m_AutoGlowAction.Start();
            }
            , interval);
        }
        else
        {
            m_AutoGlowAction = null;
        }
           

    }

    /// <summary>
    /// Unlike Shoot, this fires the balls without the sound, particle, guide step or SetBullet.
    /// </summary>
    void AutoShoot()
    {
        if (BulletManager.instance != null)
        {
            GameMain.instance.worldRoot.AllBallShoot();
        }
    }

    void Shoot()
    {
        if (BulletManager.instance != null)
        {
            GameMain.instance._newPlayerGuide.ClickShootButtonFive();
            GameSoundManager._Ins.PlaySound("BulletBody2");
            BulletManager.instance.SetBullet();
            GameMain.instance.worldRoot.AllBallShoot();
            ShowShootParticle();
        }
    }

    void ShowShootParticle()
    {
        _ShootParticle.Play();
    }

    void CheckRatio()
    {
        if (BulletManager.instance != null)
        {
            BulletRatio.fillAmount = BulletManager.instance.RetentionBullet();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider != null)
        {
            // The name match also covers instances named like "BulletBody(Clone)"; any such object
            // needs a Bullet component, or GetComponent returns null and the call throws.
            if (other.gameObject.name.Contains("BulletBody"))
            {
                other.gameObject.GetComponent<Bullet>().OnlyShowBoomEffect(false);
            }
        }
    }
}
