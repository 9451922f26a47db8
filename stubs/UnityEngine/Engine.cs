// Stand-in for the Unity engine (UnityEngine): time, log, saved prefs, resources, input and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		/// <summary>
		/// In this stub it draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Kept in memory; with Host.PrefsFile set, read from it on first use and written back on each set.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, int>();
					if (Host.PrefsFile != null && File.Exists(Host.PrefsFile))
						foreach (string line in File.ReadAllLines(Host.PrefsFile))
							prefs[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
				}
				return prefs;
			}
		}

		internal static void Clear() { prefs = null; }

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			// Here every set rewrites the whole file, while Unity writes prefs to disk on
			// PlayerPrefs.Save or on quit.
			if (Host.PrefsFile != null)
				File.WriteAllLines(Host.PrefsFile, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Input
	{
		public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float value) ? value : 0;
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class HideInInspectorAttribute : Attribute
	{
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
