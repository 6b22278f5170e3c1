using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pooled bullet: it flies at its speed, damages each block it hits (BlockBody routes the hit
/// here by the name "BulletBody"), bursts with a blast from WorldRoot's pool, and goes back to its
/// pool after its last hit or when its life ends.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float LifeTime = 2f;
    public SpriteRenderer m_Sprite;
    public Rigidbody2D m_Rigidbody;
    public Stack<Bullet> m_Pool;

    private float damage;
    private int damageIndex;
    private int maxHitNum;
    private int hitCount;
    private float minBoom;
    private float maxBoom;
    private float life;

    public void Launch(Vector3 position, Vector3 direction, float damage, int damageIndex, float force, int maxHitNum, float minBoom, float maxBoom)
    {
        this.damage = damage;
        this.damageIndex = damageIndex;
        this.maxHitNum = maxHitNum;
        this.minBoom = minBoom;
        this.maxBoom = maxBoom;
        hitCount = 0;
        life = 0;
        transform.position = position;
        transform.up = direction;
        gameObject.SetActive(true);
        m_Rigidbody.velocity = (Vector2)direction.normalized * force;
    }

    void Update()
    {
        life += Time.deltaTime;
        if (life >= LifeTime)
        {
            Recycle();
        }
    }

    public void HitCollistion(BlockBody block)
    {
        block.HitCast(damage, damageIndex);
        ShowBoom();
        hitCount++;
        if (hitCount >= maxHitNum)
        {
            Recycle();
        }
    }

    /// <summary>
    /// The bullet ends on something that takes no damage, with or without its blast.
    /// </summary>
    public void OnlyShowBoomEffect(bool showBoom)
    {
        if (showBoom)
        {
            ShowBoom();
        }
        Recycle();
    }

    private void ShowBoom()
    {
        WorldRoot worldRoot = GameMain.instance.worldRoot;
        ParticleSystem boom = worldRoot.PopTatter_BoomStack();
        if (boom == null)
        {
            return;
        }
        boom.transform.position = transform.position;
        boom.transform.localScale = Vector3.one * Random.Range(minBoom, maxBoom);
        boom.Play();
        GameController._instance.mLogicScheduler.Schedule(() => worldRoot.PushTatter_BoomStack(boom), 0.5f);
    }

    private void Recycle()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        m_Rigidbody.velocity = Vector2.zero;
        gameObject.SetActive(false);
        m_Pool.Push(this);
    }
}
