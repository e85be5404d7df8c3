/*
 * Runs one vault in the level. Its trigger registers the vault as the character's active vault and
 * counts progress on mission 12. OpenVault works only while the character is inside: it counts
 * mission 11, spends the key and rolls a random reward that flies to the camera.
 */
using UnityEngine;
using System.Collections;

public class PlatformVault : MonoBehaviour {
	public bool isTut;

	private GameObject pill;
	private GameObject coffee;
	private GameObject dreamCatcher;

	private GameObject door;
	private GameObject coinPack;

	private PlatformCharacter character;

	private bool isCharSeen = false;

	/// <summary>
	/// All rewards start hidden; OpenVault shows at most one of them.
	/// </summary>
	void Start () {
		character = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();

		pill = transform.FindChild ("pills").gameObject;
		pill.SetActive (false);
		coffee = transform.FindChild ("coffee").gameObject;
		coffee.SetActive (false);
		dreamCatcher = transform.FindChild ("dream_catcher").gameObject;
		dreamCatcher.SetActive (false);

		door = transform.FindChild ("vault_door").gameObject;
		coinPack = transform.FindChild ("coinPack").gameObject;
		coinPack.SetActive (false);
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Every entry by the object tagged "char" counts again towards mission 12.
	/// </summary>
	void OnTriggerEnter( Collider other )
	{
		string otherTag = other.gameObject.tag;
		if(otherTag == "char"){
			character.activeVault = gameObject;
			CharSeen ();
		}
	}

	void OnTriggerExit( Collider other )
	{
		string otherTag = other.gameObject.tag;
		if(otherTag == "char"){
			isCharSeen = false;
			character.activeVault = null;
		}
	}

	void CharSeen()
	{
		isCharSeen = true;
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		int index = gm.FindMissionIndex (12);
		if (index != -1) {
			ActiveMission am = gm.GetActiveMission (index);
			int temp = gm.ChangeTemp (index, 1);
			if (temp >= am.number) {
				gm.CompleteMission (12);
			}
		}
	}

	/// <summary>
	/// Does nothing when the character is not inside, apart from yielding once.
	/// </summary>
	public IEnumerator OpenVault()
	{
		if (!isCharSeen) {
			yield return new WaitForSeconds(0);
			yield break;
		}
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		PlatformUIController ui = GameObject.Find("UI Controller").GetComponent<PlatformUIController>();

		int index = gm.FindMissionIndex (11);
		if (index != -1) {
			ActiveMission am = gm.GetActiveMission (index);
			int temp = gm.ChangeTemp (index, 1);
			if (temp >= am.number) {
				gm.CompleteMission (11);
			}
		}
		ui.DisableKeyButton();
		gm.KeyUsed();

		// The roll is 0 to 100. 0–19 gives a pill, 30–49 coffee and 70–89 coins; the other 41
		// values give nothing, though the door still opens.
		int zar = Random.Range(0, 101);
		GameObject gift = null;

		if(isTut)
		{
			coinPack.SetActive (true);
			gift = coinPack;
			int amount = 250;
			gm.TotalMushrooms += amount;
		}
		else if (zar >= 0 && zar < 20) {
			pill.SetActive (true);
			gift = pill;
			gm.PillGained();
			ui.EnablePillButton();
		} else if (zar >= 30 && zar < 50) {
			coffee.SetActive (true);
			gift = coffee;
			gm.CoffeeGained();
			ui.EnableCoffeeButton();
		} else if (zar >= 70 && zar < 90) {
			coinPack.SetActive (true);
			gift = coinPack;
			// Between 1000 and 2500 mushrooms, in steps of 500.
			int amount = 500 * Random.Range(2, 6);
			gm.TotalMushrooms += amount;
		} 
		door.animation.Play ("vault_open");
		if (gift == null) {
			yield break;
		}
		yield return new WaitForSeconds (1.5f);
		// The gift is parented to the main camera and tweened to local (0, 0, 4), 4 units in front
		// of it, then hidden 2.5 s later.
		gift.transform.parent = GameObject.Find ("Main Camera").transform;
		TweenPosition.Begin (gift, 1.5f, new Vector3 (0f, 0f, 4f)).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds (2.5f);
		gift.SetActive (false);
	}
}
