/*
 * Drives one boss. Awake hooks its handlers onto the base controller's events, and FixedUpdate
 * bobs the boss vertically while it is idle. A hit flows from DamageBoss through OnDamage to
 * OnThisDamage, which updates the HP bar and then either dies or plays a 0.5 s hurt animation
 * before BackToIdle runs. plusPos is shared by FixedUpdate and ChangeAnimIdle, so the idle
 * animation follows the current bob direction.
 */
using UnityEngine;
using Parse;

public class BPrisonController : BossEnemyController
{
	static BPrisonController instance;
	public BPrisonAnimationControl anim;
	private float degree;
	private float offset;
	private Vector3 plusPos;

	public static BPrisonController Instance{
		get{ return instance;}
	}

	void Awake(){
		instance = this;

		onDamage += OnThisDamage;
		onDamageBoss += DamageBoss;
		onGoToTarget += OnGoToTg;
		onSetupForStartGame += OnSetupForStartGame;
		onBackToIdle += BackToIdle;
		onActiveBoss += ActiveBoss;
	}

	protected override void FixedUpdate ()
	{
		// Returning before base.FixedUpdate freezes the base class's per-step logic as well while
		// the game is paused.
		if(PauseController.Instance.isPause)
			return;
		base.FixedUpdate ();
		// UpDown
		if(currentState != EnemyState.DIE){
			if(currentState == EnemyState.IDLE){
				// plusPos.y = sin(degree) is added to the position every step, so it acts as a
				// velocity: at degree π/2 the boss climbs 1 unit per step, and for degree between
				// π and 2π it sinks.
				degree += udSpeed * Time.deltaTime;
				offset = Mathf.Sin(degree);
				plusPos.y = offset;
				// Move
				plusPos.x = 0;
				transform.localPosition += plusPos;
				ChangeAnimIdle();
			}
		}
	}

	void ActiveBoss(){
		// The animation object is shown only when its GameObject name equals the current boss
		// data's AnimName; otherwise it is left as it is and the mismatch is logged.
		if(anim.name == GamePlayController.Instance.CurrentBossData.AnimName)
			anim.gameObject.SetActive(true);
		else
			Debug.Log(string.Format("DataCurBoss: {0} ,but AnimBoss is: {1}", GamePlayController.Instance.CurrentBossData.AnimName, anim.name));
	}

	void OnSetupForStartGame(){
		Debug.Log("SetupAttackForStartGame", this);
	}

	void OnGoToTg(){
		Debug.Log("GoToTG", this);
	}

	void DamageBoss(EnemyColor _color, int _damage){
		// The score, colour count and particles all use currentWeakColor rather than the incoming
		// _color, and the damage is passed on unchanged.
		ScoreController.Instance.AddBulletScore(BulletScoreManager.GetScoreByStage(GamePlayController.Instance.stageShow, currentWeakColor), transform.position
		                                        , currentWeakColor);
		ScoreController.Instance.CountColor(currentWeakColor);
		OnDamage(_damage);
		ParticleController.Instance.ShowRightBulletColor(currentWeakColor, headPos);
		ParticleController.Instance.ShowParticle(ParticleType.RightBullet, this.gameObject);
	}

	void OnThisDamage(int _damage){
		TopUIGameplayController.Instance.ChangeHPBossBar(hp, maxHp);
		if(hp <= 0)
			Die();
		else
			AnimHurt();
	}
	void BackToIdle(){
		currentState = EnemyState.IDLE;
		ChangeAnimIdle();
	}

	
	protected override void Start ()
	{
		base.Start ();
	}
	
	void AttackState(){
		
	}

	void ChangeAnimIdle(){
		// Zero counts as downward, so DOWN plays when plusPos.y is exactly 0.
		if(plusPos.y > 0){
			if(anim.currentState != BPrisonAnimationControl.BRPrisonState.UP)
				anim.ChangeAnimation(BPrisonAnimationControl.BRPrisonState.UP);
		}else{
			if(anim.currentState != BPrisonAnimationControl.BRPrisonState.DOWN)
				anim.ChangeAnimation(BPrisonAnimationControl.BRPrisonState.DOWN);
		}
	}

	#region anim
	void AnimBarrier(){
		anim.ShowBarrier();
		// Cancelling a pending HideBarrier first means a repeated hit restarts the 0.5 s window,
		// so an earlier timer cannot hide the new barrier.
		if(IsInvoking("HideBarrier")){
			CancelInvoke("HideBarrier");
		}
		if(IsInvoking("HideDef")){
			CancelInvoke("HideDef");
		}
		anim.HideDef();
		Invoke("HideBarrier", 0.5f);
	}
	void HideBarrier(){
		anim.HideBarrier();
	}
	#endregion

	#region die
	void Die(){
		CancelInvokeToIdle();
		// CancelInvoke with no name stops every pending Invoke on this component, including
		// HideBarrier and BackToIdle.
		CancelInvoke();
		SettingGamePlayToDie();
		anim.Die(OnDie);
	}
	void AnimHurt(){
		currentState = EnemyState.HURT;
		anim.ChangeAnimation(BPrisonAnimationControl.BRPrisonState.HURT);
		// Only the latest hit's 0.5 s timer survives, so a run of hits keeps the boss in HURT
		// until 0.5 s after the last one.
		CancelInvokeToIdle();
		Invoke("BackToIdle", 0.5f);
	}
	void CancelInvokeToIdle(){
		if(IsInvoking("BackToIdle")){
			CancelInvoke("BackToIdle");
		}
	}
	#endregion
}
