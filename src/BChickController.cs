/*
 * Runs the boss on top of BossEnemyController: Awake subscribes handlers to the base class's
 * events, and ActiveBoss picks which BChickAnimationControl to show. On each fixed step while
 * alive, the boss bobs when idle, sways before an attack, or sweeps left dropping inferno objects.
 * AttackState, repeated by InvokeRepeating, starts the sway and gives MoveAttack to the animation
 * control as its attack callback. Reaching the left edge resets the position, calls
 * GoToTg(idlePosObj) and schedules StopInferno. DamageBoss scales or blocks each hit by bullet
 * color.
 */
using UnityEngine;
using System.Collections.Generic;

public class BChickController : BossEnemyController {
	private static BChickController instance;

	public BChickAnimationControl anim;
	[Header("Jok")]
	public GameObject inferno;
	public Transform parenBullet;
	public Transform positionSpawn;



	bool isPreAttack, isMoveAttack;
	float degree, offset, preAtkDegree;
	Vector3 plusPos					=	Vector3.zero;
	[Space(10)]
	public GameObject leftBoxCollider;
	int cnt							=	0;

	List<GameObject> infernoList 	=	new List<GameObject>();
	public List<BChickAnimationControl> bChickAnimList = new List<BChickAnimationControl>();
	public static BChickController Instance {get{return instance;}}
	void Awake()
	{
		instance					=	this;
		onDamage					+=	OnThisDamage;
		onDamageBoss				+=	DamageBoss;
		onGoToTarget				+=	OnGoToTg;
		onSetupForStartGame			+=	OnSetupForStartGame;
		onBackToIdle				+=	BackToIdle;
		onActiveBoss				+=	ActiveBoss;
	}

	protected override void Start ()
	{
		leftBoxCollider				=	GameObject.Find("LeftBoxCollider");
		base.Start ();
	}

	void ActiveBoss()
	{
		foreach(BChickAnimationControl _animControl in bChickAnimList)
		{
			// Only the control whose GameObject name equals AnimName stays active and becomes
			// anim; with no match, anim keeps its previous value.
			if(_animControl.name == GamePlayController.Instance.CurrentBossData.AnimName)
			{
				anim	=	_animControl;
				_animControl.gameObject.SetActive(true);
			}
			else
			{
				_animControl.gameObject.SetActive(false);
			}
		}
	}

	void OnSetupForStartGame()
	{
		// With atkDelay 3, the first AttackState runs after 3 s and then every 4 s; a delay of
		// zero or less schedules no attacks.
		if(atkDelay > 0)
			InvokeRepeating("AttackState",atkDelay,atkDelay+1f);
	}

	protected override void FixedUpdate ()
	{
		if(PauseController.Instance.isPause) return;
		base.FixedUpdate();

		if(currentState!=EnemyState.DIE)
		{
			if(currentState==EnemyState.IDLE)
			{
				// sin(degree) is added to y on every step, so the boss bobs up and down, and the
				// sign of plusPos.y picks the UP or DOWN sprite.
				degree+=(udSpeed*Time.deltaTime);
				offset= Mathf.Sin(degree);
				plusPos.y=offset;
				plusPos.x=0;
				transform.localPosition+=plusPos;
				ChangeAnimIdle();
			}

			if(isPreAttack)
			{
				preAtkDegree+=(udSpeed*Time.deltaTime*2f);
				plusPos.x= Mathf.Sin(preAtkDegree)*5f;
				plusPos.y=0;
				transform.localPosition+=plusPos;
			}else if(isMoveAttack)
			{
				transform.localPosition+=Vector3.left*speed;
				cnt++;
				// Every 10th step spawns an inferno at the boss position and records it for
				// StopInferno. Once play has ended this returns early, which also skips that
				// step's edge check.
				if(cnt>=10)
				{
					cnt=0;
					if(GamePlayController.Instance.IsPlaying == false) return;
					var tmp						=	NGUITools.AddChild(parenBullet.gameObject,inferno);
					tmp.transform.localPosition =	transform.localPosition;
					infernoList.Add(tmp);
					ParticleController.Instance.ShowParticle(ParticleType.JokSkill, tmp);
				}
				if(transform.position.x <= leftBoxCollider.transform.position.x * 1.2f)
				{
					transform.position=spawnPosObj.transform.position;
					isMoveAttack=false;
					GoToTg(idlePosObj);
					Invoke("StopInferno", 5f);
				}
			}
		}
	}

	public void StopInferno()
	{
		ParticleController.Instance.ResetJokParticle();
		if(infernoList.Count == 0) return;
		while(infernoList.Count != 0)
		{
			var tmp =	infernoList[0];
			infernoList.RemoveAt(0);
			Destroy(tmp);
		}
	}

	void OnGoToTg()
	{
		AnimAttack();
	}

	void AttackState()
	{
		Debug.Log("[[AttackState]]");
		// Returns while an attack is running, so the repeating invoke never starts a second attack
		// on top of it.
		if(currentState==EnemyState.ATTACK) return;

		SoundController.Instance.PlayBossSfx(BossType.ROBOTCHICK, BossSoundType.attack);
		currentState=EnemyState.ATTACK;
		isPreAttack=true;
		anim.Attack(MoveAttack);
		CancelInvokeToIdle();

	}
	void MoveAttack(){
		isPreAttack=false;
		isMoveAttack=true;
	}

	public void DamageBoss(EnemyColor _color,int _damage)
	{
		if(_color==currentWeakColor)
		{
			ScoreController.Instance.AddBulletScore(BulletScoreManager.GetScoreByStage(GamePlayController.Instance.stageShow, _color),transform.position, _color);
			ScoreController.Instance.CountColor(_color);
			
			OnDamage(_damage*2);
			ParticleController.Instance.ShowRightBulletColor(_color, headPos);
			ParticleController.Instance.ShowParticle(ParticleType.RightBullet, gameObject);
		}				
		else if(GamePlayController.Instance.CurrentBossData.NoBulletColor==1 && _color == EnemyColor.NONE)
		{
			// Halved with truncation but at least 1: damage 5 gives 2, and damage 1 gives 0, which
			// becomes 1.
			int damageCaculate = (int)(_damage*0.5f);
			if(damageCaculate == 0) damageCaculate = 1;
			OnDamage(damageCaculate);
		}
		else
		{
			ParticleController.Instance.ShowBarrier(BossType.ROBOTCHICK, gameObject);
			SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.shield);
			AnimBarrier();
		}
	}

	void OnThisDamage(int _damage){
		TopUIGameplayController.Instance.ChangeHPBossBar(hp, maxHp);
		if(hp<=0){
			Die();
		}else{
			AnimHurt();
		}
	}

	void AnimHurt(){
		// A hit during the sway, the sweep or the way back leaves the attack running to its end.
		if(currentState==EnemyState.ATTACK) return;
		currentState					=	EnemyState.HURT;
		anim.ChangeAnimation(BChickAnimationControl.BRChickState.HURT);
		// Cancelling first leaves a single pending return to idle, so each new hit restarts the
		// 0.5 s timer.
		CancelInvokeBackToIdle();
		Invoke("BackToIdle",0.5f);
	}

	void BackToIdle(){
		currentState					=	EnemyState.IDLE;
		ChangeAnimIdle();
	}

	void ChangeAnimIdle()
	{
		// Changes the sprite only when it differs, since each ChangeAnimation restarts it. A
		// plusPos.y of exactly zero counts as DOWN.
		if(plusPos.y>0 && anim.currentState!=BChickAnimationControl.BRChickState.UP){
			anim.ChangeAnimation(BChickAnimationControl.BRChickState.UP);
		}
		else if(plusPos.y<=0 && anim.currentState!=BChickAnimationControl.BRChickState.DOWN){
			anim.ChangeAnimation(BChickAnimationControl.BRChickState.DOWN);
		}
	}

	void Die(){
		CancelInvokeToIdle();
		// CancelInvoke with no name stops every pending invoke on this component, including the
		// repeating AttackState and a scheduled StopInferno.
		CancelInvoke();
		SettingGamePlayToDie();
		
		anim.Die(OnDie);
	}

	void CancelInvokeToIdle(){
		if(IsInvoking("BackToIdle")) CancelInvoke("BackToIdle");
	}

	void CancelInvokeBackToIdle(){
		if(IsInvoking("BackToIdle")) CancelInvoke("BackToIdle");
	}

	/// <summary>
	/// The def and barrier overlays exclude each other: showing one hides the other, cancels both
	/// pending hides and schedules its own hide after 0.5 s.
	/// </summary>
	void AnimDef(){
		anim.ShowDef();
		if(IsInvoking("HideDef"))
			CancelInvoke("HideDef");

		if(IsInvoking("HideBarrier"))
			CancelInvoke("HideBarrier");

		HideBarrier();
		Invoke("HideDef",0.5f);
	}
	void HideDef(){
		anim.HideDef();
	}
	void AnimBarrier()
	{
		anim.ShowBarrier();
		if(IsInvoking("HideBarrier"))
			CancelInvoke("HideBarrier");

		if(IsInvoking("HideDef"))
			CancelInvoke("HideDef");
		HideDef();
		Invoke("HideBarrier",0.5f);
	}
	void HideBarrier(){
		anim.HideBarrier();
	}
	void AnimAttack()
	{
		currentState=EnemyState.ATTACK;
		anim.ChangeAnimation(BChickAnimationControl.BRChickState.ATTACK);
	}
	
}
