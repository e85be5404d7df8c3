// Stands in for the Unity 4 engine (UnityEngine): Camera, Renderer, Material, textures, GUITexture, ParticleSystem.
// Nothing is drawn: components keep their state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4 }

	// The one plain orthographic mapping of every camera (its rotation is ignored; it looks along +z):
	//   k = 2 * orthographicSize / Screen.height            (orthographicSize defaults to 5)
	//   screen (sx, sy, sz) -> world (cam.x + (sx - Screen.width / 2) * k, cam.y + (sy - Screen.height / 2) * k, cam.z + sz)
	//   ScreenPointToRay(s): from (world x, world y, cam.z) along +z
	//   viewport = screen / (Screen.width, Screen.height); WorldToViewportPoint is the inverse (z = world z - cam.z)
	public class Camera : Behaviour
	{
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject g in Engine.objects.ToArray())
					if (!g.Dead && !g.InPrefab && g.activeInHierarchy)
						foreach (Component c in g.components)
							if (c is Camera && !c.destroyed && ((Camera)c).isEnabled) list.Add((Camera)c);
				return list.ToArray();
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public int cullingMask { get; set; } = -1;

		float K { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - Screen.width / 2f) * K, c.y + (position.y - Screen.height / 2f) * K, c.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 w = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
			return new Ray(w, Vector3.forward);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float sx = (position.x - c.x) / K + Screen.width / 2f, sy = (position.y - c.y) / K + Screen.height / 2f;
			return new Vector3(sx / Screen.width, sy / Screen.height, position.z - c.z);
		}
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { objName = "Material"; }
		internal Material(Material source)
		{
			objName = source.objName + " (Instance)";
			foreach (KeyValuePair<string, float> kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in source.offsets) offsets[kv.Key] = kv.Value;
			mainTexture = source.mainTexture;
		}

		public Color color
		{
			get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { colors["_Color"] = value; }
		}
		public Texture mainTexture { get; set; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		internal bool isOn = true;
		internal Material mat;
		internal bool ownMaterial;

		public bool enabled { get { return isOn; } set { isOn = value; } }

		// As in Unity, reading material gives this renderer its own copy of a shared one (a copy made by Instantiate shares until then).
		public Material material
		{
			get
			{
				if (mat == null) { mat = new Material(); ownMaterial = true; }
				else if (!ownMaterial) { mat = new Material(mat); ownMaterial = true; }
				return mat;
			}
			set { mat = value; ownMaterial = true; }
		}

		// No mesh: a unit cube under the transform.
		public Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, Vector3.one); } }

		internal override void OnCloned() { ownMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object
	{
		internal int width, height;
	}

	public class Texture2D : Texture
	{
		// A 1x1 transparent PNG, returned by EncodeToPNG when no image was loaded.
		static readonly byte[] BlankPng = System.Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		internal byte[] data;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			this.data = (byte[])data.Clone();
			return true;
		}

		public byte[] EncodeToPNG() { return (byte[])(data ?? BlankPng).Clone(); }
	}

	public class GUITexture : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; internal set; }
		public void Play() { isPlaying = true; }
	}
}
