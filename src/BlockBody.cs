/*
 * Tracks one block's health as a float mantissa plus an integer index, where each index step is a
 * factor of 1000, and lowers it through taps in HitCast and radial blasts in TirggerCastAge. Both
 * paths choose between the incoming damage and the remaining HP with MathfExpand.Compare, apply
 * the player's multipliers, add the result to the world's hit-damage total and to gold, and then
 * subtract it from HP. Falling below 1 plays the explosion, counts toward achievement list entry 1
 * and hides the body. Boss blocks shrink their collider and HP text as health drops, and after one
 * second they dig terrain while bullets or balls touch them.
 */
using UnityEngine;
using System.Linq;
using GameBasic;

public class BlockBody: BlockParent
{
	#region 参考变量
    private UIMain _uIMain;
    private WorldRoot _worldRoot;

    /// <summary>
    /// 额外的砖块
    /// </summary>
    public bool extraBlock = false;

    /// <summary>
    /// 地形
    /// </summary>
    public Terrain2DMain _terrainMain;
    public Transform squarePoint;

    public float originRadius;

    public Vector3 originTextScale;
    public Vector2 posVec2 = new Vector2(-0.166f, -0.168f);
    public Vector2 scaleVec2 = new Vector2(0.15f, 0.15f);
    #endregion

    #region 参考变量
    /// <summary>
    /// 是否改变了地形改变贴图(boss砖块)
    /// </summary>
    private bool bossTerrainChange = false;

    /// <summary>
    /// 是否改变了地形改变贴图(normal砖块)
    /// </summary>
    private bool normalTerrainChange = false;

    /// <summary>
    /// 每次碰撞函数计算出的伤害
    /// </summary>
    private float damage = 0;
    private int damageindex = 0;

    /// <summary>
    /// 每次碰撞计算后实际伤害
    /// </summary>
    private float Damage = 0;
    private int DamageIndex = 0;

    public float RadiusPer = 1f;

    private int Hide_Size = 5;

    private float Radius;
    private float distance;
    private float rangedamage;

    private int digCount;
    #endregion

    #region 地图变换时间
    private float terrainTime = 0;
    private float normalTerrain = 0;

    #endregion

    private void Start()
    {
        // Captures the unshrunk collider radius and text scale once, so boss shrinking is computed
        // from them and a death can restore them when the block is reused.
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        originRadius = m_CCollider.radius;
        originTextScale = _HPText.transform.localScale;
        HitDelay.Start();
        _uIMain = GameMain.instance.uiMain;
        _worldRoot = GameMain.instance.worldRoot;
    }

    /// <summary>
    /// 根据区域信息初始化砖块信息
    /// </summary>
    public void initSquareInfo(float squareHp, int squareHpIndex)
    {
        // Runs when a pooled block is reused: it clears the normal dig flag and timer, sets the
        // new start HP through ReSetStartHP and redraws the label.
        normalTerrainChange = false;
        ReSetStartHP(squareHp, squareHpIndex);
        SetStartColor();
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        normalTerrain = 0;
    }

    /// <summary>
    /// 回收砖块信息方便重复利用
    /// </summary>
    public void RecoverSquareInfo()
    {
        // Zeroes both the current and start HP pairs, so a recycled block carries no leftover
        // health.
        _CurrentHP = 0;
        _CurrentHPIndex = 0;
        _StartHP = 0;
        _StartHPIndex = 0;
    }
    
    /// <summary>
    /// 方块缩放动画和PlayTimeTarget和IsPlay初始化
    /// </summary>
    public void PlayAnimation()
    {
        //播放一次动画x->1,y->1
        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;
    }
    
    /// <summary>
    /// 更新砖块粒子缩放
    /// </summary>
    /// <param name="scale"></param>
    public void UpdateParticleSystemScale(float scale = 1)
    {
        m_ClickHitEffect.transform.localScale = Vector3.one * scale;
        m_ClickHitEffectHOT.transform.localScale = Vector3.one * scale;
        m_ClickHitEffectChild.transform.localScale = Vector3.one * scale;
        m_ClickHitEffectHOTChild.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// boss砖块的初始化方法
    /// </summary>
    public void InitBossSqure()
    {
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);

        // Clearing bossTerrainChange and terrainTime restarts the one-second wait in Update before
        // this boss may dig terrain.
        fontColorPlay = true;
        bossTerrainChange = false;
        terrainTime = 0;
    }


    /// <summary>
    /// 这里存储伤害份额的扣除方式，砖块被点击的时候
    /// </summary>
    /// <param name="damage"></param>
    public void HitCast(float damage, int damageindex)
    {
        // Frozen blocks ignore hits completely, taking no damage and giving no gold.
        if (IsFrozen) return;


        // A block already below 1 HP is only flagged dead; it gives no gold and repeats none of
        // the death effects.
        if (_CurrentHP < 1)
        {
            _CurrentHP = 0;
            _IsDie = true;
            return;
        }


        // One Compare test picks both the value and its index, so the damage pair always comes
        // whole from either the hit or the remaining HP.
        Damage = !MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex) ? damage : _CurrentHP;
        DamageIndex = !MathfExpand.Compare(damage, damageindex, _CurrentHP, _CurrentHPIndex) ? damageindex : _CurrentHPIndex;

        // Multipliers add together: with temporaryMultiple 1 and currentMultiple 2, damage is
        // multiplied by 4, and GetIndex then recomputes the index for the larger value.
        Damage *= 1 + UserData.instance.temporaryMultiple + UserData.instance.currentMultiple;

        DamageIndex = MathfExpand.GetIndex(Damage, DamageIndex);

        // Above 996, both value and index come from AsForFloat and MathfForIndex; otherwise only
        // the mantissa passes through AsFloat and the index stays.
        if (UserData.instance.currentMultiple > 996)
        {
            Damage = MathfExpand.AsForFloat(Damage, DamageIndex);
            DamageIndex = MathfExpand.MathfForIndex;
        }
        else
        {
            Damage = MathfExpand.AsFloat(Damage);
        }


        // Compares against the remaining HP once more, because the multiplied damage may differ
        // from what was first chosen. ADD returns only the value, so its index must be read from
        // ADDIndex right away, before another ADD overwrites it.
        _worldRoot._CurrentHitDamage = MathfExpand.ADD(_worldRoot._CurrentHitDamage, _worldRoot._CurrentHitDamageIndex, !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex) ? _CurrentHP : Damage, !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex) ? _CurrentHPIndex : DamageIndex);
        _worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;
        

        // Gold is damage times 1 + level × UpPower / 100; for example, level 5 with UpPower 10
        // gives 1.5 times the damage.
        var profitLevelMultiple = 1f + UserData.instance.DestoryProfitLevel * SwitchData.instance.DestoryProfit_UpPower / 100f;
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage * profitLevelMultiple, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex; 

        // The subtraction must follow the damage and gold totals, because they compare against the
        // HP from before this hit; the new index comes from MathfSUBIndex.
        _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex);
        _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);
        _CurrentHPIndex = MathfExpand.MathfSUBIndex;

        _uIMain.UpdateTopPanelInfo();
        // Any remainder below 1 counts as destroyed and is cleared to 0. Random.Range with ints
        // excludes its upper bound, so the sound is Explode0 to Explode6.
        if (_CurrentHP < 1)
        {
            _CurrentHP = 0;
            _SquareBoomEffect.Play();
            _IsDie = true;
            //砖块消灭活动任务进度增加一次
            CheckDie();
            GameSoundManager._Ins.PlaySound("Explode" + Random.Range(0, 7));
            UserData.instance.PlayerAchieveDataList[1].AddCounter();

            if (UserData.instance.PlayerAchieveDataList[1].MissionComplete())
            {
                _uIMain.SwitchGiftLight(true);

            }

            // When no living block is left, the slider image is filled completely.
            if (!_worldRoot.HaveLifeSquare())
            {
                GameMain.instance.uiMain._sliderImage.fillAmount = 1;
            }

            if (this.isBoss)
            {
                _worldRoot.isOpenBossAwardPanel = true;
            }
            m_BlockBody.gameObject.SetActive(false);
            if (!this.isBoss)
            {
                if (_worldRoot.CanShowFrozenStar())
                {
                    _worldRoot.ShowFrozenStar();
                }
            }
            // Restores the full collider radius, RadiusPer and text scale, so a reused block
            // starts at full size.
            m_CCollider.radius = originRadius;
            RadiusPer = 1f;
            _HPText.transform.localScale = originTextScale;
            if (this.isBoss)
            {
                bossTerrainChange = false;
            }
        }
        else if (this.isBoss)//缩放boss的血条
        {
            // The collider scales by 0.7 × HP fraction + 0.3 and the text by 0.5 × fraction + 0.5;
            // at half health with an unchanged index, that gives 0.65 and 0.75 of the original
            // size.
            var resScale = CalculateScaleMutilple(0.7f, 0.3f);
            var resRagiuas = originRadius * resScale;
            m_CCollider.radius = resRagiuas;

            var resScale2 = CalculateScaleMutilple(0.5f, 0.5f);
            var texttScale = originTextScale * resScale2;
            _HPText.transform.localScale = texttScale;
        }
        // The HOT tap effect plays while tapXSixTime is above 0. Clearing m_IsClickHit means later
        // hits without a new click skip the tap particles.
        if (m_IsClickHit)
        {
            if (UserData.instance.tapXSixTime > 0)
            {
                //启动点击砖块的粒子系统
                m_ClickHitEffectHOT.Play();
            }
            else
            {
                //启动点击砖块的粒子系统
                m_ClickHitEffect.Play();
            }
            m_IsClickHit = false;
        }


        PlayAnimation(0.3f);


        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);

        // Normal blocks always show their HP text at font size 2.
        if (!isBoss && _HPText.fontSize != 2f)
        {
            _HPText.fontSize = 2f;
        }
    }

	/// <summary>
    /// 劲量传递进来的信息，导火线
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="distance"></param>
    /// <param name="Radius"></param>
    public void TirggerCastAge(float damage, int damageindex, float Radius, float distance)
    {
        if (IsFrozen) return;

        // Blocks outside the blast radius take nothing.
        if (distance > Radius)
        {
            return;
        }

        // Damage falls off linearly with distance: 100 damage, radius 4 and distance 1 give 100 ×
        // 3 / 4 = 75, and a block exactly at the edge gets 0. Only the mantissa is scaled; the
        // index passes through unchanged.
        rangedamage = damage * (Radius - distance) / Radius;

        // When Compare(1, 0, ...) holds against the scaled damage, the damage is zeroed and the
        // call ends.
        if (MathfExpand.Compare(1, 0, rangedamage, damageindex))
        {
            rangedamage = 0;
        }
        if (rangedamage == 0) return;

        // The call is dropped while HitDelay already has a target; otherwise a 0.2 second target
        // starts and this blast goes through.
        if (!HitDelay.HasTarget())
        {
            HitDelay.SetTarget(0.2f);
            HitDelay.Start();
        }
        else
            return;

        Damage = !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex) ? _CurrentHP : rangedamage;
        DamageIndex = !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, rangedamage, damageindex) ? _CurrentHPIndex : damageindex;

        Damage *= 1 + UserData.instance.temporaryMultiple + UserData.instance.currentMultiple;
        DamageIndex = MathfExpand.GetIndex(Damage, DamageIndex);

        if (UserData.instance.currentMultiple > 996)
        {
            Damage = MathfExpand.AsForFloat(Damage, DamageIndex);
            DamageIndex = MathfExpand.MathfForIndex;
        }
        else
        {
            Damage = MathfExpand.AsFloat(Damage);
        }


        _worldRoot._CurrentHitDamage = MathfExpand.ADD(_worldRoot._CurrentHitDamage, _worldRoot._CurrentHitDamageIndex, !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex) ? _CurrentHP : Damage, !MathfExpand.Compare(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex) ? _CurrentHPIndex : DamageIndex);
        _worldRoot._CurrentHitDamageIndex = MathfExpand.ADDIndex;


        // Blast damage goes into gold as it is, without the destroy-profit multiplier that HitCast
        // applies.
        GameMain.instance._CurrentGold = MathfExpand.ADD(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, Damage, DamageIndex);
        GameMain.instance._CurrentGoldIndex = MathfExpand.ADDIndex; 
        _CurrentHP = MathfExpand.SUB(_CurrentHP, _CurrentHPIndex, Damage, DamageIndex);
        _CurrentHP = MathfExpand.CheckNum(_CurrentHP, _CurrentHPIndex);

        _CurrentHPIndex = MathfExpand.MathfSUBIndex;

        if (_CurrentHP < 1)
        {
            _CurrentHP = 0;
            _SquareBoomEffect.Play();
            _IsDie = true;

            UserData.instance.PlayerAchieveDataList[1].AddCounter();

            if (UserData.instance.PlayerAchieveDataList[1].MissionComplete())
            {
                _uIMain.SwitchGiftLight(true);

            }

            // As in HitCast, the full collider radius, RadiusPer and text scale come back, so a
            // reused block starts at full size; unlike HitCast, no frozen star is offered.
            m_CCollider.radius = originRadius;
            RadiusPer = 1f;
            _HPText.transform.localScale = originTextScale;
            CheckDie();

            if (!_worldRoot.HaveLifeSquare())
            {
                GameMain.instance.uiMain._sliderImage.fillAmount = 1;
            }
            if (this.isBoss)
            {
                _worldRoot.isOpenBossAwardPanel = true;
            }
            m_BlockBody.gameObject.SetActive(false);
        }
        PlayAnimation(0.3f);
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);

        _uIMain.UpdateTopPanelInfo();
    }


    /// <summary>
    /// 消除砖块穿墙的bug
    /// </summary>
    /// <param name="other"></param>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other != null && other.collider != null)
        {
            // Collisions are routed by name: an object whose name contains BulletBody or BallBody
            // receives this block in its own handler.
            if (other.gameObject.name.Contains("BulletBody"))
            {
                other.gameObject.GetComponent<Bullet>().HitCollistion(this);
            }
            else if (other.gameObject.name.Contains("BallBody"))
            {
                other.gameObject.GetComponent<BallParent>().CollisionMessage(this);
            }
        }
    }

    /// <summary>
    /// Any collider that enters refills the dig budget, not only bullets and balls.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //进入地形，开启一个计数器
        digCount = 3;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        //离开地形关闭计数器
        digCount = 0;
    }

    /// <summary>
    /// Every entry sets digCount to 3 and every exit zeroes it; each stay frame with a bullet or
    /// ball on a boss spends one, so one contact digs at most three times.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        //持续侦测计数器，进行破坏地面的操作
        if (other != null)
        {
            if (other.gameObject.name.Contains("BulletBody"))
            {
                if (this.isBoss && digCount > 0)
                {
                    digCount -= 1;
                    DigTerrain(other);
                }
            }
            else if (other.gameObject.name.Contains("BallBody"))
            {
                if (this.isBoss && digCount > 0)
                {
                    digCount -= 1;
                    DigTerrain(other);
                }
            }
        }
    }

    /// <summary>
    /// 破坏地面一个单位距离
    /// </summary>
    /// <param name="other"></param>
    private void DigTerrain(Collider2D other)
    {
        // Digs only once the flag for this block's type is set, at the other collider's position
        // in the first terrain of _terrainMain, passing 14.
        if (!isBoss)
        {
            if (normalTerrainChange)
            {
                Data.ter.Dig(other.transform.position, 14, _terrainMain.terrainList[0]);

            }
        }
        else
        {
            if (bossTerrainChange)
            {
                Data.ter.Dig(other.transform.position, 14, _terrainMain.terrainList[0]);
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // A boss counts terrainTime until it passes 1 second, then sets bossTerrainChange and
        // stops counting until InitBossSqure or a death clears the flag.
        if (isBoss)
        {
            if (!(bossTerrainChange))
            {
                if (terrainTime > 1f)
                {
                    terrainTime = 0;
                    bossTerrainChange = true;

                }
                else
                {
                    terrainTime += Time.deltaTime;
                }

            }
        }
    }


    /// <summary>
    /// 冰块死亡，改变贴图动态显示出地图
    /// </summary>
    private void SwitchTextureToDie()
    {
        if (m_BlockTexture == null)
        {
            this.m_BlockTexture = _terrainMain.texture;
            return;
        }
        //得到随机角度值
        var angle = Random.Range(0f, 360f);
        //除掉sprite的透明值
        int x = 230 + (int)(Mathf.Cos(angle) * 230f * (1 - this.RadiusPer));
        int y = 230 + (int)(Mathf.Sin(angle) * 230f * (1 - this.RadiusPer));
        //除掉透明值
        int maxX = x - Hide_Size <= 0 ? 0 : x - Hide_Size;
        int maxY = y - Hide_Size <= 0 ? 0 : y - Hide_Size;
        //限制width和height数值
        int width = this.m_BlockTexture.width - maxX <= Hide_Size ? this.m_BlockTexture.width - maxX : Hide_Size;
        int height = this.m_BlockTexture.height - maxY <= Hide_Size ? this.m_BlockTexture.height - maxY : Hide_Size;

        //获取当前方块的另一层地形贴图
        Color[] colors = m_BlockTexture.GetPixels(maxX, maxY, width, height);

        //透明变换
        for (int i = 0; i < colors.Length; i++)
        {

            if (colors[i].a > 0)
            {
                colors[i] = Color.clear;

            }
        }

        //设置地图
        m_BlockTexture.SetPixels(maxX, maxY, width, height, colors);
        //应用贴图
        m_BlockTexture.Apply(false);
        //更新着色器贴图
        this.m_SpriteRenderer.material.SetTexture("_MainTex2", m_BlockTexture);
    }

    /// <summary>
    /// 计算缩放比
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="increase"></param>
    /// <returns></returns>
    private float CalculateScaleMutilple(float scale, float increase)
    {
        float resScale = 0;
        // Each index step means a factor of 1000, so HP at a lower index is divided by the start
        // HP scaled up to match. For example, start 5 at index 2 and current 500 at index 1 give
        // 500 / 5000 = 0.1, and 0.1 × 0.7 + 0.3 = 0.37. A gap above 3, or a current index above
        // the start, leaves 0.
        if (_CurrentHPIndex == _StartHPIndex)
        {
            resScale = (_CurrentHP / (_StartHP)) * scale + increase;
        }
        else if (_StartHPIndex - _CurrentHPIndex == 1)
        {
            resScale = (_CurrentHP / (_StartHP * 1000f)) * scale + increase;
        }
        else if (_StartHPIndex - _CurrentHPIndex == 2)
        {
            resScale = (_CurrentHP / (_StartHP * 1000000f)) * scale + increase;
        }
        else if (_StartHPIndex - _CurrentHPIndex == 3)
        {
            resScale = (_CurrentHP / (_StartHP * 1000000000f)) * scale + increase;
        }
        // The scale never drops below 0.3 of the original size.
        if (resScale <= 0.3f) resScale = 0.3f;
        return resScale;

    }
}
