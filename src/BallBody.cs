/*
 * Sets up and runs one ball on top of BallParent: Start attaches a per-ID effect to normal balls,
 * takes the speed from the ball table with the speedDoubleTime and Ramdom_SpeedTime boosts, and
 * launches the ball in a random direction. UpdateBallInfo rescales level, damage and cost from
 * UserData, then resizes the ball and loads its bullet settings. FixedUpdate flags a stuck ball
 * and arms m_Timer, and Update moves the ball to the origin when that timer expires.
 * ShowNewGameEffect turns the ball into a fade-and-shrink animation that ends by destroying it.
 */
using UnityEngine;
using GameBasic;
using System;
using DG.Tweening;
using ff;
using ff.FFUtils;
using ff.UI;

public class BallBody : BallParent
{	
	[HeaderAttribute ("Individual")]
	float _BallSize;
	GameObject _BigBallEffect;  

	[HeaderAttribute ("Is NewGameEffect")]
	bool m_NewGameEffect=false;
	Vector3 oneSetPos,oneSetSize;
	Vector2 m_BallPos=Vector2.zero;
	Vector3 m_Center;
	float detalTime;
	
	void Start ()
	{
		SetTimerTarget (0);

		if (_CCollider == null && !_IsBigBall) 
		{
			_CCollider = transform.GetComponent<CircleCollider2D>();
		} 				
		

		//////// Normal Player ///////////
		if (!_IsBigBall)
		{
			// Effects are indexed from zero while ball IDs start at one, so ball 1 takes
			// ballEffect[0]; big balls get no effect here.
			GameObject obj = GameMain.instance.worldRoot.ballEffect[_BallID-1];
			if(obj != null)
			{
				_BigBallEffect = UnityEngine.Object.Instantiate (obj, transform.position, transform.rotation);
				_BigBallEffect.SetActive (true);
				_BigBallEffect.transform.parent = transform;
				_BigBallEffect.transform.localScale = Vector3.one;
			}

		}


	if (_IsBigBall) 
		{
			 _Force = UserData.instance.speedDoubleTime > 0 ? GameResInfo.instance.BigBallBodyData[_BallID].speed *2 : GameResInfo.instance.BigBallBodyData[_BallID].speed;
		} else
		{
			_Force = UserData.instance.speedDoubleTime > 0 ? GameResInfo.instance.BallBodyData[_BallID].speed *2 : GameResInfo.instance.BallBodyData[_BallID].speed;
		}

		// Ramdom Speed 
		if (_IsBigBall) 
		{
			// Ramdom_SpeedTime takes five times the base speed, counted from the table speed and
			// not from the value above, so the two boosts never stack; without it the value above
			// stays.
			_Force = UserData.instance.Ramdom_SpeedTime > 0 ? GameResInfo.instance.BigBallBodyData[_BallID].speed *5 :  _Force;
		} else
		{
			_Force = UserData.instance.Ramdom_SpeedTime > 0 ? GameResInfo.instance.BallBodyData[_BallID].speed *5 :  _Force;
		}


		AutoSetVelocity ();
		m_Center = GameMain.instance.uiMain._ScreenCenter.position;		

	}

	public void UpdateBallInfo()
	{
		// Every value is re-read from UserData before scaling, so repeated calls don't compound
		// the multipliers.
		_Level = UserData.instance.currentBallLevel[_BallID];

		_Damage = UserData.instance.currentBallDamage [_BallID];
		_DamageIndex = UserData.instance.currentBallDamageIndex [_BallID];

		_Cost = (float)UserData.instance.currentBallCost [_BallID];
		_CostIndex = UserData.instance.currentBallCostIndex [_BallID];


		// All Ball
		if (_BallID == 1) 
		{
			// Up to level 62 the damage for ball 1 is the level itself, e.g. level 5 gives 5 and
			// leaves the stored index as is; above that it grows by e^0.0675, about 7 percent.
			if (_Level <= 62) {
				_Damage = _Level;
			} 
			else {
				_Damage *= Mathf.Exp(0.0675f);
				_DamageIndex = MathfExpand.GetIndex (_Damage, _DamageIndex);
				_Damage = MathfExpand.AsFloat (_Damage);
			}

			// e^0.0953 is about 1.1, so level 2 gives 9.0939 × 1.1², about 11.00, and the step
			// below multiplies by 1.1 again for about 12.10; level 3 ends near 13.31, and level 1
			// is forced to 0 below.
			if (_Level <= 3) {
				_Cost = 9.0939f * Mathf.Exp(_Level * 0.0953f);
			} 


			if (_Level < 2) {
				_Cost = 0f;
			}
			else {
				_Cost *= Mathf.Exp(0.0953f);
				_CostIndex = MathfExpand.GetIndex (_Cost, _CostIndex);
				_Cost = MathfExpand.AsFloat (_Cost);
			}
		} 
		else 
		{
			if(_BallID == 2 && _Level == 1 && UserData.instance.IsGuideState)
			{
				_Cost = 300;
				_CostIndex = 0;
			}
			_Damage *= 1.07f;
			_DamageIndex = MathfExpand.GetIndex (_Damage, _DamageIndex);
			_Damage = MathfExpand.AsFloat (_Damage);

			_Cost *= 1.10f;
			_CostIndex = MathfExpand.GetIndex (_Cost, _CostIndex);
			_Cost = MathfExpand.AsFloat (_Cost);
		}


	
		
		_BallSize = GameResInfo.instance.BallBodyData [_BallID].size;
		SetBallSize (_BallSize);
		InitBall ();
	}


	void InitBall()
	{
		int tmp_NewID = _BallID-1;
		BulletID = SwitchData.instance.Body_BulletTypeList [tmp_NewID].BulletID;
		ShootPower = SwitchData.instance.Body_BulletTypeList [tmp_NewID].Power;
		ShoorDis = SwitchData.instance.Body_BulletTypeList [tmp_NewID].Dis;
		BulletForce = SwitchData.instance.Body_BulletTypeList [tmp_NewID].Force;
		MaxHitNum = SwitchData.instance.Body_BulletTypeList [tmp_NewID].MaxHitNum;
		MinBoom_Size = SwitchData.instance.Body_BulletTypeList [tmp_NewID].MinBoom_Size;
		MaxBoom_Size = SwitchData.instance.Body_BulletTypeList [tmp_NewID].MaxBoom_Size;
		BulletAngles = SwitchData.instance.Body_BulletTypeList [tmp_NewID].BulletAnglesList;
	}

	public void SetBallSize(float size)
	{
		transform.localScale = new Vector3 (size, size, 1);
	}



	//Game Pyaoff Ball Effect.
	public void ShowNewGameEffect()
	{
		_RigidBody.simulated = false;
		_RigidBody.velocity = Vector2.zero;
		_CCollider.enabled = false;
		if (_BigBallEffect != null)
		{
			_BigBallEffect.SetActive (false);
		}
		_Sprite.sortingOrder = -1;
		m_NewGameEffect = true;
		// The int overload of Random.Range excludes its maximum, so the delay is a whole number
		// from 3 to 7.
		detalTime = UnityEngine.Random.Range (3, 8);
		GameController._instance.mLogicScheduler.Schedule ((() => {
			
			m_NewGameEffect = false; 
			Destroy(gameObject);
		}), detalTime);
	}


	void Update ()
	{
		if (m_NewGameEffect) 
		{
			// Each frame closes the same fraction of the remaining gap, not scaled by frame time;
			// e.g. detalTime 5 gives 0.05.
			float detal = 0.25f / detalTime;
			_Sprite.color = Color.Lerp (_Sprite.color, Color.gray, detal);
			_Sprite.transform.localScale = Vector3.Lerp (_Sprite.transform.localScale, Vector3.zero, detal);
			transform.position =  Vector2.Lerp (transform.position, m_Center, detal);
		}

		if (m_NeedReSetPos) 
		{
			if (m_Timer.HasTarget () && !m_Timer.ReachTarget ()) {
				m_Timer.Update ();
			}
			
			// Reached after FixedUpdate armed a target of 2 on entering the stuck state; the ball
			// is sent to the world origin with a fresh random direction and the target goes back
			// to 0.
			if (m_Timer.HasTarget () && m_Timer.ReachTarget ()) {
				if (m_NeedReSetPos) {
					transform.position = Vector3.zero;
					AutoSetVelocity ();
				}

				SetTimerTarget (0);
			}
		}
	}


	void FixedUpdate()
	{
		// 20.06.2018 New Update(Is Lock?)
		if (_IsBigBall) 
		{

			// A big ball counts as stuck when its position equals, by Vector2 ==, the one saved
			// after the previous physics step; m_BallPos is saved after the velocity check below.
			if (m_BallPos ==  (Vector2)transform.position) 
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
			m_BallPos = transform.position;
		}
		// 20.06.2018 Normal Ball (No Lock)
		else
		{
			// Normal balls use a velocity test instead: stuck when either axis is within ±0.1.
			if (CheckVelocityZero ()) 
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

	}

}
