using UnityEngine;
using System.Collections;

/// <summary>
/// One of the three mission slots: the CoreMission it stands for, its target count, its count so
/// far, and whether the mission counts and is done (1 = yes).
/// </summary>
public class ActiveMission {

	public Mission.CoreMission mission;
	public int number;
	public int temp;
	public int hasTemp;
	public int hasDone;
}
