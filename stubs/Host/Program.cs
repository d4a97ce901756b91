// Stand-in for the Unity player's start (Unity can't be had here): opens the game and reads the
// player's commands from standard input, one a line, until quit or the end of the input.
using System;

namespace Host
{
	public static class Program
	{
		// The file that keeps PlayerPrefs, so that progress survives a restart.
		public const string Prefs = "StickDefence.prefs";

		public static void Main (string[] args)
		{
			Game game = Game.Start (Prefs);
			Console.WriteLine ("Stick Defence. Commands: click NAME, wait SECONDS, drag NAME DX, show [NAME], quit");
			string line;
			while ((line = Console.ReadLine ()) != null) {
				if (Console.IsInputRedirected)
					Console.WriteLine ("> " + line);
				string output;
				try {
					output = game.Run (line);
				} catch (Exception e) {
					output = "error: " + e;
				}
				if (output == null)
					break;
				if (output.Length > 0)
					Console.WriteLine (output);
			}
		}
	}
}
