// The start: plays the engine's part for the game's scripts.
using UnityEngine;

Engine.scenes = new[] { "mainmenu", "MadLevel", "level" };
Application.LoadLevel(0);
