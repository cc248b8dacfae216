// Stand-in for Unity 4's UnityEngine (the engine is not available here): Object with Unity's null rules for
// destroyed objects, Instantiate (copying a whole hierarchy and pointing references inside it at the copies),
// Destroy, DontDestroyOnLoad and FindObject(s)OfType.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base object with Unity's lifetime rules: a destroyed or null reference converts to false and
	/// compares equal to null, while live objects compare by reference. Instantiate copies a whole
	/// GameObject tree under Engine.Hold, then copies each MonoBehaviour's serialized fields,
	/// mapping any reference into the tree onto its copy, and hands the copy to Engine.Reconcile.
	/// </summary>
	public class Object
	{
		static int nextId;
		internal bool destroyed;
		readonly int id = ++nextId;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => id;
		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original) => Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Material m) return new Material(m);
			if (original is Mesh mesh) return mesh.Copy();
			// Any other kind of Object comes back as the same instance rather than a copy, unlike
			// Unity, whose Instantiate always creates a new object.
			if (!(original is GameObject) && !(original is Component)) return original;
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy;
			using (Engine.Hold())
			{
				copy = CloneTree(src, null, map);
				copy.name = src.name + "(Clone)";
				if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
				else { copy.transform.localPosition = src.transform.position; copy.transform.localRotation = src.transform.rotation; }
				foreach (var pair in map)
					if (pair.Key is MonoBehaviour from) CopyFields(from, pair.Value, from.GetType(), map);
			}
			Engine.Reconcile(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.activeSelf = src.activeSelf;
			map[src] = go;
			var t = go.transform;
			map[src.transform] = t;
			if (parent != null) t.SetParentRaw(parent);
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				Component n;
				if (c is MonoBehaviour mb) { var b = (MonoBehaviour)Activator.CreateInstance(c.GetType(), true); b.enabled = mb.enabled; n = b; }
				else n = c.CloneEngine();
				go.Attach(n);
				map[c] = n;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Serialized(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Kept(f)) list.Add(f);
			return fieldCache[type] = list.ToArray();
		}
		static bool Kept(FieldInfo f) => !f.IsInitOnly && Serializable(f.FieldType)
			&& (f.IsPublic ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : f.IsDefined(typeof(SerializeField), true));
		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
				|| ((t.Attributes & TypeAttributes.Serializable) != 0 && t != typeof(object) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType
					&& (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null));
		}
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			foreach (var f in Serialized(type)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(CopyValue(e, map));
					return nl;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine") || !Serializable(t)) return v;
			var n = t.IsValueType ? v : Activator.CreateInstance(t, true);
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (Kept(f)) f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}
	}
}
