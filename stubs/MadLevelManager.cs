// A small working replacement for the level manager asset (namespace MadLevelManager): the level
// list shipped in src/levels.txt, the current level, loading by name, the next level of a group,
// level extensions, and the profile of completed levels kept with the saved game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace MadLevelManager {
	public static class MadLevel {
		public enum Type { Other, Level }

		public static MadLevelConfiguration activeConfiguration = new(Path.Combine(AppContext.BaseDirectory, "levels.txt"));
		public static string arguments, currentLevelName;
		static int extensionStep;

		static MadLevelConfiguration.Level current => activeConfiguration.FindLevelByName(currentLevelName);
		public static string currentGroupName => activeConfiguration.groups[current.groupId].name;

		public static void LoadLevelByName(string name) {
			var level = activeConfiguration.FindLevelByName(name);
			currentLevelName = name;
			arguments = level.arguments;
			extensionStep = 0;
			Application.LoadLevel(level.scene);
		}

		// An extension is the list of scenes that follow the level's own.
		public static bool hasExtension => current.extension.Length > 0;
		public static bool CanContinue() => extensionStep < current.extension.Length;
		public static void Continue() => Application.LoadLevel(current.extension[extensionStep++]);

		static MadLevelConfiguration.Level NextInGroup(Type type) =>
			activeConfiguration.levels.Where(l => l.groupId == current.groupId && l.type == type && l.order > current.order)
				.OrderBy(l => l.order).FirstOrDefault();

		public static bool HasNextInGroup(Type type) => NextInGroup(type) != null;
		public static void LoadNextInGroup(Type type) => LoadLevelByName(NextInGroup(type).name);
	}

	public static class MadLevelProfile {
		public static void SetCompleted(string levelName, bool completed) {
			PlayerPrefs.SetInt("completed " + levelName, completed ? 1 : 0);
			PlayerPrefs.Save();
		}

		public static bool IsCompleted(string levelName) => PlayerPrefs.GetInt("completed " + levelName) == 1;
	}

	public class MadLevelConfiguration {
		public class Group { public int id; public string name; }

		public class Level {
			public string name, scene, arguments;
			public MadLevel.Type type;
			public int groupId, order;
			public string[] extension;
		}

		public readonly List<Group> groups = new();
		public readonly List<Level> levels = new();

		// One tab-separated line a level after the header: name, type, group, order, scene,
		// arguments, then the extension's scenes if any.
		public MadLevelConfiguration(string path) {
			foreach (var f in File.ReadLines(path).Skip(1).Select(line => line.Split('\t'))) {
				if (FindGroupByName(f[2]) == null)
					groups.Add(new Group { id = groups.Count, name = f[2] });
				levels.Add(new Level {
					name = f[0], type = Enum.Parse<MadLevel.Type>(f[1]), groupId = FindGroupByName(f[2]).id,
					order = int.Parse(f[3]), scene = f[4], arguments = f.ElementAtOrDefault(5), extension = f.Skip(6).ToArray()
				});
			}
		}

		public Level FindLevelByName(string name) => levels.Find(l => l.name == name);
		public Group FindGroupByName(string name) => groups.Find(g => g.name == name);
	}
}
