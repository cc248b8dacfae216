// Stand-in for Unity 4's UnityEngine (the engine is not available here): Component, Behaviour and MonoBehaviour
// (enabled, coroutines), the yield instructions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		internal virtual Component CloneEngine() { var c = (Component)MemberwiseClone(); c.go = null; c.destroyed = false; return c; }

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

		public Renderer renderer => go.renderer;
		public Rigidbody rigidbody => go.rigidbody;
		public Collider collider => go.collider;
		public ParticleSystem particleSystem => go.particleSystem;
		public Camera camera => go.camera;

		public void SendMessage(string method) => go.SendMessage(method);
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
		public void SendMessage(string method, SendMessageOptions options) => go.SendMessage(method, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => go.SendMessage(method, value, options);
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get => enabledValue;
			set { if (enabledValue == value) return; enabledValue = value; if (go != null) Engine.Reconcile(go, this); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		/// <summary>
		/// Coroutines here pause while the behaviour is disabled and go on once it is enabled again
		/// or its object is reactivated, because the coroutine pass in Engine.Frame checks Running.
		/// In Unity, disabling a MonoBehaviour leaves its coroutines running, and deactivating its
		/// GameObject stops them for good.
		/// </summary>
		internal bool Running => !destroyed && awoken && enabled && go.inScene && go.activeInHierarchy;

		/// <summary>
		/// This stub has no StopCoroutine or StopAllCoroutines, which Unity's MonoBehaviour has. A
		/// coroutine ends only when it finishes, when it throws, or when its behaviour is
		/// destroyed.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Engine.Method(GetType(), method);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int steppedFrame = -1;
		internal bool done;
		internal void Stop() { done = true; owner.coroutines.Remove(this); }
		internal bool Ready => wait switch
		{
			null => true,
			WaitForSeconds _ => Time.time >= until - 1e-4f,
			AsyncOperation a => a.isDone,
			Coroutine c => c.done,
			_ => true
		};
		internal void Step()
		{
			steppedFrame = Time.frameCount;
			try
			{
				while (!done)
				{
					var e = stack.Peek();
					if (!e.MoveNext())
					{
						stack.Pop();
						if (stack.Count == 0) { Stop(); return; }
						continue;
					}
					var cur = e.Current;
					if (cur is IEnumerator nested) { stack.Push(nested); continue; }
					wait = cur;
					if (cur is WaitForSeconds ws) until = Time.time + ws.seconds;
					return;
				}
			}
			catch (Exception ex) { Stop(); Debug.LogException(ex); }
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t0) { m_Type0 = t0; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}
