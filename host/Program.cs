// The start: boots the first scene (or the one named on the command line), reads the player's commands, then ends the game as Unity's player does.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Boot(args.Length > 0 ? args[0] : Host.firstScene);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			if (!Host.Execute(line, Console.Out))
				break;
		}
		Engine.Quit();
		return 0;
	}
}
