// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Host.toDestroy.Add(obj); }
		/// <summary>
		/// Does nothing here, since the stub has no scene loads; Unity keeps the object alive
		/// across them.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject can be copied, whereas Unity also instantiates a component along
			// with its object.
			var copy = Copy(original as GameObject, null);
			if (copy.activeInHierarchy) Host.AwakeTree(copy);
			return copy as T;
		}

		static GameObject Copy(GameObject src, Transform parent)
		{
			var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			go.active = src.active;
			go.transform.SetParent(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.eulerAngles = src.transform.eulerAngles;
			foreach (var c in src.components.Where(c => !(c is Transform)))
			{
				// The clone is shallow, so a field that points into the source hierarchy still
				// points there; Unity remaps such references to the matching copies.
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = go;
				var mb = clone as MonoBehaviour;
				if (mb != null) mb.awoken = mb.started = false;
				go.components.Add(clone);
			}
			foreach (var child in src.transform.children) Copy(child.gameObject, go.transform);
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
			if (activeInHierarchy) Host.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy) Host.Awake(mb);
			return c;
		}

		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

		/// <summary>Finds active objects only.</summary>
		public static GameObject Find(string name)
		{
			// The whole name is compared, while Unity's Find also takes a slash-separated path.
			return Host.objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var child in t.children) Collect(child, includeInactive, found);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time }); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 euler;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			// Only parent positions are added, and parent rotation and scale are ignored, unlike
			// Unity's world position, which applies them.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				var s = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		/// <summary>Each angle normalised into [0,360), as Unity reads them back.</summary>
		public Vector3 eulerAngles
		{
			get { return euler; }
			set { euler = new Vector3(Normalise(value.x), Normalise(value.y), Normalise(value.z)); }
		}

		static float Normalise(float a)
		{
			a %= 360f;
			return a < 0 ? a + 360f : a;
		}

		/// <summary>
		/// Angles are added component by component, while Unity composes the rotation in local
		/// space.
		/// </summary>
		public void Rotate(Vector3 eulers) { eulerAngles = euler + eulers; }

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		/// <summary>Keeps the world position.</summary>
		public void SetParent(Transform newParent)
		{
			var world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = world;
		}

		/// <summary>A direct child by name.</summary>
		public Transform FindChild(string n) { return children.FirstOrDefault(c => !c.destroyed && c.name == n); }

		public IEnumerator GetEnumerator() { return children.Where(c => !c.destroyed).ToList().GetEnumerator(); }
	}

	public class RectTransform : Component { }
}
