/*
 * Drives a block's hit point state and its scale animations. HP is stored as a value plus an index
 * pair and shown through GetCompanyStr. The m_Time counter runs two animations: a birth grow from
 * zero and a hit bounce from 90% size. When the counter finishes, the birth flag is cleared or the
 * font colour is restored. SwitchSquaer and ReSetAtb reload HP from UserData and restart the birth
 * animation. Is_Frozen and SwitchSquaer toggle the collider, so hits cannot land while the block
 * is frozen or switched off.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class BlockParent : MonoBehaviour
{
    public BlockParent m_BlockBody;

	public Color m_StartColor = Color.red;
	public Color m_EndColor = Color.green;

	public AnimationCurve m_DmageCurve;
    public Color m_FontStartColor;
    public Color m_TipsColor;

    public SpriteRenderer m_SpriteRenderer;
    public Color[] m_BlockTextureColors;
    public Texture2D m_BlockTexture;
    public CircleCollider2D m_CCollider;
    public TextMeshPro _HPText;
    public float _StartHP;
    public int _StartHPIndex;
    public float _CurrentHP;
    public int _CurrentHPIndex;
    public bool _IsDie;
    public ParticleSystem _SquareBoomEffect;
	public Vector3 startSize;

    public float WaveSize = 1f;
    public bool m_IsPlay;
    public bool m_IsBirth;
    public bool m_IsTipsSquaer;
    [Header("ClickHitEffect")]
    public bool m_IsClickHit;
    public ParticleSystem m_ClickHitEffect;
    public ParticleSystem m_ClickHitEffectHOT;

    public ParticleSystem m_ClickHitEffectChild;
    public ParticleSystem m_ClickHitEffectHOTChild;
    private GameBasic.TimeCounter m_Time = new GameBasic.TimeCounter();

    public GameBasic.TimeCounter HitDelay = new GameBasic.TimeCounter();

    public bool IsFrozen = false;

    public bool isBoss = false;

    public int ScaleLevel = 10;
    public float MinRadiusPer = 0.3f;
    public bool fontColorPlay = true;
    public GameObject SpriteRendererPoint;

    void Awake()
    {
        // When no collider is assigned, it falls back to the CircleCollider2D on m_BlockBody, so
        // m_BlockBody must then be set.
        if( m_CCollider == null ) {
    	    m_CCollider = m_BlockBody.transform.GetComponent<CircleCollider2D>();
    	}

		m_IsPlay = true;
		m_IsBirth = true;

        // Records the authored scale as the target for all later scale lerps.
        startSize = this.m_SpriteRenderer.transform.localScale;

		SetTimerTarget( 0.3f );

		// Writes the colours into ColorHSV's static fields, so the last block to wake sets them
		// for every user of ColorHSV.
		ColorHSV.m_StartColor = m_StartColor;
		ColorHSV.m_EndColor = m_EndColor;
		ColorHSV.StartHSV();

        HitDelay.Start();
    }

	public void SetTimerTarget( float target )
	{
		m_Time.SetTarget(target);
		m_Time.Start();
	}

	public void ReSetStartHP( float squreHp, int squareHpIndex )
	{
		_StartHP = squreHp;
		_StartHPIndex = squareHpIndex;

		_CurrentHP = _StartHP;
		_CurrentHPIndex = _StartHPIndex;
	}

	public void SetStartColor()
	{

	}

	public void ReSetAtb()
	{
		SetTimerTarget(0.3f);

		m_IsPlay = true;
		m_IsBirth = true;

		ReSetStartHP( UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex );

		SetStartColor();

		_HPText.text = GameMain.instance.GetCompanyStr( _CurrentHP, _CurrentHPIndex );
	}

    public virtual void Update()
	{
        // Ticks HitDelay until it reaches its target, then restarts it with a target of 0.
        if(HitDelay.HasTarget()&& !HitDelay.ReachTarget())
        {
            HitDelay.Update();
        }
        if(HitDelay.HasTarget() && HitDelay.ReachTarget())
        {
            HitDelay.SetTarget( 0 );
            HitDelay.Start();
        }

        if( m_Time.HasTarget() && !m_Time.ReachTarget() ) {
        		m_Time.Update();
			// During birth, the scale grows from zero. After a hit, it grows from 90% of the
			// WaveSize-scaled size. Both cases end at startSize times WaveSize.
			m_SpriteRenderer.transform.localScale = Vector3.Lerp( m_IsBirth? Vector3.zero:startSize * 0.9f * WaveSize, startSize * WaveSize, m_Time.Completion);
		}

		// When the animation ends, the birth animation just clears its flag, while a hit bounce
		// restores the font colour that PlayAnimation turned white.
		if( m_Time.HasTarget() && m_Time.ReachTarget() ) {
			if( m_IsBirth )	{
				m_IsBirth = false;
			}else{
				_HPText.color = m_FontStartColor;
			}

			m_IsPlay = false;
			SetTimerTarget( 0 );
		}
	}

	public void SwitchSquaer( bool onoff, bool canplay = false )
	{
		if( onoff ) {
			SetTimerTarget(0.3f);

			m_IsPlay = true;
			m_IsBirth = true;

			ReSetStartHP( UserData.instance.currentSquareHP, UserData.instance.currentSquareHPIndex );

			SetStartColor();

			_HPText.text = GameMain.instance.GetCompanyStr( _CurrentHP, _CurrentHPIndex );
		}

		// The collider and HP text always follow onoff. The boom effect plays only when switching
		// off with canplay set.
		m_CCollider.enabled = onoff;
		_HPText.gameObject.SetActive( onoff );

		if( !onoff ) {
			if( canplay ) {
				_SquareBoomEffect.Play();
			}
		}
	}

	public void CheckDie()
	{
		if( _IsDie ) {
			m_IsPlay = false;

            if (!isBoss)
            {
                _HPText.color = m_FontStartColor;
            }
			SetTimerTarget( 0 );
		}
	}

	public virtual void HitCast( System.Object[] massage )
	{

	}

	public void PlayAnimation( float time )
	{
        // For a boss, the hit effect is throttled. The flag blocks a replay until the scheduler
        // sets it back after 0.08s.
        if (isBoss && !_IsDie && fontColorPlay)
        {
            fontColorPlay = false;
            GameController._instance.mLogicScheduler.Schedule(() =>
            {
                fontColorPlay = true;
            }, .08f);
            m_ClickHitEffectHOT.Play();
        }
        // Ordinary live blocks that are not animating snap to 90% size and white text. Update then
        // lerps them back over the given time.
        if( !m_IsPlay && !isBoss &&!_IsDie ) {
			m_SpriteRenderer.transform.localScale = startSize * 0.9f;
            _HPText.color = Color.white;

            SetTimerTarget(time);

			if( !m_IsBirth )
			{
				m_IsPlay = true;
			}
		}
	}

   public void Is_Frozen(bool Frozen)
   {
       IsFrozen = Frozen;
       
       // A frozen block has its collider turned off, so it takes no hits until it is unfrozen.
       m_CCollider.enabled = !Frozen;

    }

}
