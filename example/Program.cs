// The engine's part for the start: load level 0 (the intro), build level 1 (the main menu) when it is asked
// for, print what the menu shows, tap "play-button" and run frames until the menu loads its next level.
using System;
using UnityEngine;

public static class Program
{
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	static T Add<T>(string name, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Obj(name, x, y, z).AddComponent<T>();
	}

	// Level 1: the objects the menu's scripts look up; blank placeholders where art would be.
	static void MainMenuLevel()
	{
		Add<Camera>("Camera", 0, 0, -10);
		Add<GUITexture>("Loading");
		Add<UILabel>("total-Mushrooms");
		GameObject missions = Obj("missions");
		for (int i = 1; i <= 3; i++)
		{
			GameObject holder = Obj("mission-" + i + "-holder");
			holder.transform.parent = missions.transform;
			foreach (string n in new[] { "text", "count", "tmp-count" }) Add<UILabel>(n).transform.parent = holder.transform;
		}
		Add<MeshRenderer>("WhiteScreen").gameObject.AddComponent<WhiteScreen>().gameObject.AddComponent<MakeFullScreenWidget>();
		foreach (string n in new[] { "broken_window", "window", "PanelStatistics", "black", "PanelLang", "PanelRate" }) Obj(n);
		Add<ParticleSystem>("particule");
		Add<Animation>("char_sitting");
		foreach (string n in new[] { "max-day", "max-meter", "max-mushroom" }) Add<UILabel>(n);
		Music music = Add<AudioSource>("Music").gameObject.AddComponent<Music>();
		music.platformMusic = new AudioClip();
		music.tripMusic = new AudioClip();
		GameObject menu = Add<AudioSource>("MainMenu").gameObject;
		Add<AudioSource>("buttonSound").transform.parent = menu.transform;
		menu.AddComponent<MainMenuController>();
		Add<BoxCollider>("play-button").gameObject.AddComponent<MainMenuTextAnimation>().factor = 1.1f;
		Add<BoxCollider>("sound-button", 2, 0).gameObject.AddComponent<UISprite>().spriteName = "sound-on";
	}

	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

	public static int Main()
	{
		Host.Reset();
		Host.SetLevel(0, () => Add<StartScript>("Intro"));
		Host.SetLevel(1, MainMenuLevel);
		Host.Load(0);
		for (int i = 0; i < 100 && Application.loadedLevel != 1; i++) Host.Frame();
		Host.Frame();

		Console.WriteLine("Mushrooms: " + Label("total-Mushrooms"));
		for (int i = 1; i <= 3; i++)
		{
			string holder = "missions/mission-" + i + "-holder/";
			UILabel count = GameObject.Find(holder + "count").GetComponent<UILabel>();
			Console.WriteLine("Mission " + i + ": " + Label(holder + "text") + (count.enabled ? "  " + Label(holder + "tmp-count") + " " + count.text : ""));
		}
		Console.WriteLine("Records: day " + Label("max-day") + ", meters " + Label("max-meter") + ", mushrooms " + Label("max-mushroom"));

		// "play-button" lies at the centre of the camera's view.
		Host.Tap(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		for (int i = 0; i < 1000 && Application.loadedLevel == 1; i++) Host.Frame();
		Console.WriteLine("Play loads level " + Application.loadedLevel);
		return Application.loadedLevel == 1 ? 1 : 0;
	}
}
