using UnityEngine;
using Parse;

namespace NorriLix
{
	/// <summary>
	/// The game server's client, started once: Parse against the server whose disk is the data folder.
	/// </summary>
	public static class PB
	{
		static bool isInit;

		public static void Init()
		{
			if(isInit)
			{
				return;
			}
			isInit = true;
			ParseClient.Initialize(new ParseClient.Configuration { Server = Application.persistentDataPath });
		}
	}
}
