/*
 * Controls the sheep boss, which bobs while idle and alternates a charge attack with a fire
 * attack. A charge moves the boss to a random lane, plays the pre-move animation, slides it left
 * and then sends it back. A fire attack hops between path points from BossPathManager and fires
 * one pooled bullet per bomb animation. Timing relies on Invoke chains and callbacks from
 * BSheepAnimationControl, and currentState guards against overlapping attacks. In DamageBoss, the
 * weak colour doubles damage, an uncoloured shot halves it when the boss data allows it, and any
 * other shot shows the shield.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

public class BSheepController : BossEnemyController
{
	public enum AttackType{
		MoveAttack,
		FireAttack
	}

	static BSheepController instance;
	public BoxCollider bossCollider;
	public BSheepAnimationControl anim;
	private bool isPreAttack;
	private bool isMoveAttack;
	private float degree;
	private float offset;
	private float preAtkDegree;
	public GameObject leftAtkPosObj;
	private GameObject backToPosObj;
	private GameObject nextPath;
	public AttackType nextAttack;
	public List<BSheepAnimationControl> bSheepAnimList = new List<BSheepAnimationControl>();
	private Vector3 plusPos = Vector3.zero;

	public static BSheepController Instance{
		get{ return instance;}
	}

	void Awake(){
		instance = this;

		onDamage += OnThisDamage;
		onDamageBoss += DamageBoss;
		onGoToTarget += OnGoToTg;
		onSetupForStartGame += OnSetupForStartGame;
		onActiveBoss += OnActive;
	}

	protected override void Start ()
	{
		base.Start ();

		// Ten disabled bullets are created up front under BCowController's bullet panel; GetBullet
		// adds more if the pool runs out.
		for (int i = 0; i < 10; i++) {
			EnemyBulletScript bulletCo = NGUITools.AddChild(BCowController.Instance.enemyBulletPanel, enmBulletPF).GetComponent<EnemyBulletScript>();
			bulletCo.Disable();
			bulletList.Add(bulletCo);
		}
	}

	/// <summary>
	/// The child animation whose name matches the boss data becomes anim, and all others are
	/// hidden. If none matches, anim keeps its previous value.
	/// </summary>
	void OnActive(){
		foreach (var item in bSheepAnimList) {
			if(item.name == GamePlayController.Instance.CurrentBossData.AnimName){
				anim = item;
				item.gameObject.SetActive(true);
			}else{
				item.gameObject.SetActive(false);
			}
		}
		anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
	}

	void OnSetupForStartGame(){
		anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);

		// RandomAttackAndRepeat may overwrite atkDelay before InvokeRepeating reads it. If it
		// writes 4, AttackState first runs at 4 s and then every 5 s.
		if(atkDelay > 0)
			RandomAttackAndRepeat();
		Debug.LogError("atkDelay" + atkDelay);
		InvokeRepeating("AttackState",atkDelay,atkDelay + 1);
	}

	protected override void FixedUpdate ()
	{
		if(PauseController.Instance.isPause)
			return;
		base.FixedUpdate ();
		// UpDown
		if(currentState != EnemyState.DIE){
			if(currentState == EnemyState.IDLE){
				degree += udSpeed * Time.deltaTime;
				offset = Mathf.Sin(degree);
				plusPos.y = offset;
				// Move
				plusPos.x = 0;
				transform.localPosition += plusPos;
			}
			// AttackMove
			if(isPreAttack){
				
			}else{
				if(isMoveAttack){
					transform.localPosition += Vector3.left * speed;
					// The charge stops past 1.2 times the target's x; for a target at x = -5 that
					// is at x ≤ -6.
					if(transform.position.x <= leftAtkPosObj.transform.position.x * 1.2f){
						isMoveAttack = false;
						// Neu vi tri thu 1 -> back to idle
						if(BossPathManager.Instance.movePosStepList.IndexOf(leftAtkPosObj) == 1){
							BackToTg(idlePosObj, BackFromAttackFireToIdle);
						}else {
							// Neu vi tri thu 0 -> next path = vi tri dau tien trong mang
							if(BossPathManager.Instance.movePosStepList.IndexOf(leftAtkPosObj) == 0)
								nextPath = BossPathManager.Instance.posStepList[0];
							else 
							// Vi tri con lai -> next path = vi tri hien tai
								nextPath = BossPathManager.Instance.posStepList[BossPathManager.Instance.movePosStepList.IndexOf(leftAtkPosObj)];
							GoToTg(nextPath, MoveDirection.RIGHT,BackFromAttackFireToIdle);
						}
					}
				}
			}
		}
	}

	void OnGoToTg(){
		Debug.Log("nut");
		// This is the onGoToTarget handler: an arrival during an attack ends it, and any other
		// arrival starts the attack-move animation.
		if(currentState == EnemyState.ATTACK){
			Debug.Log("BackToIdle");
			BackToIdle();
		}
		else{
			AnimAttack();
		}
	}

	#region attack
	void RandomAttackAndRepeat(){
		// random xem di chuyen hay ban
		if(bossData.MinDelay1 > 0 && bossData.MinDelay2 > 0){
			if(Random.value > 0.5f){
				SetMoveAttack();
			}else{
				SetFireAttack();
			}
		}else if(bossData.MinDelay1 > 0){
			SetMoveAttack();
		}else if(bossData.MinDelay2 > 0){
			SetFireAttack();
		}
	}
	void SetMoveAttack(){
		// delay truoc atk tiep theo
		atkDelay = Random.Range(bossData.MinDelay1, bossData.MaxDelay1);
		nextAttack = AttackType.MoveAttack;
		Invoke("AttackState", atkDelay);
	}
	void SetFireAttack(){
		// delay truoc atk tiep theo
		if(bossData.MinDelay2 > 0){
			atkDelay = Random.Range(bossData.MinDelay2, bossData.MaxDelay2);
		}else{
			atkDelay = Random.Range(bossData.MinDelay1, bossData.MaxDelay1);
		}
		nextAttack = AttackType.FireAttack;
		Invoke("AttackState", atkDelay);
	}
	void AttackState(){
		Debug.Log("AttackState BossNane " + GamePlayController.Instance.CurrentBossData.AnimName);
		// The SheepAnimation call depends only on AnimName and runs before the ATTACK guard. The
		// state change below happens only when no attack is already running.
		if(GamePlayController.Instance.CurrentBossData.AnimName == "SheepRobot1"){
			SheepAnimation.Instance.Animation1();
		}else if(GamePlayController.Instance.CurrentBossData.AnimName == "SheepRobot2"){
			SheepAnimation.Instance.Animation2();
		}else if(GamePlayController.Instance.CurrentBossData.AnimName == "SheepRobot3"){
			SheepAnimation.Instance.Animation3();
		}
		if(currentState == EnemyState.ATTACK){
			Debug.Log("Return: AttackState");
			return;
		}
		else{
			CancelInvokeBackToIdle();
			Debug.Log("AttackState BossNane " + GamePlayController.Instance.CurrentBossData.AnimName);
		}
		currentState = EnemyState.ATTACK;
	}
	// Khi atk ma bi bat dong
	void ActiveMoveAttack(){
		Debug.Log("ActiveMoveAttack");
		SoundController.Instance.PlayBossSfx(BossType.ROBOTSHEEP, BossSoundType.attack);
		currentState = EnemyState.ATTACK;
		// isPreAttack holds the boss in place in FixedUpdate until MoveAttack runs, which happens
		// when the animation's pre-move ends.
		isPreAttack = true;
		CancelInvokeToIdle();
		leftAtkPosObj = BossPathManager.Instance.RandomMovePath();
		nextPath = leftAtkPosObj;
		int index = BossPathManager.Instance.movePosStepList.IndexOf(leftAtkPosObj);
		Debug.Log("Index: " + index);
		// Lane 1 charges from the current height. Lane 0 moves up to its posStepList point first,
		// other lanes move down to theirs, and the charge starts on arrival.
		if(index == 1){
			// down pos
			ShowAttackMoveAnim();
		}
		// up pos
		else if (index == 0){
			GoToTg(BossPathManager.Instance.posStepList[index],MoveDirection.UP, ShowAttackMoveAnim);
		}
		// down pos
		else{
			GoToTg(BossPathManager.Instance.posStepList[index],MoveDirection.DOWN, ShowAttackMoveAnim);
		}
	}
	void ShowAttackMoveAnim(){
		anim.AttackMove(MoveAttack);
	}
	void MoveAttack(){
		isPreAttack = false;
		isMoveAttack = true;
	}


	private int minBullet = 2;
	private int maxBullet = 6;
	private int cntBullet;
	private int randomCntBullet;
	public GameObject enmBulletPF;
	public GameObject bulletSpawnPos;
	// Khi atk ma bi bat dong
	// random bullet sau day la random so luong vien dan duoc tao tu tap list dan
	void ActiveFireAttack(){
		SoundController.Instance.PlayBossSfx(BossType.ROBOTSHEEP, BossSoundType.attack2);
		currentState = EnemyState.ATTACK;
		cntBullet = 0;
		// With int arguments Random.Range excludes the maximum, so the count is 2 to 5. The listed
		// boss id forces 1.
		randomCntBullet = Random.Range(minBullet, maxBullet);
		if(GamePlayController.Instance.CurrentBossData.Id == "EB003_1")
		{
			randomCntBullet = 1;
		}
		BossPathManager.Instance.RandomPath();
		CancelInvokeBackToIdle();
		AttackFireCheckAndMoveNextStage();
	}
	void AttackFireCheckAndMoveNextStage(){
		nextPath = BossPathManager.Instance.GetNextPath();
		// The boss moves up or down to the next path point in idle animation and fires on arrival.
		// An exactly equal height fires after 0.5 s instead.
		if(nextPath.transform.position.y > transform.position.y){
			anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
			GoToTg(nextPath, MoveDirection.UP, ShowAttackFireAnim);
		}
		else if(nextPath.transform.position.y < transform.position.y){
			anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
			GoToTg(nextPath, MoveDirection.DOWN, ShowAttackFireAnim);
		}
		else if (transform.position.y == nextPath.transform.position.y)
		{
				Invoke("ShowAttackFireAnim", 0.5f);
		}
	}
	void ShowAttackFireAnim(){
		anim.AttackFire(randomCntBullet, FireAttack, CheckFireAttack);
	}
	void FireAttack(){
		// The animation calls this at frame 3 of each bomb play. It spawns one bullet at
		// bulletSpawnPos with ResetBullet as its return callback, or heads back once the count is
		// reached.
		if(cntBullet >= randomCntBullet){
			BackFromAttackFireToIdle();
			return;
		}
		EnemyBulletScript bullet = GetBullet();
		bullet.transform.position = bulletSpawnPos.transform.position;
		bullet.Active(string.Empty, damage, ResetBullet);
		cntBullet++;
	}
	void CheckFireAttack(){
		// This runs when each bomb animation ends. With randomCntBullet 3, it causes three
		// move-and-fire cycles and then returns 1 s after the third.
		if(cntBullet == randomCntBullet){
			Invoke("BackFromAttackFireToIdle", 1f);
		}else{
			Invoke("AttackFireCheckAndMoveNextStage", 0.5f);
		}
	}
	void BackFromAttackFireToIdle(){
		// From posStepList point 0 the boss flies down to idlePosObj, and from point 2 it flies
		// up. Any other point switches to idle in place.
		if(BossPathManager.Instance.posStepList.IndexOf(nextPath) == 0){
			anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
			GoToTg(idlePosObj, MoveDirection.DOWN,BackToIdle);
		}
		else if(BossPathManager.Instance.posStepList.IndexOf(nextPath) == 2){
			anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
			GoToTg(idlePosObj, MoveDirection.UP, BackToIdle);
		}
		else
		{
			BackToIdle();
		}
		// Every return path schedules the next attack from here.
		RandomAttackAndRepeat();
	}
	#endregion

	#region bulletlist
	private List<EnemyBulletScript> bulletList = new List<EnemyBulletScript>();
	private List<EnemyBulletScript> activeBulletList = new List<EnemyBulletScript>{};
	public EnemyBulletScript GetBullet(){
		EnemyBulletScript result;
		// The pool takes its front bullet; when the pool is empty a new disabled bullet is
		// created, so the pool can grow past ten.
		if(bulletList.Count > 0){
			result = bulletList[0];
			bulletList.RemoveAt(0);
			activeBulletList.Add(result);
		}
		else{
			result = NGUITools.AddChild(BCowController.Instance.enemyBulletPanel, enmBulletPF).GetComponent<EnemyBulletScript>();
			result.Disable();
			activeBulletList.Add(result);
		}
		return result;
	}

	/// <summary>
	/// A bullet moves back to the pool when it reports through the callback given in FireAttack.
	/// </summary>
	public void ResetBullet(EnemyBulletScript _bulletCo){
		activeBulletList.Remove(_bulletCo);
		bulletList.Add(_bulletCo);
	}
	#endregion

	#region damagebsheep
	public void DamageBoss(EnemyColor _color, int _damage){
		// With _damage 10, the weak colour deals 20, and an uncoloured shot deals 5 when
		// NoBulletColor is 1. A shot of 1 halves to 0 and is raised to 1.
		if(_color == currentWeakColor){
			ScoreController.Instance.CountColor(_color);
			ScoreController.Instance.AddBulletScore(BulletScoreManager.GetScoreByStage(GamePlayController.Instance.stageShow, _color) 
			                                        , transform.position, _color);
			ParticleController.Instance.ShowRightBulletColor(_color, headPos);
			ParticleController.Instance.ShowParticle(ParticleType.RightBullet, this.gameObject);
			OnDamage(_damage * 2);
		}
		else{
			if(GamePlayController.Instance.CurrentBossData.NoBulletColor == 1 && _color == EnemyColor.Null)
			{
				int damagecur = (int)(_damage * 0.5f);
				if(damagecur == 0)
				{
					damagecur = 1;
				}
				OnDamage(damagecur);
			}
			else
			{
				SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.shield);
				AnimBarrier();
				ParticleController.Instance.ShowBarrier(BossType.ROBOTSHEEP, gameObject);
			}
		}
	}

	void OnThisDamage(int _damage){
		TopUIGameplayController.Instance.ChangeHPBossBar(hp, maxHp);
		if(hp <= 0)
			Die();
		else
			AnimHurt();
	}

	// Anim
	void AnimHurt(){
		currentState = EnemyState.HURT;
		anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.HURT);
		CancelInvokeBackToIdle();
		Invoke("BackToIdle", 0.5f);
	}
	void BackToIdle(){
		currentState = EnemyState.IDLE;
		anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.IDLE);
	}
	void Die(){
		CancelInvokeToIdle();
		// CancelInvoke with no name also stops the repeating AttackState started in
		// OnSetupForStartGame.
		CancelInvoke();
		SettingGamePlayToDie();
		anim.Die(OnDie);
	}
	void CancelInvokeToIdle(){
		if(IsInvoking("BackToIdle")){
			CancelInvoke("BackToIdle");
		}
	}
	void CancelInvokeBackToIdle(){
		if(IsInvoking("BackToIdle")){
			CancelInvoke("BackToIdle");
		}
	}
	// 防御　独
	void AnimDef(){
		// The defence and barrier effects exclude each other: showing one cancels the other's
		// pending hide, hides it at once and keeps the new effect for 0.5 s.
		anim.ShowDef();
		if(IsInvoking("HideDef")){
			CancelInvoke("HideDef");
		}
		if(IsInvoking("HideBarrier")){
			CancelInvoke("HideBarrier");
		}
		HideBarrier();
		Invoke("HideDef", 0.5f);
	}
	void HideDef(){
		anim.HideDef();
	}
	void AnimBarrier(){
		anim.ShowBarrier();
		if(IsInvoking("HideBarrier")){
			CancelInvoke("HideBarrier");
		}
		if(IsInvoking("HideDef")){
			CancelInvoke("HideDef");
		}
		HideDef();
		Invoke("HideBarrier", 0.5f);
	}
	void HideBarrier(){
		anim.HideBarrier();
	}

	// atk まる
	void AnimAttack(){
		currentState = EnemyState.ATTACK;
		anim.ChangeAnimation(BSheepAnimationControl.BRSheepState.ATTACKMOVE);
	}
	#endregion
}
