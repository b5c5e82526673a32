/*
 * Keeps a pool of ten item-pickup effects parked off screen and plays them round-robin.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDropFXController : MonoBehaviour {

    private static ItemDropFXController instance;
    public GameObject itemFxPF;

    private List<ActiveSpriteItemFxScript> itemFxList = new List<ActiveSpriteItemFxScript>();

    public static ItemDropFXController Instance {
        get { return instance; }
    }

    void Awake() {
        instance = this;
    }

    void Start() {
        for (int i = 0; i < 10; i++) {
            ActiveSpriteItemFxScript itemFx = NGUITools.AddChild(gameObject, itemFxPF).GetComponent<ActiveSpriteItemFxScript>();
            itemFx.transform.localPosition = Vector2.up*10000;

            itemFxList.Add(itemFx);
        }
    }

    /// <summary>
    /// The first effect in the list is moved to the end and replayed, so the least recently used
    /// one is reused. With more than ten effects playing at once, the oldest restarts at the new
    /// position.
    /// </summary>
    public void ActiveItem(Vector2 pos, ItemType itemType) {
        ActiveSpriteItemFxScript itemFx = itemFxList[0];

        itemFxList.Remove(itemFx);
        itemFxList.Add(itemFx);

        itemFx.Active(pos, itemType);

    }
}
