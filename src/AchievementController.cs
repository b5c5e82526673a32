/*
 * Tracks the player's achievement progress by pairing configured achievement tiers with saved
 * per-player progress, both keyed by the achievement's object string. SetupAchiev must run before
 * the other methods: it loads the config and profiles, indexes both lists, and adds zero-level
 * progress entries for configured achievements the profile lacks. SubmitAchievement updates
 * amounts, CanClaim tests the current tier's threshold, and Claim pays that tier's reward,
 * advances the level and saves.
 */
using UnityEngine;
using NorriLix;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
public class AchievementController : MonoBehaviour {

	private static AchievementController instance;
    AchievementConfig achievCF;
    AchievementProfile achievPrF;
    PlayerProfile player;
    Dictionary<string, Achievement> objectToAchievementDic = new Dictionary<string, Achievement>();
    Dictionary<string, AchievementProfileData> objectToAchievementDataDic = new Dictionary<string, AchievementProfileData>();

    public static AchievementController Instance { get { return instance; } }
    public AchievementConfig AchievCF { get { return achievCF; } }
    public AchievementProfile AchievPrF { get { return achievPrF; } }
    public Dictionary<string, Achievement> ObjectToAchievementDic { get { return objectToAchievementDic; } }
    public Dictionary<string, AchievementProfileData> ObjectToAchievementDataDic { get { return objectToAchievementDataDic; } }

    // Use this for initialization
    void Awake () {
		// Instance stays null until this component wakes, and a second controller would replace
		// it.
		instance = this;
	}

	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
    public void SetupAchiev() {
        achievCF = Local.GetConfig(typeof(AchievementConfig)) as AchievementConfig;
        achievPrF = Local.GetProfile(typeof(AchievementProfile)) as AchievementProfile;
        player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
        // Dictionary.Add throws on a duplicate key, so repeated object strings, or a second call
        // to SetupAchiev without clearing the dictionaries, raise an exception.
        foreach (AchievementProfileData prData in achievPrF.AchievementList) {
            objectToAchievementDataDic.Add(prData.Obj, prData);
        }
        foreach (Achievement cfData in achievCF.AchievementList) {
            objectToAchievementDic.Add(cfData.Object, cfData);
            if(!objectToAchievementDataDic.ContainsKey(cfData.Object)) {
                AchievementProfileData data = new AchievementProfileData();
                data.Id = cfData.Id;
                data.Obj = cfData.Object;
                data.Level = 0;
                data.Amount = 0;
                // New entries go into the profile's own list, so the next cloud save persists
                // them.
                achievPrF.AchievementList.Add(data);
                objectToAchievementDataDic.Add(data.Obj, data);
            }
        }
    }
    public void SubmitAchievement(AchievementType _type, int _amount) {
        // The key is the enum name, so only config objects spelled exactly as an AchievementType
        // can receive progress; other types are ignored.
        if (objectToAchievementDataDic.ContainsKey(_type.ToString())) {

            // Score replaces the stored amount, while every other type accumulates.
            if (_type == AchievementType.Score) {
                objectToAchievementDataDic[_type.ToString()].Amount = _amount;
            }
            else {
                objectToAchievementDataDic[_type.ToString()].Amount += _amount;
            }
            // HaveCharacter is raised to at least the hero inventory size: amount 2 with 5 heroes
            // becomes 5.
            if(_type == AchievementType.HaveCharacter && objectToAchievementDataDic[_type.ToString()].Amount < player.InventoryHeroList.Count) {
                objectToAchievementDataDic[_type.ToString()].Amount = player.InventoryHeroList.Count;
            }
        }
    }
    public bool CanClaim(string _obj) {
        AchievementProfileData data = objectToAchievementDataDic[_obj];
        // Level indexes the next unclaimed tier; past the last tier the achievement is finished.
        if(data.Level < objectToAchievementDic[data.Obj].AchievementDetailList.Count && data.Amount >= objectToAchievementDic[data.Obj].AchievementDetailList[data.Level].Amount) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Callers check CanClaim first; at a level equal to the tier count, the tier lookups throw.
    /// </summary>
    public void Claim(string _obj) {
        AchievementProfileData data = objectToAchievementDataDic[_obj];
        Achievement achievement = objectToAchievementDic[_obj];
        // Enum.Parse throws if the object string is not an AchievementType name.
        AchievementType type = (AchievementType)Enum.Parse(typeof(AchievementType), _obj);
        if (type != AchievementType.PlayerLevel && type != AchievementType.HaveCharacter && type != AchievementType.HeroLevel5) {
            // Claiming spends the threshold: amount 12 on a tier of 10 leaves 2 toward the next
            // tier, while the three excluded types keep their absolute totals.
            data.Amount -= achievement.AchievementDetailList[data.Level].Amount;
        }
        // A reward other than "money" or "jewel" pays nothing, but the level still advances.
        if (achievement.AchievementDetailList[data.Level].Reward == "money") {
            TopUIController.Instance.AddMoney(achievement.AchievementDetailList[data.Level].RewardAmount);
        }
        else if (achievement.AchievementDetailList[data.Level].Reward == "jewel") {
            TopUIController.Instance.AddJewel(achievement.AchievementDetailList[data.Level].RewardAmount);
        }
        data.Level ++;
        Cloud.SaveProfile();
    }
}
