// Stand-in for the Unity engine (UnityEngine): objects, components and transforms.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object (or one under a destroyed parent) equals null.
		internal virtual bool Gone => destroyed;

		internal Object Clone() => (Object)MemberwiseClone();

		/// <summary>
		/// Here the object counts as gone and equals null at once, while Unity destroys it after
		/// the current Update loop, so there it stays unequal to null until then.
		/// </summary>
		public static void Destroy(Object o) { o.destroyed = true; }

		public static Object Instantiate(Object original) => Host.Copy((GameObject)original, null, default);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Copy((GameObject)original, position, rotation);

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.Gone, bn = b is null || b.Gone;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object o) => ReferenceEquals(this, o);

		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			Host.Add<Transform>(this);
			Host.scene.Add(this);
		}

		internal override bool Gone => destroyed || transform.parent is not null && transform.parent.gameObject.Gone;

		internal bool InHierarchy => active && (transform.parent is null || transform.parent.gameObject.InHierarchy);

		public bool activeSelf => active;

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.Gone)
					return t;
			return default;
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			// Deactivating only marks the components disabled and sends no OnDisable, unlike
			// Unity, which calls OnDisable on each enabled behaviour below.
			foreach (GameObject g in Host.Tree(this))
				if (value)
					Host.Wake(g);
				else
					foreach (Component c in g.components)
						c.enabled = false;
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awake, enabled, started;

		internal override bool Gone => destroyed || gameObject.Gone;

		public new string name => gameObject.name;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
	}

	public class MonoBehaviour : Component
	{
	}

	// Holds the local pose; with a parent the world pose follows it.
	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Quaternion localRotation = Quaternion.identity;

		public Vector3 position
		{
			// Parent scale is left out here, unlike Unity, where a parent's localScale also scales
			// the child's offset.
			get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void Translate(Vector3 v) { position += rotation * v; }

		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler.x, euler.y, euler.z); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position, Vector3.up); }
	}

	public class RectTransform : Transform
	{
	}
}
