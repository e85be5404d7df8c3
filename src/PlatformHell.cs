/*
 * Destroys whatever enters its trigger. A gnome root bone removes the whole gnome hierarchy and
 * adds to mission 21's counter, and a Bip02 bone removes its hierarchy without counting.
 */
using UnityEngine;

public class PlatformHell : MonoBehaviour {
	GameManager gm;
	
	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter (Collider col) {
		if(col.gameObject.name == "FGnome_RootBone" || col.gameObject.name == "gnome_root") {
			Destroy(col.gameObject.transform.root.gameObject);
			
			int missionIndex = gm.FindMissionIndex(21);
			
			if (missionIndex != -1) {
				ActiveMission mission = gm.GetActiveMission(missionIndex);
				int tempValue = gm.ChangeTemp(missionIndex, 1);
				if(tempValue >= mission.number) {
					gm.CompleteMission(21);
				}
			}
		} else
		if(col.gameObject.name == "Bip02") {
			// Only the gnome root bones count toward mission 21; this root is removed without any
			// mission progress.
			Destroy(col.gameObject.transform.root.gameObject);
		}
	
		else
			Destroy(col.gameObject);
	}
}
