/*
 * Checks GameManager's mission slots, temporary counts, saved preferences and language texts in a
 * minimal scene made by Host.Build. The scene holds a GameManager object and a "UI Controller"
 * whose RecordingUI records every call, and the tests read it through the static ui field. Each
 * test calls Host.Reset first, then Scene builds the objects and finds the GameManager by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameManagerTests
{
	// The scene's UIController, as the levels have one on "UI Controller": it records what GameManager asks of it.
	class RecordingUI : UIController
	{
		public List<int> temps = new List<int>();
		public List<int> completed = new List<int>();
		public List<ActiveMission> shown = new List<ActiveMission>();
		public override void SetTemp(int index) { temps.Add(index); }
		/// <summary>
		/// The body yields nothing, so it all runs on the coroutine's first step; it records the
		/// slot index and the very ActiveMission passed in, which the tests compare by reference.
		/// </summary>
		public override IEnumerator ShowMissionComplete(int index, ActiveMission am)
		{
			completed.Add(index); shown.Add(am);
			yield break;
		}
	}

	/// <summary>
	/// Each Scene call sets this again, so it always points at the UI of the most recently built
	/// scene.
	/// </summary>
	static RecordingUI ui;

	static GameManager Scene()
	{
		Host.Build(() =>
		{
			new GameObject("GameManager").AddComponent<GameManager>();
			ui = new GameObject("UI Controller").AddComponent<RecordingUI>();
		});
		// The GameManager is found by its object name, as the rest of the game would find it.
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	[Fact]
	public void FindMissionIndex_FindsTheActiveSlot_AndMinusOneOnceDoneOrNotActive()
	{
		Host.Reset();
		GameManager gm = Scene();
		// The slots start with MissionList 0..2: CoreList 0, 2 and 4.
		Assert.Equal(0, gm.FindMissionIndex(0));
		Assert.Equal(1, gm.FindMissionIndex(2));
		Assert.Equal(2, gm.FindMissionIndex(4));
		// Id 7 is in none of the three starting slots.
		Assert.Equal(-1, gm.FindMissionIndex(7));
		// Completing a mission takes it out of the search, though the slot still holds it until it
		// is replaced.
		gm.CompleteMission(2);
		Assert.Equal(-1, gm.FindMissionIndex(2));
	}

	[Fact]
	public void ChangeTempAndCompleteMission_ReachTheScenesUIController()
	{
		Host.Reset();
		GameManager gm = Scene();
		// ChangeTemp adds to the slot's temp and returns the sum: 0 + 1 = 1, then 1 + 2 = 3.
		Assert.Equal(1, gm.ChangeTemp(2, 1));
		Assert.Equal(3, gm.ChangeTemp(2, 2));
		Assert.Equal(3, gm.GetActiveMission(2).temp);
		// SetTemp is given the slot index, 2, once for each change.
		Assert.Equal(new[] { 2, 2 }, ui.temps);

		// CompleteMission takes the CoreList id 4 and marks its slot, 2, both in
		// activeMissionsDone and in that slot's hasDone.
		gm.CompleteMission(4);
		Assert.Equal(1, gm.activeMissionsDone[2]);
		Assert.Equal(1, gm.activeMissions[2].hasDone);
		// The completion display reaches the UI only after a frame has run.
		Host.Frame();
		Assert.Equal(new[] { 2 }, ui.completed);
		Assert.Same(gm.GetActiveMission(2), ui.shown[0]);
		Assert.Equal(0, gm.activeMissionsDone[0]);
	}

	[Fact]
	public void GetNewForCompleted_FollowsMissionListOrder()
	{
		Host.Reset();
		GameManager gm = Scene();
		gm.ChangeTemp(2, 1);
		gm.CompleteMission(4);
		gm.CompleteMission(0);

		// Slots 0 to 2 took MissionList entries 0 to 2, so the replacement for slot 2 is entry 3.
		// Its temp starts at 0 though slot 2 had 1, and its done flag is cleared, so
		// FindMissionIndex(4) finds slot 2 again.
		ActiveMission next = gm.GetNewForCompleted(2);
		Assert.Same(Mission.MissionList[3].mission, next.mission);
		Assert.Equal(3, next.number);
		Assert.Equal(1, next.hasTemp);
		Assert.Equal(0, next.temp);
		Assert.Equal(0, gm.activeMissionsDone[2]);
		Assert.Equal(2, gm.FindMissionIndex(4));

		// The next replacement takes entry 4. Entries are handed out in list order, whichever slot
		// asks.
		next = gm.GetNewForCompleted(0);
		Assert.Same(Mission.MissionList[4].mission, next.mission);
		Assert.Equal(30, next.number);
		Assert.Same(next, gm.GetActiveMission(0));
	}

	[Fact]
	public void AFreshGameManager_ReadsBackWhatWasSaved_AndDefaultsAfterAReset()
	{
		Host.Reset();
		GameManager gm = Scene();
		Assert.Equal(1, gm.GameCount);
		Assert.Equal(1, gm.GameDay);
		Assert.True(gm.ShowRate);
		Assert.True(gm.GetSound());
		Assert.False(gm.IsPlatformTutorialDone());
		gm.TotalMushrooms += 120;
		gm.Level = 4;
		gm.DayRecord = 6;
		gm.MetersRecord = 300;
		gm.MushroomRecord = 45;
		gm.SetSound(false);
		gm.ChangeLanguage("FR");
		gm.donePlatformTutorial();
		gm.ChangeTemp(1, 20);
		gm.CompleteMission(4);
		gm.GetNewForCompleted(2);
		gm.ChangeTemp(2, 2);
		gm.CompleteMission(0);

		// A second GameManager stands for the next start of the app and loads what the first one
		// saved.
		GameManager again = new GameObject("next start").AddComponent<GameManager>();
		Assert.Equal(2, again.GameCount);
		Assert.Equal(120, again.TotalMushrooms);
		Assert.Equal(4, again.Level);
		Assert.Equal(6, again.DayRecord);
		Assert.Equal(300, again.MetersRecord);
		Assert.Equal(45, again.MushroomRecord);
		Assert.False(again.GetSound());
		Assert.True(again.IsPlatformTutorialDone());
		Assert.Equal("FAIT", again.lang[11]);
		// Slot 0 was completed last and stays done. Slot 2 was completed and then replaced, so its
		// flag is back to 0.
		Assert.Equal(new[] { 1, 0, 0 }, again.activeMissionsDone);
		Assert.Equal(20, again.GetActiveMission(1).temp);
		Assert.Equal(2, again.GetActiveMission(2).temp);
		Assert.Equal(3, again.GetActiveMission(2).number);
		Assert.Same(Mission.MissionList[4].mission, again.GetNewForCompleted(0).mission);

		// The menu's reset: every saved value back to its default.
		PlayerPrefs.DeleteAll();
		// After the wipe the load gives the defaults. The game count reads 0 here, while a new
		// GameManager showed 1.
		again.LoadPlayerPreferences();
		Assert.Equal(0, again.TotalMushrooms);
		Assert.Equal(0, again.GameCount);
		Assert.True(again.GetSound());
		Assert.Equal("DONE", again.lang[11]);
		Assert.Equal(new[] { 0, 0, 0 }, again.activeMissionsDone);
		Assert.Equal(0, again.FindMissionIndex(0));
		Assert.Equal(0, again.GetActiveMission(1).temp);
	}

	[Fact]
	public void MissionTextsAndLabels_InTheChosenLanguage()
	{
		Host.Reset();
		GameManager gm = Scene();
		Assert.Equal("EAT 5 MUSHROOMS ON REAL WORLD", gm.GetMissionText(0));
		UILabel label = new GameObject("label").AddComponent<UILabel>();
		// SetLocalText takes a lang index: 24 gives "IN USE" in English.
		label.SetLocalText(24);
		Assert.Equal("IN USE", label.text);

		// Turkish changes the mission texts and what SetLocalText gives from then on, and the
		// choice is saved under "language".
		gm.ChangeLanguage("TR");
		Assert.Equal("GERÇEK DÜNYADA 5 MANTAR TOPLA", gm.GetMissionText(0));
		Assert.Equal("TRİP DÜNYASINDA 50 METRE KOŞ", gm.GetMissionText(1));
		label.SetLocalText(11);
		Assert.Equal("TAMAM", label.text);
		Assert.Equal("[X]. GÜN", gm.lang[12]);
		Assert.Equal("TR", PlayerPrefs.GetString("language"));
	}
}
