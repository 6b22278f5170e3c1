/*
 * Big-ball variant of BallParent with its own start-up, level scaling and stuck handling. Start
 * takes the first and second CircleCollider2D as body and damage trigger, loads and attaches the
 * effect prefab for _BallID, sizes the trigger to the table damageRadius, sets _Force the same way
 * BallBody does and launches the ball. UpdateBigBallInfo scales the stored damage and cost one
 * step, resizes the ball and loads bullet settings from BigBody_BulletTypeList. FixedUpdate and
 * Update share m_Timer to send a ball stuck for the timer's target back to the origin.
 */
using UnityEngine;
using GameBasic;
using System;

public class BigBallBody : BallParent
{


	[HeaderAttribute ("Individual")]
	public float _BallSize;
	GameObject _BigBallEffect;

	private object[] message = new object[4];

	void Start ()
	{
		SetTimerTarget (0);

		if (_CCollider == null) {
			_CCollider = transform.GetComponents<CircleCollider2D> () [0];
		}

		if (_CTCollider == null) {
			_CTCollider = transform.GetComponents<CircleCollider2D> () [1];
		}

		if (_IsBigBall) 
		{
			// The prefab path ends in the ball ID, so each big ball needs its own prefab;
			// _BigBallEffect keeps the loaded prefab, not the placed copy.
			_BigBallEffect = Resources.Load<GameObject> (string.Concat("Prefabs/BigBallEffect/BigBallEffect_",_BallID ));
			Vector3 boomRotation = transform.rotation.eulerAngles;
			// The copy keeps the ball's y and z rotation but is tipped to -90 degrees on x.
			boomRotation.x = -90f;
			GameObject temp_BigBallEffect = UnityEngine.Object.Instantiate (_BigBallEffect, transform.position, Quaternion.Euler(boomRotation));
			temp_BigBallEffect.transform.parent = transform;
			temp_BigBallEffect.transform.localScale = Vector3.one;
			_CTCollider.radius = GameResInfo.instance.BigBallBodyData [_BallID].damageRadius;
			Radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;
		}

			if (_IsBigBall) {
				_Force = UserData.instance.speedDoubleTime > 0 ? GameResInfo.instance.BigBallBodyData [_BallID].speed * 2 : GameResInfo.instance.BigBallBodyData [_BallID].speed;
			} else {
				_Force = UserData.instance.speedDoubleTime > 0 ? GameResInfo.instance.BallBodyData [_BallID].speed * 2 : GameResInfo.instance.BallBodyData [_BallID].speed;
			}

			if (_IsBigBall) {
				// The Ramdom_SpeedTime boost of times five replaces the doubled speed set just
				// above; without it that speed stays.
				_Force = UserData.instance.Ramdom_SpeedTime > 0 ? GameResInfo.instance.BigBallBodyData [_BallID].speed * 5 : _Force;
			} else {
				_Force = UserData.instance.Ramdom_SpeedTime > 0 ? GameResInfo.instance.BallBodyData [_BallID].speed * 5 : _Force;
			}


		AutoSetVelocity ();		
	}

	void InitBall()
	{
		// Unlike BallBody, the ID indexes the list directly without subtracting one.
		int tmp_NewID = _BallID;
		BulletID = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].BulletID;
		ShootPower = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].Power;
		ShoorDis = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].Dis;
		BulletForce = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].Force;
		MaxHitNum = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].MaxHitNum;
		MinBoom_Size = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].MinBoom_Size;
		MaxBoom_Size = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].MaxBoom_Size;	
		BulletAngles = SwitchData.instance.BigBody_BulletTypeList [tmp_NewID].BulletAnglesList;
	}

	public void UpdateBigBallInfo()
	{
		_Level = UserData.instance.currentBigBallLevel[_BallID];
		_Damage = UserData.instance.currentBigBallDamage [_BallID];
		_DamageIndex = UserData.instance.currentBigBallDamageIndex [_BallID];
		_Cost = UserData.instance.currentBigBallCost [_BallID];
		_CostIndex = UserData.instance.currentBigBallCostIndex [_BallID];

		// Damage rises 11 percent and cost 15 percent per step, from the stored values; e.g.
		// damage 100 becomes 111 before the index step.
		_Damage *= 1.11f;
		_DamageIndex = MathfExpand.GetIndex (_Damage, _DamageIndex);
		_Damage = MathfExpand.AsFloat (_Damage);

		_Cost *= 1.15f;
		_CostIndex = MathfExpand.GetIndex (_Cost, _CostIndex);
		_Cost = MathfExpand.AsFloat (_Cost);

		_BallSize = GameResInfo.instance.BigBallBodyData [_BallID].size;
		SetBallSize (_BallSize);
		InitBall ();
	}

	public void SetBallSize(float size)
	{
		transform.localScale = new Vector3 (size, size, 1);
	}

	void Update ()
	{
		if (m_NeedReSetPos) 
		{
			if (m_Timer.HasTarget () && !m_Timer.ReachTarget ()) {
				m_Timer.Update ();
			}
			
			if (m_Timer.HasTarget () && m_Timer.ReachTarget ()) {
				if (m_NeedReSetPos) {
					transform.position = Vector3.zero;
					AutoSetVelocity ();
				}

				SetTimerTarget (0);
			}
		}
	}

	void FixedUpdate ()
	{
		// Stuck here means either velocity component lies within ±0.2, the same test ReSetVelocity
		// uses, so a flagged ball is also relaunched right away.
		if (CheckVelocity ()) 
		{
			if(!m_NeedReSetPos)
			{
				m_NeedReSetPos = true;
				SetTimerTarget (2);
			} 
		}else
		{
			if(m_NeedReSetPos)
			{
				m_NeedReSetPos = false;
			} 

		}

		ReSetVelocity ();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// A trigger from the collider of the last recorded collision is ignored.
		if (_HitOther != null && _HitOther.collider == other) {
			return;
		}

		if (other.gameObject.layer == 10) {
		}
	}

}
