// Stands in for the Unity 4 engine (UnityEngine): the engine's inner loop (lifecycle, coroutines, invokes,
// messages, Instantiate, Destroy, level loads) that Host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Nested, Www, Async }

		internal sealed class InvokeEntry
		{
			internal MonoBehaviour mb;
			internal string name;
			internal double due;
			internal float rate;
			internal int seq;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<WWW> pendingWww = new List<WWW>();
		internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static int defer, seq, pendingLoad = -1;
		// True while a component's constructor runs, where Unity refuses PlayerPrefs.
		internal static bool constructing;

		// ---- reflection, cached per type ----
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		// A method of that name declared on the script or its bases (any access). Messages may take one argument.
		internal static MethodInfo FindMethod(Type type, string name, bool message)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + message;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == 0 || (message && m.GetParameters().Length == 1)))
					{
						// With both a no-argument and a one-argument method of the name, a message
						// goes to the one-argument method.
						if (found == null || m.GetParameters().Length == 1) found = m;
					}
			methodCache[key] = found;
			return found;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		static void Life(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null) return;
			object r = Call(mb, m, null);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
		}

		// ---- components and lifecycle ----
		internal static Component AddComponent(GameObject g, Type type)
		{
			constructing = true;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { constructing = false; }
			c.go = g;
			g.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) { behaviours.Add(mb); TryWake(mb); }
			return c;
		}

		// Awake (once) and OnEnable when the script's object is active in the scene and nothing defers it.
		internal static void TryWake(MonoBehaviour mb)
		{
			if (defer > 0 || mb.Dead || !mb.go.activeInHierarchy || mb.go.InPrefab) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Life(mb, "Awake");
				if (mb.Dead || !mb.go.activeInHierarchy) return;
			}
			if (mb.isEnabled && !mb.live)
			{
				mb.live = true;
				Life(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.live) return;
			mb.live = false;
			Life(mb, "OnDisable");
		}

		static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform c in g.transform.children.ToArray()) Subtree(c.go, list);
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.activeSelf == value) return;
			List<GameObject> tree = new List<GameObject>();
			Subtree(g, tree);
			bool[] was = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++) was[i] = tree[i].activeInHierarchy;
			g.activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (was[i] == now) continue;
				foreach (Component c in tree[i].components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (ReferenceEquals(mb, null) || mb.Dead) continue;
					if (now) TryWake(mb);
					else { Disable(mb); mb.StopAllCoroutines(); }
				}
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.live && !mb.Dead)
				{
					mb.started = true;
					Life(mb, "Start");
				}
		}

		static void RunPass(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.live && !mb.Dead)
				{
					MethodInfo m = FindMethod(mb.GetType(), name, false);
					if (m != null) Call(mb, m, null);
				}
		}

		internal static void SendMessage(GameObject g, string name, object value, bool hasArg)
		{
			if (g.Dead || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (ReferenceEquals(mb, null) || mb.Dead) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, true);
				if (m == null) continue;
				object r = Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = mb; c.routine = routine; c.name = name;
			mb.routines.Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch { Finish(c, false); throw; }
			if (c.done) return;
			if (!more) { Finish(c, true); return; }
			c.seq = ++seq;
			c.frame = Time.frameCount;
			object y = c.routine.Current;
			c.target = y;
			if (y is WaitForSeconds) { c.kind = Wait.Seconds; c.until = Time.timeD + ((WaitForSeconds)y).seconds; }
			else if (y is WaitForEndOfFrame) c.kind = Wait.EndOfFrame;
			else if (y is WaitForFixedUpdate) c.kind = Wait.Fixed;
			else if (y is Coroutine && !((Coroutine)y).done) { c.kind = Wait.Nested; ((Coroutine)y).waiters.Add(c); }
			else if (y is WWW) c.kind = Wait.Www;
			else if (y is AsyncOperation) c.kind = Wait.Async;
			else c.kind = Wait.Frame;
		}

		static void Finish(Coroutine c, bool resumeWaiters)
		{
			Stop(c);
			if (!resumeWaiters) return;
			foreach (Coroutine w in c.waiters.ToArray())
				if (!w.done && w.kind == Wait.Nested && ReferenceEquals(w.target, c)) Step(w);
		}

		internal static void Stop(Coroutine c)
		{
			c.done = true;
			c.owner.routines.Remove(c);
			coroutines.Remove(c);
		}

		static void RunCoroutines(Wait phase)
		{
			int start = seq;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.seq > start) continue;
				if (c.owner.Dead) { Stop(c); continue; }
				bool later = c.frame < Time.frameCount;
				bool go;
				switch (c.kind)
				{
					case Wait.Frame: go = phase == Wait.Frame && later; break;
					// The 1e-6 allowance lets a wait finish on the frame where the float sums
					// reach it.
					case Wait.Seconds: go = phase == Wait.Frame && later && Time.timeD >= c.until - 1e-6; break;
					case Wait.Www: go = phase == Wait.Frame && ((WWW)c.target).isDone; break;
					case Wait.Async: go = phase == Wait.Frame && ((AsyncOperation)c.target).isDone; break;
					case Wait.EndOfFrame: go = phase == Wait.EndOfFrame; break;
					case Wait.Fixed: go = phase == Wait.Fixed; break;
					default: go = false; break;
				}
				if (go) Step(c);
			}
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.mb = mb; e.name = name; e.due = Time.timeD + time; e.rate = rate; e.seq = ++seq;
			invokes.Add(e);
		}

		static void RunInvokes()
		{
			int start = seq;
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.mb.Dead) { invokes.Remove(e); continue; }
				if (e.seq > start || Time.timeD < e.due - 1e-6) continue;
				if (e.rate < 0) invokes.Remove(e);
				else e.due += Math.Max(e.rate, 0f);
				MethodInfo m = FindMethod(e.mb.GetType(), e.name, false);
				if (m == null) Debug.Log("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
				else Call(e.mb, m, null);
			}
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (ReferenceEquals(src, null)) src = ((Component)original).go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>(), sources = new List<Component>();
			GameObject copy;
			defer++;
			try
			{
				copy = CloneTree(src, null, map, made, sources);
				for (int i = 0; i < made.Count; i++) CopyFields(sources[i], made[i], map);
				foreach (Component c in made) c.OnCloned();
				copy.transform.localPos = position;
				copy.transform.localRot = rotation;
			}
			finally { defer--; }
			foreach (Component c in made)
				if (c is MonoBehaviour) TryWake((MonoBehaviour)c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> made, List<Component> sources)
		{
			GameObject g = new GameObject(ReferenceEquals(parent, null) ? src.objName + "(Clone)" : src.objName);
			g.activeSelf = src.activeSelf; g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPos = src.transform.localPos;
			g.transform.localRot = src.transform.localRot;
			g.transform.localScl = src.transform.localScl;
			if (!ReferenceEquals(parent, null)) { g.transform.parentT = parent; parent.children.Add(g.transform); }
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				Component n = AddComponent(g, c.GetType());
				Behaviour b = n as Behaviour;
				if (!ReferenceEquals(b, null)) b.isEnabled = ((Behaviour)c).isEnabled;
				map[c] = n;
				made.Add(n);
				sources.Add(c);
			}
			foreach (Transform child in src.transform.children.ToArray())
				if (!child.go.destroyed) CloneTree(child.go, g.transform, map, made, sources);
			return g;
		}

		static readonly Type[] plumbing = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			// Every instance field is copied, private and unserialized ones too, unlike Unity,
			// whose Instantiate copies only serialized fields and leaves the rest at their
			// defaults.
			for (Type t = from.GetType(); t != null && Array.IndexOf(plumbing, t) < 0; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsLiteral) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		// References into the copied tree point at the copies; arrays and lists are copied.
		internal static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Array a = v as Array;
			if (a != null)
			{
				Array b = (Array)a.Clone();
				// Only arrays and List<> are copied; any other reference object is shared by
				// original and copy, unlike Unity, which gives the copy its own instance of each
				// serializable class.
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) n.Add(Remap(o, map));
				return n;
			}
			return v;
		}

		// ---- Destroy ----
		internal static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.Dead);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.Dead) return;
			if (o is GameObject) DestroyObject((GameObject)o);
			else if (o is Transform) Debug.Log("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component)
			{
				Component c = (Component)o;
				DestroyScript(c as MonoBehaviour);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyScript(MonoBehaviour mb)
		{
			if (ReferenceEquals(mb, null) || mb.Dead) return;
			Disable(mb);
			if (mb.awoken) Life(mb, "OnDestroy");
			mb.StopAllCoroutines();
			invokes.RemoveAll(e => ReferenceEquals(e.mb, mb));
		}

		internal static void DestroyObject(GameObject g)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(g, tree);
			foreach (GameObject x in tree)
				foreach (Component c in x.components.ToArray()) DestroyScript(c as MonoBehaviour);
			foreach (GameObject x in tree)
			{
				x.destroyed = true;
				foreach (Component c in x.components) c.destroyed = true;
				objects.Remove(x);
			}
			Transform p = g.transform.parentT;
			if (!ReferenceEquals(p, null)) p.children.Remove(g.transform);
		}

		// ---- frames and levels ----
		internal static void Build(Action build)
		{
			defer++;
			try { if (build != null) build(); }
			finally { defer--; }
			if (defer > 0) return;
			foreach (MonoBehaviour mb in behaviours.ToArray()) TryWake(mb);
		}

		internal static void Load(int index)
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && ReferenceEquals(g.transform.parentT, null) && !g.kept && !g.prefabRoot) DestroyObject(g);
			behaviours.RemoveAll(b => b.Dead);
			Application.loadedLevel = index;
			Time.levelStart = Time.timeD;
			foreach (AsyncOperation op in asyncLoads.ToArray())
				if (op.level == index) { op.isDone = true; asyncLoads.Remove(op); }
			Action build;
			if (levels.TryGetValue(index, out build)) Build(build);
			else Debug.Log("Level " + index + " has no builder: the scene stays empty.");
		}

		internal static void Frame(float dt)
		{
			float scaled = dt * Time.timeScale;
			Time.realtime += dt;
			Time.frameCount++;
			Time.timeD += scaled;
			Time.deltaTime = scaled;
			Input.BeginFrame();
			// A WWW request is done on the next frame, with no delay for the network.
			foreach (WWW w in pendingWww) w.isDone = true;
			pendingWww.Clear();

			RunStarts();
			Time.fixedAccum += scaled;
			// There is no cap on fixed steps: a long frame runs as many FixedUpdate passes as fit,
			// unlike Unity, which limits them with Time.maximumDeltaTime. For example, dt 0.1 at
			// the default 0.02 gives five passes.
			while (Time.fixedDeltaTime > 0 && Time.fixedAccum >= Time.fixedDeltaTime - 1e-6)
			{
				Time.fixedAccum -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				RunPass("FixedUpdate");
				RunCoroutines(Wait.Fixed);
				Time.deltaTime = scaled;
			}
			RunStarts();
			RunPass("Update");
			RunInvokes();
			RunCoroutines(Wait.Frame);
			Animation.AdvanceAll(scaled);
			RunPass("LateUpdate");
			RunCoroutines(Wait.EndOfFrame);
			ProcessDestroys();

			// LoadLevelAsync does no loading over frames here, unlike Unity: a level loads all at
			// once at the end of a frame, and at most one of them per frame.
			if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; Load(i); }
			else
				foreach (AsyncOperation op in asyncLoads.ToArray())
					if (op.allowSceneActivation) { Load(op.level); break; }
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			pendingWww.Clear(); asyncLoads.Clear(); levels.Clear();
			defer = 0; pendingLoad = -1;
		}
	}
}
