using UnityEngine;
using System.Collections;

/// <summary>
/// Lives on the object "GameManager" across level loads: the day, the progress and records, the
/// settings, the items and the three active missions. Every saved value is written to PlayerPrefs
/// as soon as it changes.
/// </summary>
public class GameManager : MonoBehaviour {

	public int GameDay = 1;
	public bool ShowRate = true;

	/// <summary>
	/// Labels of the chosen language, at the indexes the scripts read (11 done, 12 day with [X],
	/// 23 costume owned, 24 costume in use, 25 tool or gift owned); the others are empty.
	/// </summary>
	public string[] lang;

	public ActiveMission[] activeMissions = new ActiveMission[3];
	/// <summary>
	/// 1 when the mission in that slot is done.
	/// </summary>
	public int[] activeMissionsDone = new int[3];

	private static readonly string[] languages = { "EN", "TR", "IT", "PO", "FR", "DE", "ES" };
	private static readonly int[] labelIndexes = { 11, 12, 23, 24, 25 };
	private static readonly string[][] labels = {
		new string[] { "DONE", "DAY [X]", "OWNED", "IN USE", "OWNED" },
		new string[] { "TAMAM", "[X]. GÜN", "ALINDI", "KULLANILIYOR", "ALINDI" },
		new string[] { "FATTO", "GIORNO [X]", "POSSEDUTO", "IN USO", "POSSEDUTO" },
		new string[] { "FEITO", "DIA [X]", "COMPRADO", "EM USO", "COMPRADO" },
		new string[] { "FAIT", "JOUR [X]", "ACHETÉ", "UTILISÉ", "ACHETÉ" },
		new string[] { "ERLEDIGT", "TAG [X]", "GEKAUFT", "AKTIV", "GEKAUFT" },
		new string[] { "HECHO", "DÍA [X]", "COMPRADO", "EN USO", "COMPRADO" }
	};

	private int totalMushrooms;
	private int level;
	private int dayRecord;
	private int metersRecord;
	private int mushroomRecord;
	private string language;

	/// <summary>
	/// MissionList index held by each slot, and the next MissionList entry not yet given.
	/// </summary>
	private int[] missionItems = new int[3];
	private int nextMission;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		LoadPlayerPreferences();

		// One more start of the game.
		GameCount++;
		PlayerPrefs.SetInt("game-count", GameCount);
	}

	public int TotalMushrooms
	{
		get { return totalMushrooms; }
		set { totalMushrooms = value; PlayerPrefs.SetInt("total-mushrooms", value); }
	}

	public int Level
	{
		get { return level; }
		set { level = value; PlayerPrefs.SetInt("level", value); }
	}

	public int DayRecord
	{
		get { return dayRecord; }
		set { dayRecord = value; PlayerPrefs.SetInt("day-record", value); }
	}

	public int MetersRecord
	{
		get { return metersRecord; }
		set { metersRecord = value; PlayerPrefs.SetInt("meters-record", value); }
	}

	public int MushroomRecord
	{
		get { return mushroomRecord; }
		set { mushroomRecord = value; PlayerPrefs.SetInt("mushroom-record", value); }
	}

	public int GameCount { get; private set; }

	public void LoadPlayerPreferences()
	{
		totalMushrooms = PlayerPrefs.GetInt("total-mushrooms", 0);
		level = PlayerPrefs.GetInt("level", 0);
		dayRecord = PlayerPrefs.GetInt("day-record", 0);
		metersRecord = PlayerPrefs.GetInt("meters-record", 0);
		mushroomRecord = PlayerPrefs.GetInt("mushroom-record", 0);
		GameCount = PlayerPrefs.GetInt("game-count", 0);
		SetLanguage(PlayerPrefs.GetString("language", "EN"));
		// A fresh game wears the plain costume, the shops' "original".
		if(PlayerPrefs.GetString("active-costume") == "")
		{
			PlayerPrefs.SetString("active-costume", "original");
		}

		// The slots start with the first three entries of MissionList.
		nextMission = PlayerPrefs.GetInt("mission-next", 3);
		for(int i = 0; i < 3; i++)
		{
			SetMission(i, PlayerPrefs.GetInt("mission-" + i + "-item", i));
			activeMissions[i].temp = PlayerPrefs.GetInt("mission-" + i + "-temp", 0);
			activeMissions[i].hasDone = PlayerPrefs.GetInt("mission-" + i + "-done", 0);
			activeMissionsDone[i] = activeMissions[i].hasDone;
		}
	}

	#region Settings
	public bool GetSound()
	{
		return PlayerPrefs.GetInt("sound", 1) == 1;
	}

	public void SetSound(bool on)
	{
		PlayerPrefs.SetInt("sound", on ? 1 : 0);
	}

	public bool IsRated()
	{
		return PlayerPrefs.GetInt("rate-owned", 0) == 1;
	}

	public void ChangeLanguage(string code)
	{
		SetLanguage(code);
		PlayerPrefs.SetString("language", language);
	}

	public bool IsPlatformTutorialDone()
	{
		return PlayerPrefs.GetInt("platform-tutorial", 0) == 1;
	}

	public void donePlatformTutorial()
	{
		PlayerPrefs.SetInt("platform-tutorial", 1);
	}

	private void SetLanguage(string code)
	{
		int l = System.Array.IndexOf(languages, code);
		if(l == -1)
		{
			l = 0;
		}
		language = languages[l];

		lang = new string[26];
		for(int i = 0; i < lang.Length; i++)
		{
			lang[i] = "";
		}
		for(int i = 0; i < labelIndexes.Length; i++)
		{
			lang[labelIndexes[i]] = labels[l][i];
		}
	}
	#endregion

	#region Items
	public bool CheckAura() { return Owned("aura"); }
	public bool CheckCoffee() { return Owned("coffee"); }
	public bool CheckPill() { return Owned("pill"); }
	public bool CheckKey() { return Owned("key"); }
	public bool CheckMagnet() { return Owned("magnet"); }
	// The shops sell one holy item for both worlds.
	public bool CheckHolyPlatform() { return Owned("holy"); }
	public bool CheckHolyTrip() { return Owned("holy"); }

	public void AuraUsed() { PlayerPrefs.SetInt("aura-owned", 0); }
	public void CoffeeUsed() { PlayerPrefs.SetInt("coffee-owned", 0); }
	public void PillUsed() { PlayerPrefs.SetInt("pill-owned", 0); }
	public void KeyUsed() { PlayerPrefs.SetInt("key-owned", 0); }

	public void CoffeeGained() { PlayerPrefs.SetInt("coffee-owned", 1); }
	public void PillGained() { PlayerPrefs.SetInt("pill-owned", 1); }
	public void KeyGained() { PlayerPrefs.SetInt("key-owned", 1); }

	private bool Owned(string item)
	{
		return PlayerPrefs.GetInt(item + "-owned", 0) == 1;
	}
	#endregion

	#region Missions
	/// <summary>
	/// The slot holding CoreList mission id that is not done yet, else -1.
	/// </summary>
	public int FindMissionIndex(int id)
	{
		for(int i = 0; i < 3; i++)
		{
			if(activeMissions[i].mission.missionID == id && activeMissions[i].hasDone != 1)
			{
				return i;
			}
		}
		return -1;
	}

	public ActiveMission GetActiveMission(int index)
	{
		return activeMissions[index];
	}

	/// <summary>
	/// Adds amount to the slot's count, saves it and shows it on the scene's UIController.
	/// </summary>
	public int ChangeTemp(int index, int amount)
	{
		activeMissions[index].temp += amount;
		PlayerPrefs.SetInt("mission-" + index + "-temp", activeMissions[index].temp);

		GameObject.Find("UI Controller").GetComponent<UIController>().SetTemp(index);
		return activeMissions[index].temp;
	}

	/// <summary>
	/// Marks the slot holding mission id done, saves it and starts the scene UIController's pop-up.
	/// </summary>
	public void CompleteMission(int id)
	{
		int index = FindMissionIndex(id);
		if(index == -1)
		{
			return;
		}
		activeMissions[index].hasDone = 1;
		activeMissionsDone[index] = 1;
		PlayerPrefs.SetInt("mission-" + index + "-done", 1);

		UIController ui = GameObject.Find("UI Controller").GetComponent<UIController>();
		ui.StartCoroutine(ShowMissionComplete(ui, index, activeMissions[index]));
	}

	/// <summary>
	/// Plays the pop-up a frame later, once the level's Start methods have run: a mission may be
	/// completed while its level is still waking.
	/// </summary>
	private IEnumerator ShowMissionComplete(UIController ui, int index, ActiveMission am)
	{
		yield return null;
		ui.StartCoroutine(ui.ShowMissionComplete(index, am));
	}

	/// <summary>
	/// The slot's mission text in the chosen language, English when it has none, with [X] as its
	/// target count.
	/// </summary>
	public string GetMissionText(int index)
	{
		Mission.CoreMission m = activeMissions[index].mission;
		string text;
		switch(language)
		{
			case "TR": text = m.textTR; break;
			case "IT": text = m.textIT; break;
			case "PO": text = m.textPO; break;
			case "FR": text = m.textFR; break;
			case "DE": text = m.textDE; break;
			case "ES": text = m.textES; break;
			default: text = m.textEN; break;
		}
		if(text == null)
		{
			text = m.textEN;
		}
		return text.Replace("[X]", "" + activeMissions[index].number);
	}

	/// <summary>
	/// Puts the next MissionList entry not yet given into the slot, with a fresh count, and
	/// returns it. An entry whose mission another slot holds unfinished is passed over, as the
	/// callers find a slot by the mission's id. Once the list is used up it starts again from its first entry.
	/// </summary>
	public ActiveMission GetNewForCompleted(int index)
	{
		while(FindMissionIndex(Mission.MissionList[nextMission % Mission.MissionList.Length].mission.missionID) != -1)
		{
			nextMission++;
		}
		SetMission(index, nextMission % Mission.MissionList.Length);
		nextMission++;
		activeMissionsDone[index] = 0;

		PlayerPrefs.SetInt("mission-next", nextMission);
		PlayerPrefs.SetInt("mission-" + index + "-item", missionItems[index]);
		PlayerPrefs.SetInt("mission-" + index + "-temp", 0);
		PlayerPrefs.SetInt("mission-" + index + "-done", 0);
		return activeMissions[index];
	}

	private void SetMission(int index, int item)
	{
		Mission.MissionListItem listItem = Mission.MissionList[item];
		missionItems[index] = item;

		ActiveMission am = new ActiveMission();
		am.mission = listItem.mission;
		am.number = listItem.number;
		am.hasTemp = listItem.mission.hasTemp;
		activeMissions[index] = am;
	}
	#endregion
}
