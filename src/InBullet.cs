/*
 * Logs an error on every collision, and digs at the first contact point when hitting layer 10.
 */
using UnityEngine;

public class InBullet : MonoBehaviour
{
    private void OnCollisionEnter(Collision other)
    {
        Debug.LogError("!11111111111111111111111");
        if (other != null && other.collider != null && other.gameObject.layer == 10)
        {
            Data.ter.Dig(other.contacts[0].point, 2);
        }
    }
}
