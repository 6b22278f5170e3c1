using System.Collections.Generic;
using CommonWorkFlow;
using UnityEngine;

/// <summary>
/// Fires the balls' bullets from a pool, keeps the shoot button's ammo gauge and the auto-fire
/// boost, and the damage multiple of the bullet power boost. A manual shot takes one unit of ammo
/// (SetBullet) and lets the balls fire in that frame; while the auto-fire boost runs, the balls
/// fire at every auto-fire interval without ammo. The gauge refills over time.
/// </summary>
public class BulletManager : MonoBehaviour
{
    public static BulletManager instance;

    /// <summary>
    /// Shots in a full gauge, and the seconds it takes to refill one.
    /// </summary>
    public int MaxBullet = 20;
    public float RefillTime = 0.5f;
    /// <summary>
    /// Seconds between auto-fire shots.
    /// </summary>
    public float AutoInterval = 0.25f;
    private Bullet m_BulletPrefab;
    private Bullet m_BigBulletPrefab;

    private float bulletCount;
    private int shotFrame = -1;
    private bool autoBulletPower;
    private float powerMultiple = 1f;
    private Dictionary<Bullet, Stack<Bullet>> pools = new Dictionary<Bullet, Stack<Bullet>>();

    void Awake()
    {
        instance = this;
    }

    public void InitGame()
    {
        m_BulletPrefab = Resources.Load<Bullet>("Prefabs/Bullet/BulletBody");
        m_BigBulletPrefab = Resources.Load<Bullet>("Prefabs/Bullet/BigBulletBody");
        bulletCount = MaxBullet;
        SetPowerMultiple(UserData.instance.Bouns_DieTime > 0 ? UserData.instance.Power_Multiple : 1f);
    }

    void Update()
    {
        bulletCount = Mathf.Min(MaxBullet, bulletCount + Time.deltaTime / RefillTime);
        // The bullet power boost is over once its time has run out.
        if (UserData.instance.Bouns_DieTime <= 0 && powerMultiple != 1f)
        {
            SetPowerMultiple(1f);
        }
    }

    /// <summary>
    /// Takes one shot of ammo for a manual shot; with the gauge empty the balls do not fire.
    /// </summary>
    public void SetBullet()
    {
        if (bulletCount >= 1f)
        {
            bulletCount -= 1f;
            shotFrame = Time.frameCount;
        }
    }

    /// <summary>
    /// The part of the gauge that is left, from 0 to 1.
    /// </summary>
    public float RetentionBullet()
    {
        return autoBulletPower ? 1f : bulletCount / MaxBullet;
    }

    public float Return_interval()
    {
        return AutoInterval;
    }

    public void StartAutoBulletPower()
    {
        autoBulletPower = true;
    }

    public void StopAutoMaxBulletPower()
    {
        autoBulletPower = false;
    }

    /// <summary>
    /// The multiple of bullet damage, kept in UserData for the power panel and badge.
    /// </summary>
    public void SetPowerMultiple(float multiple)
    {
        powerMultiple = multiple;
        UserData.instance.Power_Multiple = multiple;
    }

    public void StartUp_Bullet(int id, Vector3 position, Vector3 direction, float damage, int damageIndex, float force, int maxHitNum, float minBoom, float maxBoom)
    {
        Fire(m_BulletPrefab, id, position, direction, damage, damageIndex, force, maxHitNum, minBoom, maxBoom);
    }

    /// <summary>
    /// The big balls' bullets.
    /// </summary>
    public void StartUp_BossBullet(int id, Vector3 position, Vector3 direction, float damage, int damageIndex, float force, int maxHitNum, float minBoom, float maxBoom)
    {
        Fire(m_BigBulletPrefab, id, position, direction, damage, damageIndex, force, maxHitNum, minBoom, maxBoom);
    }

    private void Fire(Bullet prefab, int id, Vector3 position, Vector3 direction, float damage, int damageIndex, float force, int maxHitNum, float minBoom, float maxBoom)
    {
        if (!autoBulletPower && shotFrame != Time.frameCount)
        {
            return;
        }
        if (!pools.ContainsKey(prefab))
        {
            pools.Add(prefab, new Stack<Bullet>());
        }
        Bullet bullet = pools[prefab].Count > 0 ? pools[prefab].Pop() : Instantiate(prefab, transform);
        bullet.m_Pool = pools[prefab];
        bullet.m_Sprite.sprite = PPTextureManage.getInstance().LoadAtlasSprite("TexturesOnLoad/BallImageGroup", "Bullet" + id);
        bullet.Launch(position, direction, damage * powerMultiple, damageIndex, force, maxHitNum, minBoom, maxBoom);
    }
}
