/*
 * Settings panel, shown and hidden by moving it on- and off-screen. Start applies any saved
 * "Sound" value from PlayerPrefs to the global volume and the toggle. Later toggle changes store 1
 * or 0 and set the volume. The language toggle only logs its value.
 */
using UnityEngine;

public class SettingController : MonoBehaviour
{	
		private static SettingController instance;
		public static SettingController Instance
		{
				get { return instance; }
		}

		public GameObject settingPanel;
		public UIToggle soundTG;
		public UILabel soundLB;
		public UIToggle lanTG;
		public UILabel lanLB;

		private bool isStartSound = true;
		private bool isStartLan = true;

		// Use this for initialization
		void Awake ()
		{
				instance = this;
		}

		void Start()
		{
				// Without a saved key the toggle and volume keep their scene values.
				if (PlayerPrefs.HasKey ("Sound"))
				{
						
						if (PlayerPrefs.GetInt("Sound") == 0){
							AudioListener.volume = 0;
							soundTG.value = false;
						}else{
							AudioListener.volume = 1;
							soundTG.value = true;
						}
						
				}
		}
	
		public void OpenSetting ()
		{
				settingPanel.transform.localPosition = Vector3.zero;
		}

		public void OnSoundToggleChange()
		{
				// The first change callback after loading is dropped without writing PlayerPrefs;
				// only later calls take effect.
				if(isStartSound)
				{
						isStartSound = false;
						return;
				}

				if(soundTG.value)
				{
						PlayerPrefs.SetInt("Sound", 1);
						AudioListener.volume = 1;
				}else{
						PlayerPrefs.SetInt("Sound", 0);
						AudioListener.volume = 0;
				}
		}

		public void OnLanToggleChange()
		{
				if(isStartLan)
				{
						isStartLan = false;
						return;
				}

				Debug.Log("OnLanToggleChange: " + lanTG.value);
		}

		public void CloseSetting()
		{
				// Hides the panel by moving it 10000 units up rather than disabling it.
				settingPanel.transform.localPosition = Vector3.up * 10000;
		}
}
