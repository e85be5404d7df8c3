/*
 * Raises a shared static difficulty by one every ten seconds of level time.
 */
using UnityEngine;

public class TripGlobalDifficulty : MonoBehaviour {

	public static int difficulty;

	void Start () {
	
	}
	
	void Update () {

		difficulty = (int)Time.timeSinceLevelLoad / 10;
	}
}
