/*
 * Shows a boss's intro line in a panel while the game controls are hidden. On close it restores
 * the controls and starts the boss HP bar through GamePlayController. Boss dialogue data is loaded
 * into a name-keyed dictionary on the first OpenDialogue.
 */
using UnityEngine;
using NorriLix;
using System.Collections.Generic;

public class GamePlayDialogueController : DialogueManager
{
	private static GamePlayDialogueController instance;

	public GameObject dialoguePanel;
	public UILabel dialogueLB;

	private BossDialogueConfig bossDiCF;
	private Dictionary<string, BossDialogueData> nameToBossDialogueDataDic = new Dictionary<string, BossDialogueData>();


	public GamePlayDialogueController()
	{
	}

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	/// <summary>
	/// Loads only while the dictionary is empty; a duplicate boss name in the config makes
	/// Dictionary.Add throw.
	/// </summary>
	void SetupData ()
	{
		if(nameToBossDialogueDataDic.Count > 0) return;
		bossDiCF = Local.GetConfig(typeof(BossDialogueConfig)) as BossDialogueConfig;
		foreach(BossDialogueData data in bossDiCF.BossDialogueDataList)
		{
			nameToBossDialogueDataDic.Add(data.Name, data);
		}
	}

	public void OpenDialogue (string _name)
	{
		SetupData();
		GamePlayController.Instance.HideController();
		// The panel is shown even when the boss has no dialogue entry; in that case no text is
		// read, and the next close goes straight to the HP bar.
		dialoguePanel.transform.localPosition = Vector3.up;
		if(nameToBossDialogueDataDic.ContainsKey(_name))
			StartCoroutine(ReadStory(RandomDialogue(_name), dialogueLB));
	}

	/// <summary>
	/// Zero lines give an empty string and one line is returned directly. Otherwise the exclusive
	/// upper bound of Random.Range picks any index from 0 to Count-1.
	/// </summary>
	string RandomDialogue (string _name)
	{
		if(nameToBossDialogueDataDic[_name].Dialogues.Count == 0)
			return string.Empty;
		else if(nameToBossDialogueDataDic[_name].Dialogues.Count == 1)
			return nameToBossDialogueDataDic[_name].Dialogues[0];
		int index = Random.Range(0, nameToBossDialogueDataDic[_name].Dialogues.Count);
		return nameToBossDialogueDataDic[_name].Dialogues[index];
	}

	/// <summary>
	/// While text is still being read, a press only sets forceSkip; a press after reading hides the
	/// panel and continues the stage intro.
	/// </summary>
	public void CloseDialogue ()
	{
		if(isReading)
			forceSkip = true;
		else
		{
			GamePlayController.Instance.ShowController();
			dialoguePanel.transform.localPosition = Vector3.down * 10000f;
			GamePlayController.Instance.AnimateHPBossBar();
		}
	}

	public static GamePlayDialogueController Instance {
		get {
			return instance;
		}
	}
}
