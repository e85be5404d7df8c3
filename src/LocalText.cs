using UnityEngine;
using System.Collections;

/// <summary>
/// The game's localisation of labels: a label shows an entry of the chosen language's lang.
/// </summary>
public static class LocalText {

	public static void SetLocalText(this UILabel label, int index)
	{
		label.text = GameObject.Find("GameManager").GetComponent<GameManager>().lang[index];
	}
}
