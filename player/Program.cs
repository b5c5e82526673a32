// The start: the host's part that Unity's player did. Starts the engine stand-in at the Init scene and reads
// commands, one a line, from standard input (see README).
using System;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Engine.Boot("Init", Scenes.Build);
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line))
		{
		}
	}
}
