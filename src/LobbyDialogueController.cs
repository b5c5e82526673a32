/*
 * Runs the lobby intro dialogue on top of DialogueManager's ReadStory, isReading and forceSkip.
 * Start hides the lobby panels and top UI; CheckShowDialogue shows the current page unless the
 * dialogue was already shown; Next finishes the typing or advances; CloseDialogue restores the
 * lobby and shows the news.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLix;

public class LobbyDialogueController : DialogueManager
{
	private static LobbyDialogueController instance = null;
	
	public static LobbyDialogueController Instance
	{
		get
		{
			return instance;
		}
	}

	public GameObject dialoguePanel;

	public UILabel dialogueLB;
	public int currentPage;
	public List<string> dialogueList = new List<string>();
	
	/// <summary>
	/// Static, so it outlives this instance and later lobby loads skip the dialogue.
	/// </summary>
	private static bool isAlreadyShow = false;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		LobbyController.Instance.CloseAllMainPanel();
		TopUIController.Instance.HideTopUI();
	}

	void Update()
	{	
	}

	public void CheckShowDialogue()
	{
		if(isAlreadyShow)
		{
			CloseDialogue();
		}
		else
		{
			StartCoroutine(ReadStory(dialogueList[currentPage],dialogueLB));
			
			dialoguePanel.transform.localPosition = Vector3.zero;
			LobbyController.Instance.CloseAllMainPanel();
			TopUIController.Instance.HideTopUI();
		}
	}

	public void Skip()
	{
		CloseDialogue();
	}

	public void Next()
	{
		// A press while text is typing finishes it; the next press advances the page.
		if(isReading)
		{
			forceSkip = true;
		}
		else
		{
			currentPage++;
			if(currentPage >= dialogueList.Count)
			{
				CloseDialogue();
			}
			else
			{
				StartCoroutine(ReadStory(dialogueList[currentPage],dialogueLB));
			}
		}
	}

	public void CloseDialogue()
	{
		// Every way of closing, including Skip and the last page, marks the dialogue as shown.
		isAlreadyShow = true;
		dialoguePanel.transform.localPosition = Vector3.up * 100000;
		LobbyController.Instance.OpenAllMainPanel();
		LobbyController.Instance.OpenFriendTab();
		TopUIController.Instance.ShowTopUI();

		NewsController.Instance.ShowNews();
	}
}
