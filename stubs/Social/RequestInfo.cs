// Stand-in for the social network sign-in service: a gift request sent to the player.
using UnityEngine;

namespace NorriLix
{
	public class RequestInfo
	{
		public string requestId, firstName, lastName, payload;
		public Texture2D picture;
	}
}
