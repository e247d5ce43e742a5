// The start: plays the engine's part for the game's scripts, one typed command a line.
// --android makes the engine report Android, so the ad branches run.
using System;
using System.Linq;
using UnityEngine;

var game = new Game(args.Contains("--android"));
Console.WriteLine(game.Show());
for (string line; !Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
	Console.WriteLine(game.Run(line));
