// Replacement for the Parse client library (namespace Parse), written for this project: ParseClient.Initialize points the
// client at the in-process stand-in of the game's Parse server (ParseServer.cs), whose disk is the folder given as Server.
using System;

namespace Parse
{
	public static class ParseClient
	{
		public struct Configuration
		{
			public string Server; // the folder that plays the server's disk (objects are kept in parse.json there)
		}

		public static void Initialize(Configuration config)
		{
			if (string.IsNullOrEmpty(config.Server))
				throw new ArgumentException("Configuration.Server must name a folder");
			ParseServer.Start(config.Server);
		}
	}
}
