// Stand-in for the Unity engine: the host's side. It holds the scene and the prefabs, steps the
// frame loop, sends the message methods by name and runs the sphere trigger rule.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal const int Seed = 1;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static string PrefsFile;

		public static T Add<T>(GameObject go) where T : Component, new()
		{
			T c = new T { gameObject = go };
			if (c is Transform t)
			{
				go.components.Remove(go.transform);
				go.transform = t;
			}
			go.components.Add(c);
			return c;
		}

		// Kept out of the scene: not found, not updated, no triggers. Resources.Load returns it.
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			scene.Remove(go);
			prefabs[name] = go;
			return go;
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.frameCount++;
			foreach (GameObject go in scene.ToList())
				Wake(go);
			foreach (Component c in Components())
				if (!c.started && Live(c))
				{
					c.started = true;
					Send(c, "Start");
				}
			Triggers();
			foreach (Component c in Components())
				Send(c, "Update");
			foreach (Component c in Components())
				Send(c, "LateUpdate");
			scene.RemoveAll(go => go.Gone);
			foreach (GameObject go in scene)
				go.components.RemoveAll(c => c.Gone);
		}

		public static void Quit()
		{
			foreach (Component c in Components())
				Send(c, "OnApplicationQuit");
		}

		public static void Clear()
		{
			scene.Clear();
			prefabs.Clear();
			axes.Clear();
			touching.Clear();
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Random.numbers = new System.Random(Seed);
			PlayerPrefs.Clear();
		}

		internal static IEnumerable<GameObject> Live() => scene.Where(go => !go.Gone && go.InHierarchy);

		// The object and everything under it.
		internal static IEnumerable<GameObject> Tree(GameObject root) => scene.Where(go => Under(go.transform, root.transform)).ToList();

		static bool Under(Transform t, Transform root) => ReferenceEquals(t, root) || t.parent is not null && Under(t.parent, root);

		static Transform Root(Transform t) => t.parent is null ? t : Root(t.parent);

		static bool Live(Component c) => !c.Gone && c.gameObject.InHierarchy;

		static List<Component> Components() => scene.SelectMany(go => go.components).ToList();

		// Awake then OnEnable, for components of an object active in the hierarchy.
		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (!c.awake && Live(c))
				{
					c.awake = true;
					Send(c, "Awake");
				}
				if (!c.enabled && Live(c))
				{
					c.enabled = true;
					Send(c, "OnEnable");
				}
			}
		}

		static void Send(Component c, string message, params object[] args)
		{
			if (Live(c))
				c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Colliders of different hierarchies overlap while their centres are at most the sum of their
		// radii apart and at least one is a trigger.
		static void Triggers()
		{
			List<Collider> colliders = Live().SelectMany(go => go.components.OfType<Collider>()).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && Root(a.transform) != Root(b.transform)
						&& Math.Sqrt((a.transform.position - b.transform.position).sqrMagnitude) <= a.radius + b.radius)
						now.Add((a, b));
				}
			foreach ((Collider, Collider) pair in now)
			{
				if (!touching.Contains(pair))
					Both(pair, "OnTriggerEnter");
				Both(pair, "OnTriggerStay");
			}
			foreach ((Collider a, Collider b) pair in touching)
				if (!now.Contains(pair) && Live(pair.a) && Live(pair.b))
					Both(pair, "OnTriggerExit");
			touching = now;
		}

		static void Both((Collider a, Collider b) pair, string message)
		{
			foreach (Component c in pair.a.gameObject.components.ToList())
				if (Live(pair.b))
					Send(c, message, pair.b);
			foreach (Component c in pair.b.gameObject.components.ToList())
				if (Live(pair.a))
					Send(c, message, pair.a);
		}

		// Instantiate: a copy in the scene named "<name>(Clone)", with field-for-field copies of the
		// components; children are not copied.
		internal static GameObject Copy(GameObject original, Vector3? position, Quaternion rotation)
		{
			GameObject go = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
			go.components.Clear();
			foreach (Component c in original.components)
			{
				Component copy = (Component)c.Clone();
				copy.gameObject = go;
				copy.awake = copy.enabled = copy.started = false;
				go.components.Add(copy);
			}
			go.transform = go.GetComponent<Transform>();
			go.transform.parent = null;
			go.transform.position = position ?? original.transform.position;
			go.transform.rotation = position.HasValue ? rotation : original.transform.rotation;
			return go;
		}
	}
}
