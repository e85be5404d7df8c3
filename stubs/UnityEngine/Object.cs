// Stands in for the Unity 4 engine (UnityEngine): Object, GameObject, Component, Behaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal string objName = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && !ReferenceEquals(c.go, null) ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null && !ReferenceEquals(c.go, null)) c.go.objName = value; else objName = value; }
		}

		public int GetInstanceID() { return id; }

		internal virtual bool Dead { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Dead; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other)
		{
			if (other == null) return Dead;
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>
		/// Unity also has Instantiate(original) without position and rotation; only this overload
		/// exists here.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		/// <summary>
		/// Unity also has Destroy(obj, t) with a delay; only the form without one exists here.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject;
			if (ReferenceEquals(g, null) && target is Component) g = ((Component)target).go;
			if (!ReferenceEquals(g, null)) g.transform.root.go.kept = true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		internal override bool Dead { get { return destroyed || ReferenceEquals(go, null) || go.destroyed; } }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Animation animation { get { return go.animation; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		// Called on a copy made by Instantiate after its fields were copied.
		internal virtual void OnCloned() { }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.Dead) return;
				if (value) Engine.TryWake(mb);
				else Engine.Disable(mb);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool prefabRoot;
		internal bool kept;
		Transform tr;

		public bool isStatic;
		public int layer;
		/// <summary>
		/// Any string can be set as the tag here, whereas Unity throws when the tag is not defined
		/// in its Tag Manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			Engine.objects.Add(this);
			tr = AddComponent<Transform>();
		}

		internal bool InPrefab { get { return tr.root.go.prefabRoot; } }
		/// <summary>
		/// Unity 4 exposes activeSelf and activeInHierarchy as public properties; here both are
		/// internal.
		/// </summary>
		internal bool activeInHierarchy
		{
			get { return activeSelf && (ReferenceEquals(tr.parentT, null) || tr.parentT.go.activeInHierarchy); }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return (T)(object)c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> list)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components)
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in g.tr.children) Collect(child.go, list);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || g.objName != parts[0] || g.InPrefab || !g.activeInHierarchy) continue;
				if (name.StartsWith("/") && !ReferenceEquals(g.tr.parentT, null)) continue;
				if (parts.Length == 1) return g;
				Transform t = g.tr.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (!ReferenceEquals(t, null) && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}

		public void SetActive(bool value) { Engine.SetActive(this, value); }

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal GameObject goRef { get { return go; } }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }

		/// <summary>
		/// TransformPoint, InverseTransformPoint and lossyScale are public in Unity but internal
		/// here.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRot * Vector3.Scale(localScl, p) + localPos;
			return ReferenceEquals(parentT, null) ? v : parentT.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = ReferenceEquals(parentT, null) ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(localRot) * (v - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		internal Vector3 lossyScale
		{
			get { return ReferenceEquals(parentT, null) ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentT, null) ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = ReferenceEquals(parentT, null) ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentT, null) ? localRot : parentT.rotation * localRot; }
			set { localRot = ReferenceEquals(parentT, null) ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Transform parent
		{
			get { return parentT; }
			set
			{
				if (ReferenceEquals(value, parentT)) return;
				for (Transform t = value; !ReferenceEquals(t, null); t = t.parentT)
					if (ReferenceEquals(t, this)) return;
				Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
				if (!ReferenceEquals(parentT, null)) parentT.children.Remove(this);
				parentT = value;
				if (!ReferenceEquals(value, null)) value.children.Add(this);
				position = pos; rotation = rot;
				Vector3 ps = ReferenceEquals(parentT, null) ? Vector3.one : parentT.lossyScale;
				localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
		}

		public Transform root
		{
			get { Transform t = this; while (!ReferenceEquals(t.parentT, null)) t = t.parentT; return t; }
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (!c.go.destroyed && c.go.objName == part) { found = c; break; }
				if (ReferenceEquals(found, null)) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.parent = null;
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
		}

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }

		public void Translate(Vector3 translation) { position = position + rotation * translation; }

		// As in Unity, by index over the live children: a child unparented mid-loop shifts the next one past it.
		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }
	}
}
