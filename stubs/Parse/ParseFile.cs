// Replacement for the Parse client library (namespace Parse), written for this project: a stored file, here a file: address.
using System;

namespace Parse
{
	public class ParseFile
	{
		internal ParseFile(string name, Uri url)
		{
			Name = name;
			Url = url;
		}

		public string Name { get; private set; }
		public Uri Url { get; private set; }
	}
}
