// Stands in for the Unity 4 engine (UnityEngine): Application, Time, PlayerPrefs, Screen, Debug, Handheld,
// AndroidJavaClass, RenderSettings, StaticBatchingUtility, Gizmos and the enums the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { AutoRotation = 5 }
	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { Fill = 3 }

	public static class Application
	{
		internal static string dataDir, persistentDir;

		public static void LoadLevel(int index) { Engine.pendingLoad = index; }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			AsyncOperation op = new AsyncOperation(index);
			Engine.asyncLoads.Add(op);
			return op;
		}

		/// <summary>
		/// Nothing is opened, unlike Unity: the URL is only recorded in Host.OpenedUrls and logged.
		/// </summary>
		public static void OpenURL(string url)
		{
			Host.OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// The program keeps running, unlike Unity, where the player exits: this only sets
		/// Host.QuitCalled and logs.
		/// </summary>
		public static void Quit()
		{
			Host.QuitCalled = true;
			Debug.Log("Application.Quit");
		}

		internal static void NewPaths()
		{
			// Each call makes a fresh temporary folder, so the paths are not the fixed per-app
			// folders Unity gives and do not last between runs.
			string root = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
			dataDir = Path.Combine(root, "Data");
			persistentDir = Path.Combine(root, "persistent");
			Directory.CreateDirectory(dataDir);
			Directory.CreateDirectory(persistentDir);
		}

		public static string dataPath { get { if (dataDir == null) NewPaths(); return dataDir; } }
		public static string persistentDataPath { get { if (persistentDir == null) NewPaths(); return persistentDir; } }
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get; internal set; }
	}

	public static class Time
	{
		internal static double timeD, realtime, levelStart, fixedAccum;

		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)realtime; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelStart); } }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			timeD = realtime = levelStart = fixedAccum = 0;
			deltaTime = 0; fixedDeltaTime = 0.02f; frameCount = 0; timeScale = 1f;
		}
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in this dictionary and are never written to disk, unlike Unity, which
		/// saves them between runs.
		/// </summary>
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			Check();
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			Check();
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		static void Check()
		{
			if (Engine.constructing) throw new InvalidOperationException("PlayerPrefs may not be used in a MonoBehaviour constructor or field initializer; use Awake or Start.");
		}
		public static void SetInt(string key, int value) { Check(); values[key] = value; }
		public static void SetString(string key, string value) { Check(); values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Empty here: nothing is batched, unlike Unity.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}

	public static class Handheld
	{
		// Records the movie (Host.Movies) and returns at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Host.Movies.Add(path);
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}

	// Calls the static members of the C# class whose full name is the Java class name.
	public class AndroidJavaClass
	{
		const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			string name = className.Replace('$', '+');
			// The plugin's class may sit in an assembly that nothing has loaded yet: look through the references too.
			List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			for (int i = 0; i < assemblies.Count && type == null; i++)
			{
				type = assemblies[i].GetType(name);
				foreach (AssemblyName r in assemblies[i].GetReferencedAssemblies())
					if (!assemblies.Exists(a => a.FullName == r.FullName)) assemblies.Add(Assembly.Load(r));
			}
			if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (args == null) args = new object[0];
			foreach (MethodInfo m in type.GetMethods(Static))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					Engine.Call(null, m, args);
					return;
				}
			throw new Exception("java.lang.NoSuchMethodError: " + methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = type.GetField(fieldName, Static);
			if (f != null) return (T)f.GetValue(null);
			PropertyInfo p = type.GetProperty(fieldName, Static);
			if (p != null) return (T)p.GetValue(null, null);
			throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
		}
	}
}
