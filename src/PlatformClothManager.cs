using UnityEngine;

public class PlatformClothManager : MonoBehaviour {

	public GameObject[] goblins;
	
	void Awake()
	{
		string active=PlayerPrefs.GetString("active-costume","original");
		
		foreach(GameObject goblin in goblins)
		{
		    // Substring match, so every costume whose name contains the active one is kept; the
		    // kept one is renamed Goblin, which the character looks up by that name.
		    if(goblin.name.Contains(active))
			{
				goblin.name="Goblin";
			}else{
				goblin.SetActive(false);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
