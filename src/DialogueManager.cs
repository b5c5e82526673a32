/*
 * ReadStory is a coroutine that types text into a label one character every realTextSpeed seconds,
 * with isReading true until the full text is shown.
 */
using UnityEngine;
using System.Collections;

public class DialogueManager : MonoBehaviour {
	protected bool forceSkip;
	protected bool isReading;

	public float realTextSpeed;
	
	protected IEnumerator ReadStory(string _storyText,UILabel _storyLb){
		
		int index					=	0;
		string currentText 			=	string.Empty;
		isReading					=	true;
		while( index < _storyText.Length )
		{
			// Setting forceSkip ends typing on the next step: the loop exits, the flag is cleared
			// and the full text is shown.
			if(!forceSkip)
			{
				currentText 		+=	_storyText[index] ;
				_storyLb.text				=	currentText;
				++index;
				yield return new WaitForSeconds(realTextSpeed);
			}
			else
			{
				index 				=	_storyText.Length;
				forceSkip			=	false;
			}
		}
		currentText					=	_storyText;
		_storyLb.text					=	currentText;
		isReading					=	false;
	}
}
