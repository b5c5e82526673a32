/*
 * Top bar showing the player's money, jewels, level and experience progress from PlayerProfile and
 * ExpConfig. Other controllers call AddMoney, AddJewel and the Remove methods, which change the
 * profile and refresh the label but do not save. SetLevelup sets a static flag that the next Start
 * turns into a one-time level-up particle.
 */
using UnityEngine;
using NorriLix;

public class TopUIController : MonoBehaviour
{
		
		private static TopUIController instance = null;
		public static TopUIController Instance
		{
				get { return instance; }
		}

		public PlayerProfile Player
		{
				get { return player; }
		}

		public GameObject topPanel;
		private PlayerProfile player;
		private ExpConfig expConfig;
		public UILabel moneyLB;
		public UILabel jewelLB;
		public UILabel levelLB;
		public UIProgressBar lvProgressbar;
		public GameObject lvUpParticle;

		/// <summary>
		/// Static so it survives until whichever TopUIController next runs Start, which clears it.
		/// </summary>
		private static bool isLevelUp;
		public static void SetLevelup()
		{
				isLevelUp = true;
		}
		
		void Awake()
		{
				instance = this;
		}

		// Use this for initialization
		void Start ()
		{
				player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
				expConfig = Local.GetConfig(typeof(ExpConfig)) as ExpConfig;

				moneyLB.text = player.Money + "";
				jewelLB.text = player.Jewel + "";

				levelLB.text = expConfig.GetDataByExp(player.Exp).Level + "";
				// Progress is the exp gained into this level over the exp the level needs; * 1f
				// forces float division, so 30 of 120 gives 0.25.
				lvProgressbar.value = (expConfig.GetCurrentExp(player.Exp) * 1f)/ (expConfig.GetNextExp(player.Exp) * 1f);

				if(isLevelUp)
				{
					 lvUpParticle.SetActive(true);
				   isLevelUp = false;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		//##### Money #####
		public void AddMoney(int _value)
		{
				player.Money += _value;
				moneyLB.text = player.Money + "";
		}

		public void RemoveMoney(int _value)
		{
				// Subtracts without checking the balance, so callers decide whether the player can
				// afford it.
				player.Money -= _value;
				moneyLB.text = player.Money + "";
		}
		//##### End Money #####

		//##### Jewel #####
		public void AddJewel(int _value)
		{
				player.Jewel += _value;
				jewelLB.text = player.Jewel + "";
		}
		
		public void RemoveJewel(int _value)
		{
				player.Jewel -= _value;
				jewelLB.text = player.Jewel + "";
		}
		//##### End Jewel #####

		//##### Hide/Show Top UI #####
		public void HideTopUI()
		{
				// Hides the bar by moving it 100000 units up; ShowTopUI puts it back at the
				// origin.
				topPanel.transform.localPosition = Vector3.up * 100000;
		}

		public void ShowTopUI()
		{
				topPanel.transform.localPosition = Vector3.zero;
		}
		//##### End Hide/Show Top UI #####
}
