/*
 * Base class for every ball, holding its stats, components and bullet settings and the movement,
 * hit and shooting logic the subclasses call. Balls move at a fixed speed _Force; the velocity
 * checks spot stalled or near-axis motion so ReSetVelocity can relaunch them, and m_Timer backs
 * the subclasses' stuck-ball reset. CollisionMessage damages blocks, adds splash damage for big
 * balls and re-aims after repeated extra-block hits, and StartUpBullet fires one bullet per
 * configured angle.
 */
using UnityEngine;
using System.Collections.Generic;
using GameBasic;
using System;
using UGUI.FancyText;
using JsonFx.Json;

public class BallParent : MonoBehaviour
{

	public int _BallID;
	public int BulletID;
	public bool _IsBigBall;

	[Header ("Attribute")]
	public int _Level = 1;

	private float _damage = 1;
	private float _cost = 1;
	private int _damageindex = 0;
	private int _costindex = 0;

	public TimeCounter m_Timer = new TimeCounter ();

	[Header ("Component")]

	public Rigidbody2D _RigidBody;
	public SpriteRenderer _Sprite;
	public CircleCollider2D _CCollider;
	public CircleCollider2D _CTCollider;
	public bool _CTColliderBool;
	public float _Force;
	public float Radius;
	public Transform m_TarGet;
	float thisx, thisy;
	Vector2 _CurrentDir;
	int _NotHitCount;
	public Collision2D _HitOther;
	public bool m_NeedReSetPos ;

	public float ShootPower = 0.5f;
	public float ShoorDis;
	public float BulletForce;
	public int MaxHitNum;
	public float MinBoom_Size;
	public float MaxBoom_Size;

	public List<BulletAngleType> BulletAngles = new List<BulletAngleType>();

	float[] NewAngleTypeNum = new float[3];
	Vector2 radiusDistance;
	float distance;

	public float _Damage
	{
		get{
			return _damage;
		}
		set{
			_damage = value;
		}
	}

	public int _DamageIndex
	{
		get{
			return _damageindex;
		}
		set{
			_damageindex = value;
		}
	}

	public float _Cost
	{
		get{
			return _cost;
		}
		set{
			_cost = value;
		}
	}

	public int _CostIndex
	{
		get{
			return _costindex;
		}
		set{
			_costindex = value;
		}
	}

	void Awake ()
	{
		if (_RigidBody == null) {
			_RigidBody = GetComponent<Rigidbody2D> ();
		}

		if (_CCollider == null) {
			_CCollider = GetComponent<CircleCollider2D> ();
		}

		if (_Sprite == null) {
			_Sprite = GetComponent<SpriteRenderer> ();
		}

		if (_IsBigBall) 
		{
			Radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;
			if (_CTCollider == null) {
				// The second CircleCollider2D on the object becomes the damage trigger and starts
				// at radius 0; BigBallBody.Start later sets it to the table damageRadius.
				_CTCollider = GetComponents<CircleCollider2D> () [1];
				_CTCollider.radius = 0;
			}

		}

		SetTimerTarget (0);
	}


	public void SetTimerTarget (float target)
	{
		m_Timer.SetTarget (target);
		m_Timer.Start ();
	}

	public void AutoSetVelocity ()
	{
		thisx = transform.position.x;
		thisy = transform.position.y;		 
		// The random point lies within ±1 of the ball's own position, not of the origin, so at (5,
		// 0) the direction points right within about 14 degrees, while at the origin it is fully
		// random.
		_CurrentDir = new Vector2 (UnityEngine.Random.Range (thisx - 1, thisx + 1), UnityEngine.Random.Range (thisy - 1, thisy + 1));
		_CurrentDir = _CurrentDir.normalized;

		_RigidBody.velocity = _CurrentDir * _Force;
	}

	public void ReSetVelocity ()
	{
		if (CheckVelocity ()) {
			this.AutoSetVelocity ();
		} 
	}

	/// <summary>
	/// True when either velocity component lies strictly within ±0.2, so near-axis motion such as
	/// (3, 0.1) counts as well as slow motion; only when false does it turn the ball to face its
	/// velocity.
	/// </summary>
	public bool CheckVelocity ()
	{
		if (_RigidBody.velocity.x < 0.2f && _RigidBody.velocity.x > -0.2f) {
			return true;
		}
		
		if (_RigidBody.velocity.y < 0.2f && _RigidBody.velocity.y > -0.2f)
		{
			return true;
		}

		transform.up = _RigidBody.velocity;

		return false;
	}

	public bool CheckVelocityZero ()
	{
		if (_RigidBody.velocity.x <= 0.1f && _RigidBody.velocity.x >= -0.1f) {
			return true;
		}

		if (_RigidBody.velocity.y <= 0.1f && _RigidBody.velocity.y >= -0.1f)
		{
			return true;
		}

		transform.up = _RigidBody.velocity;

		return false;
	}



	void TargetShoot ()
	{
		// Aims at the first live square in list order; with none alive the target is the ball's
		// own position, so the direction normalizes to zero and the ball stops until ReSetVelocity
		// relaunches it.
		var tmpTarget = GetOneTarget () - transform.position;
		tmpTarget = tmpTarget.normalized;
		transform.up = _RigidBody.velocity;
		_RigidBody.velocity = tmpTarget * _Force;
	}

	public void TargetShoot(Vector3 targetpos)
	{
		var tmpTarget = targetpos - transform.position;
		tmpTarget = tmpTarget.normalized;
		transform.up = _RigidBody.velocity;
		_RigidBody.velocity = tmpTarget * _Force;
	}

	Vector3 GetOneTarget ()
	{
		for (int i = 0; i < GameMain.instance.worldRoot._squareParent.Count; i++) {
			if (GameMain.instance.worldRoot._squareParent [i]._IsDie == false) {
				return GameMain.instance.worldRoot._squareParent [i].transform.position;
			}
		}
		return transform.position;
	}


	public void CollisionMessage (BlockBody block)
	{
		if (block != null) 
		{
			if (block.extraBlock == false) 
			{
				block.HitCast (_damage, _damageindex);
				GameSoundManager._Ins.PlaySound ("ShipHit");

				if (_IsBigBall) 
				{

					for (int i = 0; i < GameMain.instance.worldRoot._squareParent.Count; i++) {
						if (GameMain.instance.worldRoot._squareParent [i]._IsDie == false) {
							radiusDistance = (Vector2)transform.position - (Vector2)GameMain.instance.worldRoot._squareParent [i].transform.position;
							distance = Vector2.Distance ((Vector2)transform.position, (Vector2)GameMain.instance.worldRoot._squareParent [i].transform.parent.position);

							// The struck block already took direct damage above, so it is skipped;
							// each other live square gets splash damage using Radius and the
							// distance to that square's parent transform.
							if(block.m_CCollider !=  GameMain.instance.worldRoot._squareParent [i].m_CCollider )
							GameMain.instance.worldRoot._squareParent [i].TirggerCastAge (_damage, _damageindex, Radius, distance);
						}
					}
				}
				_NotHitCount = 0;
			} 
			else
			{
				_NotHitCount++;
				// The threshold is rolled again on each hit from 4 to 8, and the counter resets
				// only on a normal block, so once it passes 8 every further extra-block hit
				// re-aims.
				if(_NotHitCount >= UnityEngine.Random.Range(4,9))
				{	
					TargetShoot();
				}
			}
		}
		transform.up = _RigidBody.velocity;
		// Runs on every call, null block included, keeping the direction and restoring the speed
		// to _Force.
		_RigidBody.velocity = _RigidBody.velocity.normalized * _Force;
	}

	public void StartUpBullet()
	{
		for (int i = 0; i < BulletAngles.Count; i++) 
		{
			ShootBullet(i);
		}
	}


	void ShootBullet(int Angle_ID = 0)
	{

		BulletAngleType tmp_NewAngleType = BulletAngles [Angle_ID];

		// Angle_Attribute holds up to three values: [0] an extra z rotation in degrees, [1] and
		// [2] a local spawn offset; missing ones become 0.
		for (int i = 0;i < NewAngleTypeNum.Length;i ++)
		{
			if (i < tmp_NewAngleType.Angle_Attribute.Count) 
			{
				NewAngleTypeNum [i] = tmp_NewAngleType.Angle_Attribute [i];
			} else 
			{
				NewAngleTypeNum [i] = 0;
			}
		}

		Vector3 direction = new Vector3 (NewAngleTypeNum [1], NewAngleTypeNum [2]);
		Vector3 newdir = direction;
		// The offset is scaled by the ball size and rotated with the ball; e.g. values 30, 0, 0.5
		// on an unrotated ball of scale 2 spawn one unit above it and fire toward (-0.5, 0.87).
		newdir *= transform.localScale.x;

		Vector3 position = transform.position + (transform.rotation * newdir) * 1f;

		Quaternion rotation = Quaternion.Euler (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z  + NewAngleTypeNum [0]);
		Vector3 newRotation = rotation * Vector3.up;

		if (_IsBigBall) {
			BulletManager.instance.StartUp_BossBullet (BulletID, position, newRotation, _Damage * ShootPower, _DamageIndex, BulletForce, MaxHitNum, MinBoom_Size, MaxBoom_Size);
		} else {
			BulletManager.instance.StartUp_Bullet (BulletID, position, newRotation, _Damage * ShootPower, _DamageIndex, BulletForce, MaxHitNum, MinBoom_Size, MaxBoom_Size);
		}
	}

}
