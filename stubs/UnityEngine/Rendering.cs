// Stand-in for Unity 4's rendering, audio and effect components (the engine is not available here): plain holders
// of the values the scripts set and read (materials with named colours and floats, meshes that can be combined,
// text meshes, cameras, lights, audio sources, particle systems).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a fresh shader here, even an unknown one, unlike Unity, which returns
		/// null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
		}
		internal Material() { name = "Default-Diffuse"; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string property, Color c) => colors[property] = c;
		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : property == "_Color" ? Color.white : Color.clear;
		public void SetFloat(string property, float f) => floats[property] = f;
		public float GetFloat(string property) => floats.TryGetValue(property, out var f) ? f : 0;
	}

	public class Renderer : Component
	{
		Material[] mats = { };
		public bool enabled = true;
		public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		/// <summary>
		/// Once a material is set, reading material returns that same shared object, unlike Unity,
		/// which clones the shared material on first access so that changes stay on this renderer.
		/// </summary>
		public Material material { get { if (mats.Length == 0 || mats[0] == null) sharedMaterial = new Material(); return mats[0]; } set => sharedMaterial = value; }
		public Material[] materials { get { if (mats.Length == 0) sharedMaterial = new Material(); return (Material[])mats.Clone(); } set => mats = (Material[])value.Clone(); }
		internal override Component CloneEngine()
		{
			var r = (Renderer)base.CloneEngine();
			r.mats = mats.Select(m => m == null ? null : new Material(m)).ToArray();
			return r;
		}
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] verts = { };
		Color[] cols = { };
		int[] tris = { };
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public Color[] colors { get => (Color[])cols.Clone(); set => cols = (Color[])value.Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		internal Mesh Copy() => new Mesh { name = name, verts = verts, cols = cols, tris = tris };
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new List<Vector3>(); var c = new List<Color>(); var t = new List<int>();
			foreach (var ci in combine)
			{
				if (ci.mesh == null) continue;
				var m = useMatrices ? ci.transform : Matrix4x4.identity;
				int offset = v.Count;
				v.AddRange(ci.mesh.verts.Select(m.MultiplyPoint3x4));
				c.AddRange(ci.mesh.cols);
				t.AddRange(ci.mesh.tris.Select(i => i + offset));
			}
			verts = v.ToArray(); cols = c.ToArray(); tris = t.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool own;
		public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }
		public Mesh mesh
		{
			get { if (shared == null) { shared = new Mesh(); own = true; } else if (!own) { shared = shared.Copy(); own = true; } return shared; }
			set { shared = value; own = true; }
		}
		internal override Component CloneEngine() { var f = (MeshFilter)base.CloneEngine(); f.own = false; return f; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioClip : Object { }
	public static class AudioListener { public static float volume = 1; }
	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play only sets the flag and needs no clip, and isPlaying stays true until Stop, unlike
		/// Unity, where it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, depth;
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
		float aspect => (float)Screen.width / Screen.height;
		float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = TanHalf * v.z;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5, startLifetime = 5;
		public bool loop = true, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}
