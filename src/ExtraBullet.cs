/*
 * Digs terrain through Data.ter.Dig at the cursor every frame the left mouse button is held, and
 * at the first contact point on hitting a layer-10 object; X launches the ball.
 */
using UnityEngine;

/// <summary>
/// 备用炮弹
/// </summary>
public class ExtraBullet : MonoBehaviour
{
    private Rigidbody _rigid;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            _rigid.velocity = Vector2.one * 3;
        }

        if (Input.GetMouseButton(0))
        {
            var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            point.z = 0;
            //挖坑
            Data.ter.Dig(point, 6);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == 10)//挖坑
            Data.ter.Dig(other.contacts[0].point, 10);
    }
}
