/*
 * Manages one frozen star that covers a block. InitFrozenStar freezes the block and places the
 * star over it, then queues ShowHandle and Recovery. Hitcast counts taps: every fourth tap
 * switches the star sprite, and tapping past MaxHP collects diamonds and frees the block. Recovery
 * frees the block without a reward if the star was not collected in time. DelTime is a cooldown
 * during which no new star may start. It is set to MaxTime after a collect or a recovery, and it
 * starts at 3s.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class FrozenStar : MonoBehaviour
{
    public Transform Frozenstar_Parent = null;
    public CircleCollider2D m_CCollider;
    public SpriteRenderer _SquareSprite; 
    public BlockParent _Block;
 
    public ParticleSystem _SquareBoomEffect;
    public Animation _SquareBoomAni;
    public ParticleSystem m_ClickHitEffect;
    public Animation _HandleAni;
    public bool m_IsClickHit;
    int spriteID;

    private int HP = 16;
    public int MaxHP = 16;
    private float DelTime = 3f;
    private float MaxTime = 45f;
    private float WaitTime = 30f;

    private bool firstStar = true;

    List<Sprite> FrozenStarSpriteList = new List<Sprite>();


    void Start()
    {
        // Parks the star far from the play area until a block is frozen.
        Frozenstar_Parent.position = Vector3.one * 2000f;
        firstStar = true;
    }

    void Update()
    {
        // Counts the cooldown down to exactly 0, which is the value InitFrozenStar requires.
        if(DelTime != 0)
        {
            if (DelTime > 0)
            {
                DelTime -= Time.deltaTime;
            }
            else
            {
                DelTime = 0f;
            }
        }
    }

    public void InitFrozenStar(BlockParent FrozenBlock)
    {
        // Refuses to start while a star is already attached or while the cooldown is running.
        if (_Block != null || DelTime != 0)
        {
            return;
        }
        
        HP = 0;
        spriteID = 0;

        _Block = FrozenBlock;
        
        _Block.Is_Frozen(true);      

        Frozenstar_Parent.position = _Block.transform.parent.transform.position;
        Frozenstar_Parent.localScale = Vector3.zero;
        
        _SquareSprite.gameObject.SetActive(true);

        if (FrozenStarSpriteList.Count == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                // Loads the four stage sprites once and reuses them for later stars.
                FrozenStarSpriteList.Add(CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/CelestialGroup", "FrozenStar" + (i + 1)));
            }           
        }

        m_CCollider.enabled = true;

        UserData.instance.IsShowFrozenStar = true;
        _SquareSprite.sprite = FrozenStarSpriteList[spriteID];
        Frozenstar_Parent.DOScale(_Block.transform.localScale, 0.3f);
        _HandleAni.gameObject.SetActive(false);
        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["frozen_appear"]);
        // The first star shows its hint after 3s. Later stars wait max(45/2, 30/2), which is 22.5s
        // with the defaults. Recovery fires after max(45, 30), which is 45s.
        Invoke("ShowHandle", ((!firstStar) ? ((MaxTime / 2 > WaitTime / 2) ? MaxTime / 2 : WaitTime / 2) : 3f));
        Invoke("Recovery", ((MaxTime > WaitTime) ? MaxTime : WaitTime));
    }

    public void Hitcast()
    {
        if (m_IsClickHit)
        {
            m_ClickHitEffect.Play();

            HP += 1;
            
            // HP starts at 0, so the 17th counted tap collects the star.
            if (HP > MaxHP)
            {
                //收集冻结星
                CollectDiamond();

                m_CCollider.enabled = false;

                _SquareBoomEffect.Play();
                if (_SquareBoomAni != null)
                {
                    _SquareBoomAni.Play();
                }

                _SquareSprite.gameObject.SetActive(false);
                
                _Block.Is_Frozen(false);

                // The 45s cooldown outlasts the Recovery still pending from this star, which then
                // finds _Block null and returns without effect.
                DelTime = MaxTime;
             
                SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["frozen_collect"]);

                UserData.instance.IsShowFrozenStar = false;
                _HandleAni.gameObject.SetActive(false);

                _Block = null;
            }
            else
            {
                // With four sprites and MaxHP 16, HP 0 to 3 shows stage 0, 4 to 7 stage 1, 8 to 11
                // stage 2 and 12 to 15 stage 3. At HP 16 the stage would be 4, which fails the
                // bound check, so the last sprite stays.
                int stage = HP / FrozenStarSpriteList.Count;
               
                if (stage!= spriteID && stage < FrozenStarSpriteList.Count)
                {
                    spriteID = stage;
                    _SquareSprite.sprite = FrozenStarSpriteList[spriteID];
                     
                }              
            }

            // Each tap is counted only once, and only after m_IsClickHit has been set again from
            // outside.
            m_IsClickHit = false;
        }
    }

    public void ShowHandle()
    {
        if (!_HandleAni.gameObject.activeSelf && _Block != null)
        {
            _HandleAni.gameObject.SetActive(true);
            _HandleAni.Play("TipsAnimation");

          

        }
        firstStar = false;
    }

    //恢复
    public void Recovery()
    {

        // A star that was already collected leaves _Block null, so the pending Recovery does
        // nothing.
        if(_Block == null)
        {
            return;
        }
        _SquareBoomEffect.Play();
        if (_SquareBoomAni!=null)
        {
            _SquareBoomAni.Play();
        }
        m_CCollider.enabled = false;
        _SquareSprite.gameObject.SetActive(false);
        DelTime = MaxTime;

        UserData.instance.IsShowFrozenStar = false;
        _HandleAni.gameObject.SetActive(false);

        _Block.Is_Frozen(false);
        _Block = null;

        SDKSupervisorDemo.GADesignEvent(mGameData.buriedJsonData["frozen_disappear"]);
    }

    void CollectDiamond()
    {


        // For example, level 30 gives an rvalue of 9.
        float rvalue = UserData.instance.level / 10f * 3f;
        
       // Range with ints excludes 11, so diamondCount is 4 to 10. The bump below can lift it to
       // 11, e.g. rvalue 9 with diamondCount 8 gives 9.
       int diamondCount = UnityEngine.Random.Range(4, 11);
        if(rvalue - diamondCount > 0.5f)
        {
            diamondCount += 1;
        }

        GameMain.instance.uiMain.LerpUpGameGold(diamondCount, 3f);
        GameMain.instance.worldRoot.StartDiamondsEffect(diamondCount, this.transform.position, GameMain.instance.uiMain.m_TopGameGold.transform.position);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.collider != null)
        {
            // Only objects whose name contains "BulletBody" are handled, and each is expected to
            // carry a Bullet component.
            if(other.gameObject.name.Contains("BulletBody"))
                other.gameObject.GetComponent<Bullet>().OnlyShowBoomEffect(true);
        }
    }
}
