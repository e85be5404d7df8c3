// Stands in for the Unity 4 engine (UnityEngine): the host side, doing what the engine and its scene files
// would do (reset the world, build and load levels, run frames, set input, serve WWW). Used by tests and the example.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<string, Func<string, byte[]>> servers =
			new Dictionary<string, Func<string, byte[]>>(StringComparer.OrdinalIgnoreCase);

		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> Movies = new List<string>();
		public static bool QuitCalled { get; internal set; }

		// A fresh world.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			OpenedUrls.Clear(); Movies.Clear(); QuitCalled = false;
			servers.Clear();
			SetScreen(960, 640);
			Application.platform = RuntimePlatform.Android;
			Application.NewPaths();
			Application.loadedLevel = 0;
			Application.targetFrameRate = -1;
			Random.Seed(0);
			AudioListener.pause = false; AudioListener.volume = 1f;
		}

		public static void SetLevel(int index, Action build) { Engine.levels[index] = build; }

		// Objects created inside wake (Awake, OnEnable) after the builder returns, in creation order.
		public static void Build(Action build) { Engine.Build(build); }

		public static void Load(int index) { Engine.Load(index); }

		// An object kept outside the scene: not found, not updated, never woken. Instantiate copies it into the scene.
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.prefabRoot = true;
			return g;
		}

		public static void Frame(float dt = 0.02f) { Engine.Frame(dt); }

		public static void Run(float seconds, float dt = 0.02f)
		{
			double end = Time.realtime + seconds;
			while (Time.realtime < end - 1e-6) Engine.Frame(dt);
		}

		public static Vector3 mousePosition { set { Input.mouse = value; } }
		public static void SetMouseButton(int button, bool held) { Input.held[button] = held; }
		public static void SetTouches(params Touch[] touches) { Input.touchList = (Touch[])(touches ?? new Touch[0]).Clone(); Input.tapStage = 0; }

		public static Touch Touch(Vector2 position, TouchPhase phase, Vector2 deltaPosition = default(Vector2))
		{
			UnityEngine.Touch t = new UnityEngine.Touch();
			t.pos = position; t.ph = phase; t.delta = deltaPosition;
			return t;
		}

		public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else Input.keys.Remove(key); }
		public static void SetButton(string name, bool held) { Input.buttons[name] = held; }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		// Mouse at that point with button 0 down for the next frame and up the frame after; a Began touch there
		// for one frame, then Ended.
		public static void Tap(Vector3 screenPosition)
		{
			Input.mouse = screenPosition;
			Input.held[0] = true;
			Input.touchList = new UnityEngine.Touch[] { Touch(new Vector2(screenPosition.x, screenPosition.y), TouchPhase.Began) };
			Input.tapStage = 1;
		}

		public static Collision Collision(Collider other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			UnityEngine.Collision c = new UnityEngine.Collision();
			c.other = other; c.relVel = relativeVelocity; c.points = contacts ?? new ContactPoint[0];
			return c;
		}

		public static ContactPoint Contact(Collider thisCollider, Collider otherCollider, Vector3 point, Vector3 normal)
		{
			ContactPoint p = new ContactPoint();
			p.self = thisCollider; p.other = otherCollider; p.p = point; p.n = normal;
			return p;
		}

		// A stand-in server for WWW by the URL's host: gets the full URL, returns the body (null = 404).
		public static void Serve(string host, Func<string, byte[]> answer) { servers[host] = answer; }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static RuntimePlatform platform { set { Application.platform = value; } }
		public static string persistentDataPath { get { return Application.persistentDataPath; } }
	}
}
