// Stand-in for the social network sign-in service: a user as the game's boards and friend list hold one.
using UnityEngine;

namespace NorriLix
{
	public class UserInfo
	{
		public string id, firstName, lastName;
		public int score;
		public Texture2D picture;

		public void SetPicture(Texture2D texture)
		{
			picture = texture;
		}
	}
}
