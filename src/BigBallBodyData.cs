/*
 * Serializable table row for a big ball body, adding a required level and a damage radius to the
 * usual size, speed, damage and cost fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BigBallBodyData
{
    public int id;
    public bool islock;
    public string cnname;
    public string enname;
    public float size;
    public float speed;
    public float damage;
    public float cost;
    public int needlevel;
    public float damageRadius;
    public int damageindex;
    public int costindex;
}
