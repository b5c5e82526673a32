using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// The player's saved state. Local.GetProfile(typeof(PlayerProfile)) gives the one shared
	/// object; a new player starts from Resources/PlayerProfile.xml.
	/// </summary>
	public class PlayerProfile : BentoProfile
	{
		/// <summary>
		/// Silver coins.
		/// </summary>
		public int Money;
		/// <summary>
		/// Gold coins.
		/// </summary>
		public int Jewel;
		/// <summary>
		/// Hearts: one is spent per run; SettingConfig.MaxEnergy is the cap.
		/// </summary>
		public int Energy;
		/// <summary>
		/// Cumulative player exp; ExpConfig turns it into a level.
		/// </summary>
		public int Exp;
		public int HighScore;
		public int FriendCount;
		/// <summary>
		/// Number of finished tutorials (lower-case name as the callers spell it).
		/// </summary>
		public int isTutorial;
		/// <summary>
		/// Per boost: the invite count while below 3, then the unlock expiry in DateTime ticks.
		/// </summary>
		public long BUShieldCount;
		public long BUPowerupCount;
		public long BUFuelCount;

		/// <summary>
		/// NameIds of the heroes taken into a run, in play order.
		/// </summary>
		[XmlArrayItem("NameID")]
		public List<string> SelectedHeroList				=	new List<string>();
		[XmlArrayItem("HeroProfileData")]
		public List<HeroProfileData> InventoryHeroList		=	new List<HeroProfileData>();
		[XmlArrayItem("InventoryItemData")]
		public List<InventoryItemData> InventoryMatList		=	new List<InventoryItemData>();
		/// <summary>
		/// Boosts by BoostupConfig Id: stock for consumables, level for upgradeables.
		/// </summary>
		[XmlArrayItem("InventoryItemData")]
		public List<InventoryItemData> InventoryBoostupList	=	new List<InventoryItemData>();
		[XmlArrayItem("RequiteTime")]
		public List<RequiteTime> RequiteTimeList			=	new List<RequiteTime>();

		/// <summary>
		/// The owned hero with this NameId, or null.
		/// </summary>
		public HeroProfileData GetHeroProfileDataByNameID(string _nameId)
		{
			foreach(HeroProfileData _hero in InventoryHeroList)
			{
				if(_hero.NameId == _nameId)
				{
					return _hero;
				}
			}
			return null;
		}

		/// <summary>
		/// The boost with this Id, or null.
		/// </summary>
		public InventoryItemData GetBoostItemByID(string _id)
		{
			foreach(InventoryItemData _item in InventoryBoostupList)
			{
				if(_item.Id == _id)
				{
					return _item;
				}
			}
			return null;
		}

		/// <summary>
		/// The claim time of the offer with this Id, or null.
		/// </summary>
		public RequiteTime GetRequiteTimeByID(string _id)
		{
			foreach(RequiteTime _time in RequiteTimeList)
			{
				if(_time.Id == _id)
				{
					return _time;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds the hero of this level row, or, when a hero with the same NameId is owned, moves
		/// that same object to this row (Id, Level), keeping its Exp and bought upgrades. The caps
		/// MaxNatk/MaxNhp/MaxNenergy become the sums of the hero's HeroConfig rows' Natk/Nhp/Nenergy
		/// up to and including this level, the upgrades HeroConfig.GetLevelAndTypeForMat can map.
		/// </summary>
		public void AddHeroToInventory(HeroData _heroData)
		{
			HeroProfileData _hero = GetHeroProfileDataByNameID(_heroData.NameId);
			if(_hero == null)
			{
				_hero = new HeroProfileData();
				_hero.NameId = _heroData.NameId;
				InventoryHeroList.Add(_hero);
			}
			_hero.Id = _heroData.Id;
			_hero.Level = _heroData.Level;

			int _maxAtk = 0;
			int _maxHp = 0;
			int _maxEnergy = 0;
			HeroConfig _heroConfig = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;
			foreach(HeroData _row in _heroConfig.HeroDataList)
			{
				if(_row.NameId == _heroData.NameId && _row.Level <= _heroData.Level)
				{
					_maxAtk += _row.Natk;
					_maxHp += _row.Nhp;
					_maxEnergy += _row.Nenergy;
				}
			}
			_hero.MaxNatk = _maxAtk;
			_hero.MaxNhp = _maxHp;
			_hero.MaxNenergy = _maxEnergy;
		}

		/// <summary>
		/// Takes one of the material in each recipe slot that is not "none"; a material named in
		/// two slots is taken twice.
		/// </summary>
		public void RemoveMat(UpgradeMaterialData _data)
		{
			TakeMat(_data.Materail1);
			TakeMat(_data.Materail2);
			TakeMat(_data.Materail3);
			TakeMat(_data.Materail4);
		}

		private void TakeMat(string _id)
		{
			foreach(InventoryItemData _item in InventoryMatList)
			{
				if(_item.Id == _id && _id != "none")
				{
					_item.Amount--;
					return;
				}
			}
		}
	}
}
