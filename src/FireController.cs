/*
 * Handles player shooting from pooled bullets under bulletPanel. Start gathers the panel's bullet
 * children as the idle pool and disables the fire button. Holding the button or Space fires every
 * delayToFire seconds, and a short tap fires once on release. Colored shots are limited to a
 * count, after which bullets turn white. While a special skill is on, Update also fires a stream
 * at half the delay. GetBullet takes from the idle pool, and ResetFire returns a bullet to it.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLix;

public class FireController : MonoBehaviour {
	
	private static FireController instance;
	
	public GameObject bulletPanel;
	public GameObject firePos;
	public UISpriteAnimation fireFx;		
	/// <summary>
	/// Idle bullets. activeBulletList holds the bullets in flight.
	/// </summary>
	private List<BulletScript> bulletList;
	
	public UIButton fireBT;
	
	/// <summary>
	/// Colored shots left. At 0 nothing is counted and shots are white.
	/// </summary>
	private int bulletCnt = 0;
	/// <summary>
	/// How long the fire input has been held. OnClickFire uses it to tell a tap from a hold.
	/// </summary>
	private float pressTime = 0;
	private bool isPressTime;
	public int bulletColorDamage = 2;
	public float delayToFire = 0.3f;
	public EnemyColor currentBulletColor = EnemyColor.yellow;
	
	private float cntTimeToFire = 0;
	private SettingConfig settingConfig;
	
	/// <summary>
	/// Set while the muzzle flash shows, so Update hides it once its animation stops.
	/// </summary>
	private bool isNeedCheckFireDelay;
	
	private List<BulletScript> activeBulletList = new List<BulletScript>();
	
	public float maxChangeColorDelayTime = 3;
	public float changeColorDelayTime;
	
	
	private bool isStartSpecialNak = false;
	private float cntSpcNakTimeToFire = 0.0f;	
	
	private bool isStartSpecialBear = false;
	private float cntSpcBearTimeToFire = 0;
	
	private bool isStartSpecialHRK = false;
	private float cntSpcHRKTimeToFire = 0;
	
	
	public static FireController Instance{
		get { 
			return instance;
		}
	}
	
	void Awake(){
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		DisabledFire();
		bulletList = new List<BulletScript>(bulletPanel.GetComponentsInChildren<BulletScript>());
		foreach(var bullet in bulletList){
			bullet.gameObject.SetActive(false);
		}
		settingConfig = Local.GetConfig(typeof(SettingConfig)) as SettingConfig;
	}
	
	// Update is called once per frame
	void Update () {
		// These keys run before the gameplay check, so color can change outside play.
		if(Input.GetKeyUp(KeyCode.B)) {
			ChangeBulletColor(EnemyColor.blue);
		}
		
		if(Input.GetKeyUp(KeyCode.R)) {
			ChangeBulletColor(EnemyColor.red);
		}
		
		if(Input.GetKeyUp(KeyCode.Y)) {
			ChangeBulletColor(EnemyColor.yellow);
		}
		
		// Leaving gameplay cancels any hold and hides the flash.
		if(GamePlayController.Instance.IsPlaying == false || GamePlayController.Instance.state != GamePlayState.GAMEPLAY){
			if(isPressTime){
				ResetPressTime();
			}
			return;
		}		
		// The timer keeps growing while nothing is pressed. A new hold therefore fires on its
		// first frame and then every delayToFire, which is every 0.3 s by default.
		cntTimeToFire += Time.deltaTime;
		
		if(isPressTime){
			pressTime += Time.deltaTime;
			if(cntTimeToFire >= delayToFire){
				cntTimeToFire = 0;
				Fire();	
			}
		}
		
		//////////////////////////
		// SPC Fire
		//////////////////////////
		if(isStartSpecialNak){
			cntSpcNakTimeToFire += Time.deltaTime;
			// Specials fire at half the normal delay, which is 0.15 s by default.
			if(cntSpcNakTimeToFire >= delayToFire*0.5f){
				FireSpecialTripleBullet(EnemyColor.white);
				cntSpcNakTimeToFire = 0;
			}
		}
		
		if(isStartSpecialBear){
			cntSpcBearTimeToFire += Time.deltaTime;
			if(cntSpcBearTimeToFire >= delayToFire*0.5f){
				cntSpcBearTimeToFire = 0;
				FireBearSpecial();	
			}
		}
		
		if(isStartSpecialHRK){
			cntSpcHRKTimeToFire += Time.deltaTime;
			if(cntSpcHRKTimeToFire >= delayToFire*0.5f){				
				FireHRKSpecial();
				cntSpcHRKTimeToFire = 0;
			}
		}
		
		if(isNeedCheckFireDelay){
			if(fireFx.isPlaying == false){
				HideFireFx();
				isNeedCheckFireDelay = false;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Space)){
			OnPressFire();	
		}else if(Input.GetKeyUp(KeyCode.Space)){		
			ResetPressTime();
		}	
		
		if(changeColorDelayTime > 0){
			changeColorDelayTime -= Time.deltaTime;
			if(changeColorDelayTime < 0){
				changeColorDelayTime = 0;
			}
		}
	}
	
	public void OnClickFire() {
		if(GamePlayController.Instance.IsPlaying == false || GamePlayController.Instance.state != GamePlayState.GAMEPLAY) {
			return;
		}
		
		// A release after a hold longer than delayToFire fires nothing, because the hold has
		// already fired.
		if(pressTime > delayToFire){
			ResetPressTime();
			return;
		}
		if(cntTimeToFire >= delayToFire){
			cntTimeToFire = 0;
			Fire();	
		}
		
		ResetPressTime();
	}
	
	public void OnPressFire(){
		// Only IsPlaying is checked here. Update drops the hold when the state is not GAMEPLAY.
		if(GamePlayController.Instance.IsPlaying == false){
			return;
		}
		
		pressTime = 0;		
		isPressTime = true;
	}
	
	public void OnResetPressTime(){		
		ResetPressTime();
	}
	
	private void ResetPressTime(){
		pressTime = 0;
		isPressTime = false;
		HideFireFx();
	}
	
	public void ChangeBulletColor(EnemyColor _color){		
		changeColorDelayTime = maxChangeColorDelayTime;
		// Each change, even to the same color, refills the count from the setting.
		bulletCnt = settingConfig.LimitColorBullet;
		currentBulletColor = _color;
		TopUIGameplayController.Instance.ShowBullet(_color, bulletCnt);
	}
	
	private void Fire(){
		if(currentBulletColor == EnemyColor.white){
			SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.fire);			
		}else{
			SoundController.Instance.PlayFireColor();
		}
		
		if(SkillController.Instance.currentSkillType == SKILLTYPE.TRIPPLEBULLET && SkillController.Instance.CheckSkill()){		
			FireTripleBullet();	
		}else{
			BulletScript bullet = GetBullet();	

			// Single bullets burn while the burn skill holds or the HRK special is running.
			if((SkillController.Instance.currentSkillType == SKILLTYPE.BURN && SkillController.Instance.CheckSkill()) || ItemSkillSpecialController.Instance.isHRKStart){
				bullet.ChangeColor(currentBulletColor, SKILLTYPE.BURN, bulletColorDamage, PlayerType.none);	
			}else{
				bullet.ChangeColor(currentBulletColor, SKILLTYPE.NONE, bulletColorDamage, PlayerType.none);		
			}
			
			bullet.transform.position = firePos.transform.position;			
			bullet.gameObject.SetActive(true);
		}
	
		if(isNeedCheckFireDelay == false){			
			ShowFireFx();
		}	
			
		// Restarts the flash animation on every shot, so rapid fire keeps it showing.
		fireFx.ResetToBeginning();
		
		isNeedCheckFireDelay = true;
				
		// Example: a limit of 5 turns the color white after five shots. A triple shot uses one
		// count.
		if(bulletCnt > 0) {
			bulletCnt--;			
			TopUIGameplayController.Instance.RemoveBulletCount(bulletCnt);
			if(bulletCnt == 0) {
				currentBulletColor = EnemyColor.white;
			}
		}
	}
	
	private void FireTripleBullet() {
		// Bullet 0 keeps the straight direction that pooled bullets get. Bullet 1 is angled 30
		// degrees up and bullet 2 is angled 30 degrees down.
		for(var i=0; i<3; i++){
			BulletScript bullet = GetBullet();
			if(i == 1){
				bullet.direction = BulletScript.Direction.UPRIGHT;
				bullet.transform.eulerAngles = new Vector3(0, 0, 30);
			}else if(i == 2){
				bullet.direction = BulletScript.Direction.DOWNRIGHT;
				bullet.transform.eulerAngles = new Vector3(0, 0, -30);
			}
			bullet.ChangeColor(currentBulletColor, SKILLTYPE.NONE, bulletColorDamage, PlayerType.none);
			bullet.transform.position = firePos.transform.position;			
			bullet.gameObject.SetActive(true);
		}
	}
	////////////////////////////////////////////////////
	/// Nak Skill
	////////////////////////////////////////////////////
	public void StartNakSpecial(){
		isStartSpecialNak = true;
		cntSpcNakTimeToFire = 0;
	}
	
	public void StopNakSpecial(){
		isStartSpecialNak = false;
		cntSpcNakTimeToFire = 0;
	}
	
	private void FireSpecialTripleBullet(EnemyColor _color){
		if(currentBulletColor == EnemyColor.white){
			SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.fire);			
		}else{
			SoundController.Instance.PlayFireColor();
		}
		
		SKILLTYPE skill = SKILLTYPE.NONE;
		if(ItemSkillSpecialController.Instance.isHRKStart){
			skill = SKILLTYPE.BURN;
		}
		
		for(var i=0; i<3; i++){
			BulletScript bullet = GetBullet();
			if(i == 1){				
				bullet.direction = BulletScript.Direction.UPRIGHT;
				bullet.transform.eulerAngles = new Vector3(0, 0, 30);
			}else if(i == 2){				
				bullet.direction = BulletScript.Direction.DOWNRIGHT;
				bullet.transform.eulerAngles = new Vector3(0, 0, -30);
			}			
			// Uses the player's damage and tags the bullet with nak, instead of using
			// bulletColorDamage.
			bullet.ChangeColor(_color, skill, PlayerController.Instance.Damage, PlayerType.nak);
			bullet.transform.position = firePos.transform.position;			
			bullet.gameObject.SetActive(true);
		}		
	}
	
	////////////////////////////////////////////////////
	/// HRK Skill
	////////////////////////////////////////////////////
	public void StartHRKSpecial(){
		isStartSpecialHRK = true;
		cntSpcHRKTimeToFire = 0;
	}
	
	public void StopHRKSpecial(){
		isStartSpecialHRK = false;
		cntSpcHRKTimeToFire = 0;
	}
	
	private void FireHRKSpecial(){
		SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.fire);
		BulletScript bullet = GetBullet();		
		bullet.ChangeColor(EnemyColor.white, SKILLTYPE.BURN, PlayerController.Instance.Damage, PlayerType.none);
		bullet.transform.position = firePos.transform.position;			
		bullet.gameObject.SetActive(true);
	}
	
	
	////////////////////////////////////////////////////
	/// Bear Skill
	////////////////////////////////////////////////////
	
	public void StartBearSpecial(){
		isStartSpecialBear = true;
		cntSpcBearTimeToFire = 0;
	}
	
	public void StopBearSpecial(){
		isStartSpecialBear = false;
		cntSpcBearTimeToFire = 0;
	}
	
	private void FireBearSpecial(){		
		SoundController.Instance.PlayFireColor();
		BulletScript bullet = GetBullet();	
		EnemyColor _color = EnemyColor.white;
		
		
		// Takes the current boss's weak color. Any other boss type keeps white.
		if(GamePlayController.Instance.bossType == BossType.ROBOTCHICK){
			_color = BChickController.Instance.currentWeakColor;
		}else if(GamePlayController.Instance.bossType == BossType.ROBOTCOW){
			_color = BCowController.Instance.currentWeakColor;
		}else if(GamePlayController.Instance.bossType == BossType.ROBOTSHEEP){
			_color = BSheepController.Instance.currentWeakColor;
		}
		
		bullet.ChangeColor(_color, SKILLTYPE.NONE, PlayerController.Instance.Damage, PlayerType.none);
		bullet.transform.position = firePos.transform.position;			
		bullet.gameObject.SetActive(true);
	}
	

	
	//----------------------
	//-- Manage Bullet
	//----------------------	
	private BulletScript GetBullet(){
		BulletScript bullet = null;		
		
		if(bulletList.Count > 0){
			bullet = bulletList[0];
			bulletList.RemoveAt(0);
		}else{
			// With the pool empty, the first bullet in flight is cloned. This needs a bullet in
			// flight: with both lists empty, the index throws.
			bullet = NGUITools.AddChild(bulletPanel, activeBulletList[0].gameObject).GetComponent<BulletScript>();
			bullet.gameObject.SetActive(false);
			// The copy starts straight, as a pooled bullet does, whatever way the original flies.
			bullet.direction = BulletScript.Direction.RIGHT;
			bullet.transform.eulerAngles = Vector3.zero;
		}
		activeBulletList.Add(bullet);
		return bullet;
	}
	
	/// <summary>
	/// Restores the straight direction and zero rotation, so a reused bullet flies right.
	/// </summary>
	public void ResetFire(BulletScript bullet){		
		bullet.direction = BulletScript.Direction.RIGHT;
		bullet.transform.eulerAngles = Vector3.zero;
		activeBulletList.Remove(bullet);
		bulletList.Add(bullet);		
		bullet.gameObject.SetActive(false);
	}
	
	
	
	//----------------------
	// Manage Fire displaying
	public void SetFirePos(GameObject _firePos, UISpriteAnimation _fireFx){
		firePos = _firePos;				
		fireFx = _fireFx;
		// The flash object stays active but starts hidden, with the animation off and alpha 0.
		fireFx.gameObject.SetActive(true);
		HideFireFx();		
	}
	
	private void HideFireFx(){
		fireFx.enabled = false;
		fireFx.Sprite.alpha = 0;
		// A hidden flash has nothing left to wait for; the next shot shows it again.
		isNeedCheckFireDelay = false;
	}
	
	private void ShowFireFx(){		
		fireFx.enabled = true;	
		fireFx.Sprite.alpha = 1;
	}
	
	
	/// <summary>
	/// Drops the remaining colored shots, tells the UI the count is 0 and returns to white.
	/// </summary>
	public void ResetBullet(){
		if(bulletCnt == 0){
			return;
		}
		bulletCnt = 0;
		
		TopUIGameplayController.Instance.RemoveBulletCount(bulletCnt);
		
		if(bulletCnt == 0) {
			currentBulletColor = EnemyColor.white;
		}
	}
	
	public void EnabledFire(){
		// Both the button state and its collider are switched. Start disables them, so firing
		// stays off until this is called.
		fireBT.isEnabled = true;
		fireBT.GetComponent<Collider>().enabled = true;
	}
	
	public void DisabledFire(){
		fireBT.isEnabled = false;
		fireBT.GetComponent<Collider>().enabled = false;
	}
}
