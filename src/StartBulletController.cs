/*
 * Holds the three start-of-run bullet pickups, one per color, and activates or deactivates them
 * together.
 */
using UnityEngine;

public class StartBulletController : MonoBehaviour {
	private static StartBulletController instance;
	public ItemDropScript rBulletItem;
	public ItemDropScript yBulletItem;
	public ItemDropScript bBulletItem;

	private void Awake ()
	{
		instance = this;
	}

	public static StartBulletController Instance
	{
		get { return instance; }
	}

	public void SetActiveStartItem()
	{
		// Each argument-free call picks Bounce or Bounce2 on its own, so the three need not match.
		rBulletItem.ActiveBullet (EnemyColor.red, SpawnController.Instance.GetBounceAnimator());
		yBulletItem.ActiveBullet (EnemyColor.yellow, SpawnController.Instance.GetBounceAnimator());
		bBulletItem.ActiveBullet (EnemyColor.blue, SpawnController.Instance.GetBounceAnimator());
	}

	public void ResetBullet(ItemDropScript _item)
	{
		if (_item == rBulletItem || _item == yBulletItem || _item == bBulletItem) {
			// When the item is one of the three, it is passed to the InActiveItem call of each of
			// them.
			rBulletItem.InActiveItem (_item);
			yBulletItem.InActiveItem (_item);
			bBulletItem.InActiveItem (_item);
		}
	}

	public void ResetAllBullet()
	{
		rBulletItem.InActiveItem (rBulletItem);
		yBulletItem.InActiveItem (yBulletItem);
		bBulletItem.InActiveItem (bBulletItem);
	}
}
