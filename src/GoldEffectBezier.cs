using CommonWorkFlow;
using UnityEngine;

/// <summary>
/// A coin that flies to the gold counter along BezierBase's curve. The pooled coins stay active
/// and are hidden by a clear colour; a coin dropped under gravity stops falling when it takes off.
/// </summary>
public class GoldEffectBezier : BezierBase
{
    public SpriteRenderer coinSprite;
    public Transform m_TrailObj;
    /// <summary>
    /// Flights given to GoldInitEmit take their time divided by this.
    /// </summary>
    public float MoveSpeed = 1f;
    public Rigidbody2D _Rig2D;

    public void GoldInitEmit(Vector3 start, Vector3 target, float time)
    {
        _Rig2D.simulated = false;
        _Rig2D.velocity = Vector2.zero;
        InitEmit(start, target, null, time / MoveSpeed);
    }

    /// <summary>
    /// Hides the coin by its colour, as the pool does when it makes it.
    /// </summary>
    protected override void OnArrive()
    {
        coinSprite.color = Color.clear;
    }
}
