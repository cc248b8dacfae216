// Stand-in for Unity 4's UnityEngine (the engine is not available here): GameObject with components, tags,
// active state, SendMessage and the static Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, dontDestroy, activeSelfValue = true;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity's tag setter throws for a tag not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Add(this);
			foreach (var t in types) AddComponent(t);
		}

		internal void Attach(Component c) { c.go = this; components.Add(c); if (c is MonoBehaviour mb && inScene) Engine.behaviours.Add(mb); }

		public bool activeSelf { get => activeSelfValue; internal set => activeSelfValue = value; }
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.Reconcile(this);
		}
		public bool CompareTag(string t) => tag == t;
		public GameObject gameObject => this;

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Reconcile(this, c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => !c.destroyed).ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var r = new List<Component>();
			Collect(this, type, includeInactive, r);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
			GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		static void Collect(GameObject go, Type type, bool inactive, List<Component> r)
		{
			if (!inactive && !go.activeInHierarchy) return;
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			foreach (var ch in go.transform.children.ToArray()) Collect(ch.gameObject, type, inactive, r);
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Camera camera => GetComponent<Camera>();

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool got = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) got |= Engine.Call(mb, method, value);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}
		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split('/');
			foreach (var go in Engine.objects)
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				var t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!path.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from the method below,
		/// unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
