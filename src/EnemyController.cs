/*
 * Drives one enemy along a path from its spawn point, through an optional mid point, to an end
 * point. It also applies damage, stun, burn and a knockback when the enemy touches the player, and
 * reports these through events. ActiveEnemy loads the stats and places the enemy at the spawn
 * point. Travel begins only once MoveFollowPath sets isMovingByPath. Each FixedUpdate interpolates
 * from fromPosition to nextPathObj by movingTime and adds the MovementTypeAI offset. Stun and bump
 * pause travel on the current leg and resume it later. Death clears the target, and finishing the
 * end leg parks the enemy far off and raises onDestroyEnemy.
 */
using UnityEngine;
using NorriLix;

[RequireComponent(typeof(MovementTypeAI))]
[RequireComponent(typeof(Rigidbody))]

public class EnemyController : MonoBehaviour {
	public delegate void OnActiveHandler(PathInfoScript _pathInfo, string _movementType);
	public delegate void OnDamageHandler(int _damage);
	public delegate void OnDestroyEnemyHandler();
	public delegate void OnBumpEnemyHandler();

	public enum Direction : int {
		LEFT = 0,
		RIGHT = 1
	}
	public Direction currentDir;
	public event OnDamageHandler onDamage;
	public event OnActiveHandler onActive;
	public event OnDestroyEnemyHandler onDestroyEnemy;
	public event OnBumpEnemyHandler onBumpStartEnemy;
	public event OnBumpEnemyHandler onBumpEndEnemy;
	public OnBumpEnemyHandler onDie;
		
	public int hp = 100;
	public int maxHp = 100;
	public int damage = 20;
	public float speed = 2.0f;
	public int score = 100;
	public int bumpDmg;
	public int playerExp;
	public int characterExp;	
	public float minAtkDelay;
	public float maxAtkDelay;	
	/// <summary>
	/// When false, OnDamage only forwards the damage to onDamage listeners and leaves hp unchanged.
	/// </summary>
	public bool activeMainHp;
	public bool isMovingByPath;
	public MovementTypeAI movement;
	public bool isHurt;
	
	protected PathInfoScript pathInfo;
	/// <summary>
	/// Start of the current leg. Bump and hurt drift shift it, so the interpolated position moves
	/// even while travel is paused.
	/// </summary>
	public Vector3 fromPosition;	
	public Vector3 plusPosition;
	public GameObject nextPathObj;	
	/// <summary>
	/// Progress along the current leg, from 0 to 1.
	/// </summary>
	public float movingTime;
	
	public bool isBump;
	/// <summary>
	/// Knockback vector. Each axis decays toward zero by the frame time, and the bump ends when
	/// both axes reach zero.
	/// </summary>
	public Vector3 bumpDiffPos = Vector3.zero;	
	public EnemyColor currentColor = EnemyColor.blue;
	
	protected bool isStun;
	private float stunTime;
	private float cntStunTime;
	
	protected bool isBurn;
	private float cntBurnTime;
	private int burnCnt;
	private GameObject burnParticleObj;
	
	public float fallingSpeed = 10.0f;
	protected bool isFalling;		
	protected EnemyData data;
	
	virtual protected void Start(){
		hp = maxHp;
		if(movement == null){
			movement = gameObject.GetComponent<MovementTypeAI>();
		}		
	}
	
	private float cntPlaySoundTime = 0.0f;
	virtual protected void FixedUpdate(){
		if(isMovingByPath){
			// While travelling, the fly sound repeats every 3 seconds.
			cntPlaySoundTime += Time.deltaTime;
			if(cntPlaySoundTime >= 3){
				SoundController.Instance.PlayEnemySfx(GamePlayController.Instance.bossType, EnemySoundType.fly);				
				cntPlaySoundTime = 0;
			}
			// Example: data.Move 10 gives speed 5.5. movingTime then grows 0.55 per second, so a
			// leg takes about 1.8 s.
			movingTime += (speed*0.1f)*Time.deltaTime;
			plusPosition = movement.GetPlusPos();						
			transform.position = Vector3.Lerp(fromPosition, nextPathObj.transform.position, movingTime) + plusPosition;
			if(movingTime >= 1){
				// Any overshoot past 1 is dropped, and the next leg starts at 0.
				movingTime = 0;
				if(nextPathObj == pathInfo.midPoint){
					fromPosition = nextPathObj.transform.position;
					nextPathObj = pathInfo.endPoint;
				}else{
					isMovingByPath = false;
					OnDestroyThisEnemy();
				}				
			}
		}
		
		if(isHurt && nextPathObj != null){							
			// Pushes the leg start along +x while hurt, then re-evaluates the position from the
			// frozen movingTime.
			fromPosition.x += (speed*Time.deltaTime*0.05f);
			transform.position = Vector3.Lerp(fromPosition, nextPathObj.transform.position, movingTime) + plusPosition;
		}
		
		if(isBump){
			if(bumpDiffPos.x == 0 && bumpDiffPos.y == 0){
				StopBump();
			}else{
				// Example: with speed 2 and bumpDiffPos.x 1, the leg start moves 0.1 units on this
				// step.
				fromPosition.x += (speed*bumpDiffPos.x*0.05f);
				fromPosition.y += (speed*bumpDiffPos.y*0.05f);
				
				if(nextPathObj != null){
					transform.position = Vector3.Lerp(fromPosition, nextPathObj.transform.position, movingTime) + plusPosition;
				}		

				// Each axis steps toward zero and is clamped there, so its sign never flips. An
				// axis starting at 1 settles after about one second.
				if(bumpDiffPos.x > 0){
					bumpDiffPos.x -= Time.deltaTime;	
					if(bumpDiffPos.x < 0){
						bumpDiffPos.x = 0;	
					}
				}else if(bumpDiffPos.x < 0){
					bumpDiffPos.x += Time.deltaTime;	
					if(bumpDiffPos.x > 0){
						bumpDiffPos.x = 0;	
					}				
				}
					
				if(bumpDiffPos.y > 0){
					bumpDiffPos.y -= Time.deltaTime;	
					if(bumpDiffPos.y < 0){
						bumpDiffPos.y = 0;
					}
				}else if(bumpDiffPos.y < 0){
					bumpDiffPos.y += Time.deltaTime;	
					if(bumpDiffPos.y > 0){
						bumpDiffPos.y = 0;
					}
				}					
			}
		}
		
		if(isStun){
			cntStunTime += Time.deltaTime;
			if(cntStunTime >= stunTime){
				StopStun();
			}
		}
		
		if(isBurn){
			cntBurnTime += Time.deltaTime;
			// Each full second of burning deals 30 damage. Burning stops after SkillController's
			// currentSkillAmount ticks. A tick that kills the enemy has already stopped the burn
			// inside OnDamage.
			if(cntBurnTime >= 1.0f){
				burnCnt ++;
				cntBurnTime = 0.0f;
				OnDamage(30);
				
				if(burnCnt >= SkillController.Instance.currentSkillAmount){
					StopBurn();
				}
			}
		}
	}
	
	private void GetNextPath(){
		if(nextPathObj == pathInfo.midPoint){
			fromPosition = nextPathObj.transform.position;
			nextPathObj = pathInfo.endPoint;
		}else{
			nextPathObj = null;
		}
	}
	
	public void SetDirection(Direction dir){
		currentDir = dir;
	}
		
	/// <summary>
	/// Copies the stats from data, scales Move by 0.55 and refills hp. It does not start path
	/// travel.
	/// </summary>
	public void ActiveEnemy(PathInfoScript _pathInfo, string _movementType, EnemyData _data){
		data = _data;
		maxHp = data.HP;						
		bumpDmg = data.Bump;					
		damage = data.ATK2;
		speed = data.Move*0.55f;
		score = data.Score;					
		playerExp = data.ExpPlayer;					
		characterExp = data.ExpCharacter;	
		minAtkDelay = data.MinDelay2;
		maxAtkDelay = data.MaxDelay2;				
		
		pathInfo = _pathInfo;		
		if(movement == null){
			movement = gameObject.GetComponent<MovementTypeAI>();
		}	
		movement.SetMovementType(_movementType);		
		transform.position = _pathInfo.spawnPoint.transform.position;	
		hp = maxHp;																	
		if(onActive != null){
			onActive(_pathInfo, _movementType);
		}	
		
		SoundController.Instance.PlayEnemySfx(GamePlayController.Instance.bossType, EnemySoundType.fly);
		
	}
	
	
	//////////////////////////////////////////////////////
	//-------------- Stun
	public void Stun(float time){
		if(hp <= 0){
			return;
		}
		cntStunTime = 0.0f;
		stunTime = time;
		// StopBump runs before PauseFollowPath. StopBump resumes travel when the enemy is alive,
		// and the pause must come after it to hold.
		StopBump();
		PauseFollowPath();
		
		isStun = true;
	}
	
	/// <summary>
	/// Resumes the same leg at its current movingTime, because nextPathObj is kept. A dead enemy
	/// stays off its path.
	/// </summary>
	public void StopStun(){
		if(isStun == false){
			return;
		}
		isStun = false;
		cntStunTime = 0.0f;
		stunTime = 0.0f;		
		if(hp > 0){
			MoveFollowPath();	
		}
	}	
	//-------------- Stun
	//////////////////////////////////////////////////////
	
	
	//////////////////////////////////////////////////////
	//-------------- OneTurnKill
	public void OneTurnKill(){
		if(hp <= 0){
			return;
		}
		// Deals ten thousand times maxHp as white damage. With activeMainHp false this is only
		// forwarded to listeners.
		OnDamage(maxHp*10000, EnemyColor.white);
	}
	//-------------- OneTurnKill
	//////////////////////////////////////////////////////
	
	//////////////////////////////////////////////////////
	//-------------- OnDamage
	public void OnDamage(int _damage, EnemyColor _color = EnemyColor.white){				
		if(hp <= 0){
			return;
		}		
			
		SoundController.Instance.PlayEnemySfx(GamePlayController.Instance.bossType, EnemySoundType.hit);
		// The hit sound has already played even when only listeners receive the damage.
		if(activeMainHp == false){
			if(onDamage != null){
				onDamage(_damage);
			}
		}else{
			hp -= _damage;			
			if(hp <= 0){
				if(GamePlayController.Instance.bossType == BossType.ROBOTCHICK) {
					ScoreController.Instance.killMiniChick++;
				}
				
				if(GamePlayController.Instance.bossType == BossType.ROBOTCOW) {
					ScoreController.Instance.killMiniCow++;
				}
				
				if(GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) {
					ScoreController.Instance.killMiniSheep++;
				}
				
				ParticleController.Instance.ShowParticle(ParticleType.MiniDie, gameObject);	
				ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);	
				SoundController.Instance.PlayEnemySfx(GamePlayController.Instance.bossType, EnemySoundType.die);
				ScoreController.Instance.AddExp(characterExp, playerExp);

				// Example: score 100 hit by the enemy's own color gives 130 through
				// AddBulletScore. Any other color gives 100 through AddScore.
				int _score = score;
				if(_color == currentColor) {
					_score += 30;
					
					
					ParticleController.Instance.ShowParticle(ParticleType.RightBullet, gameObject);
					ScoreController.Instance.AddBulletScore(_score, transform.position, _color);
				} else {
					ScoreController.Instance.AddScore(_score, transform.position);
				}
								
				// hp is already at or below zero, so StopStun does not resume travel here.
				StopFollowPath();
				StopStun();
				StopBurn();
				isHurt = false;
			}
			
			// Also runs on the killing hit, so listeners hear about it as well.
			ParticleController.Instance.ShowParticle(ParticleType.MiniHurt, gameObject);
			if(onDamage != null){
				onDamage(_damage);
			}		
		}
	}
	//-------------- OnDamage
	//////////////////////////////////////////////////////
	
	
	//////////////////////////////////////////////////////
	//-------------- Burn
	public void StartBurn(){		
		if(isBurn){
			return;
		}
		
		if(!isBurn){
			// The particle controller receives this enemy. It hands the burn particle back through
			// SetBurnParticle, and StopBurn later returns it.
			ParticleController.Instance.ShowParticle(ParticleType.HRKSkill, this);
		}

		cntBurnTime = 0.0f;
		burnCnt = 0;
		isBurn = true;
	}
	
	public void SetBurnParticle(GameObject obj){
		burnParticleObj = obj;
	}
	
	private void StopBurn(){
		if(isBurn == false){
			return;
		}
		cntBurnTime = 0.0f;
		burnCnt = 0;
		isBurn = false;
		
		ParticleController.Instance.ResetBurnParticle(burnParticleObj);
	}
	//-------------- Burn
	//////////////////////////////////////////////////////
	
	
				
		
	//////////////////////////////////////////////////////
	//-------------- Detect Player
	void OnTriggerEnter(Collider other){
		if(other.tag == ("Player")){						
			// Touching the player always deals bumpDmg. The knockback in HitPlayer is skipped
			// while the enemy is stunned.
			PlayerController.Instance.OnDamage(bumpDmg, gameObject);			
			HitPlayer(other.gameObject);	
		}
	}
	//-------------- Detect Player
	//////////////////////////////////////////////////////
	
	
	//////////////////////////////////////////////////////
	//-------------- Bump
	private void HitPlayer(GameObject tgObj){
		if(isStun){
			return;
		}
		
		// Points from the player to the enemy, so the knockback pushes away. Example: enemy at
		// (2,1) and player at (1,1) give (1,0), a push to the right.
		bumpDiffPos = transform.position - tgObj.transform.position;
		
		PauseFollowPath();				
		isBump = true;
		if(onBumpStartEnemy != null){
			onBumpStartEnemy();
		}

	}
	
	private void StopBump(){
		if(isBump == false){
			return;
		}		
		isBump = false;
		
		// A dead enemy stays off its path, and listeners are not told its bump ended.
		if(hp > 0){
			MoveFollowPath();
		}
		
		if(onBumpEndEnemy != null && hp > 0){
			onBumpEndEnemy();
		}
	}	
	//-------------- Bump
	//////////////////////////////////////////////////////
	
	
	
	//////////////////////////////////////////////////////
	//-------------- Path
	protected void MoveFollowPath(){
		// With no target, a fresh leg starts from the current position to the mid point, or to the
		// end point when there is no mid point. Otherwise the paused leg resumes where it stopped.
		if(nextPathObj == null){
			movingTime = 0;
			fromPosition = transform.position;
			if(pathInfo.midPoint != null){
				nextPathObj = pathInfo.midPoint;
			}else{
				nextPathObj = pathInfo.endPoint;
			}			
		}
		isMovingByPath = true;
	}
	
	/// <summary>
	/// Keeps nextPathObj and movingTime, so MoveFollowPath resumes the same leg. StopFollowPath
	/// clears the target, so the next move starts a fresh leg.
	/// </summary>
	protected void PauseFollowPath(){
		cntPlaySoundTime = 0;
		isMovingByPath = false;
	}
	
	protected void StopFollowPath(){
		cntPlaySoundTime = 0;
		isMovingByPath = false;
		nextPathObj = null;
	}
	//-------------- Path
	//////////////////////////////////////////////////////
	
	
	private void OnDestroyThisEnemy(){
		cntPlaySoundTime = 0;
		isBump = false;
		bumpDiffPos = Vector3.zero;
		StopFollowPath();
		// Parked far above instead of destroyed, so the object can be activated again.
		transform.localPosition = Vector3.up * 10000;
				
		if(onDestroyEnemy != null){
			onDestroyEnemy();
		}
	}
	
	public bool CheckOnScreen(){
		// The point counts as on screen only strictly inside the viewport. A point exactly at 0 or
		// 1 counts as off screen.
		Vector2 pos = UICamera.currentCamera.WorldToViewportPoint(transform.position);
		
		if(pos.x >= 1 || pos.x <= 0 || pos.y >= 1 || pos.y <= 0){
			return false;
		}
		
		return true;
	}
	
	virtual public void Die(){
		// Setting hp to 0 first keeps StopBump from resuming travel. The parameterless
		// CancelInvoke cancels every pending Invoke on this component.
		hp = 0;
		
		StopBump();
		StopBurn();
		
		if(IsInvoking("ActiveMoveEnemy")) {
			CancelInvoke("ActiveMoveEnemy");
		}
		CancelInvoke();
		
			
		StopFollowPath();
		
		if(IsInvoking ("BackToIdle")) {
			CancelInvoke("BackToIdle");
		}
		
		// With the collider off, OnTriggerEnter stops firing for this enemy.
		GetComponent<Collider>().enabled = false;	
	}
	
}
