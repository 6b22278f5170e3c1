/*
 * Two records for ball bodies: a serializable table row with names, lock flag, size, speed and
 * base damage and cost, and an unserialized per-player state adding a Level.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BallBodyData
{
	public int id;
	public string cnname;
	public string enname;
	public bool islock;
	public float size;
	public float speed;
    public float damage;
    public float cost;
    public int damageindex;
    public int costindex;
}

public class currentBallBodyData
{
    public int id;
    public bool islock;
    public int Level;
    public float damage;
    public int damageindex;
    public float cost;
    public int costindex;
}
