// The host's part: what the Moeye prototype scene held (see Scenes.cs), reached with `load Moeye`: the boss with its
// hands and stones, the bush minions spawning on the background, and the hero standing on the floor below them.
// Keys M, H and S drive the boss (MoeyeController, MoeyeStoneController); nothing else starts it.
using System.Collections.Generic;
using UnityEngine;

static partial class Scenes
{
	static void Moeye()
	{
		GameObject root = UIRoot();
		Add<MoeyeGamePlayController>(root, "GamePlay");
		UITexture background = Add<UITexture>(root, "BGTexture");
		background.width = Screen.width;
		background.height = Screen.height;
		// The floor: minions spawn above it, the hero stands on it.
		Box(Point(root, "FloorTexture", 0, -300), 1280, 300);

		Hud(root);
		GameObject hero = Hero(root);
		hero.transform.localPosition = new Vector3(-450, -300, 0);
		PlayerController player = hero.GetComponent<PlayerController>();
		player.hp = player.maxHP = player.fuel = player.maxFuel = 100;
		FireController fire = Add<FireController>(root, "Fire");
		fire.fireBT = Add<UIButton>(fire.gameObject, "fireBT");
		Box(fire.fireBT.gameObject, 100, 100);
		Add<SkillController>(root, "Skill");
		Add<PauseController>(root, "Pause");
		Add<SpecialController>(root, "Special");
		Add<ItemSkillSpecialController>(root, "ItemSkillSpecial");
		Add<UIAnimExtensions>(root, "UIAnim");

		MoeyeController boss = Add<MoeyeController>(root, "Moeye");
		boss.transform.localPosition = new Vector3(358, 189, 0);
		boss.group = Child(boss.gameObject, "group");
		boss.idle = Child(boss.group, "idle");
		boss.move = Child(boss.group, "move");
		boss.down = Child(boss.group, "down");
		boss.downAnim = Add<UISpriteAnimation>(boss.down, "downAnim");
		boss.downAnim.loop = false;
		boss.up = Child(boss.group, "up");
		boss.upAnim = Add<UISpriteAnimation>(boss.up, "upAnim");
		boss.upAnim.loop = false;
		LeaveNull(boss, "nextPathObj");

		// Four hands along the floor; each comes down on its spot and goes back up over its six frames.
		MoeyeHandController hands = Add<MoeyeHandController>(root, "MoeyeHand");
		hands.grid = Add<UIGrid>(hands.gameObject, "grid");
		for (int i = 0; i < 4; i++)
		{
			UISpriteAnimation anim = Add<UISpriteAnimation>(hands.grid.gameObject, "hand" + i);
			anim.loop = false;
			anim.transform.localPosition = new Vector3(-450 + 300 * i, -300, 0);
			MoeyeHandAnimScript hand = anim.gameObject.AddComponent<MoeyeHandAnimScript>();
			hand.handAnim = anim;
			hand.handCollider = Box(anim.gameObject, 150, 150);
			hand.handCollider.center = new Vector3(0, 300, 0);
			hand.colliderSizeList = new List<Vector3>();
			hand.colliderPositionList = new List<Vector3>();
			foreach (float y in new float[] { 300, 200, 100, 0, 100, 200 })
			{
				hand.colliderSizeList.Add(new Vector3(150, 150, 1));
				hand.colliderPositionList.Add(new Vector3(0, y, 0));
			}
		}

		MoeyeSpawnController spawn = Add<MoeyeSpawnController>(root, "MoeyeSpawn");
		spawn.enemyPF = Enemy("miniMoeyePF");
		MiniMoeyeController minion = spawn.enemyPF.AddComponent<MiniMoeyeController>();
		minion.bushAnim = Add<UISpriteAnimation>(spawn.enemyPF, "bushAnim");
		minion.bushAnim.loop = false;
		minion.bushSpr = minion.bushAnim.Sprite;
		LeaveNull(minion, "nextPathObj");
		spawn.itemBulletPF = Prefab("itemBulletPF");
		spawn.itemBulletPF.AddComponent<ItemDropScript>();

		// The stones fly from the open portal on the left to their places above the floor.
		MoeyeStoneController stones = Add<MoeyeStoneController>(root, "MoeyeStone");
		stones.stonePF = Prefab("stonePF");
		stones.stonePF.AddComponent<MoeyeStoneScript>();
		stones.parentObj = Child(stones.gameObject, "stones");
		stones.positionObjList = new List<GameObject> { Point(stones.gameObject, "pos0", -200, -100), Point(stones.gameObject, "pos1", 0, -100), Point(stones.gameObject, "pos2", 200, -100) };
		stones.tweenRotation = Add<TweenRotation>(stones.gameObject, "portal");
		stones.tweenRotation.style = UITweener.Style.Loop;
		stones.tweenRotation.to = new Vector3(0, 0, -360);
		stones.tweenRotation.enabled = false;
		stones.leftOpenStone = Effect(stones.gameObject, "leftOpenStone");
		stones.leftOpenStone.transform.localPosition = Vector3.left * 550;
		stones.leftCloseStone = Effect(stones.gameObject, "leftCloseStone");
		stones.leftCloseStone.transform.localPosition = Vector3.left * 550;
		stones.rightOpenStone = Effect(stones.gameObject, "rightOpenStone");
		stones.rightOpenStone.transform.localPosition = Vector3.right * 550;
		stones.rightCloseStone = Effect(stones.gameObject, "rightCloseStone");
		stones.rightCloseStone.transform.localPosition = Vector3.right * 550;
	}
}
