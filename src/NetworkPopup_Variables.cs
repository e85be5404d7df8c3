using UnityEngine;
using System.Collections;

/// <summary>
/// Set once the cross-promotion popup has shown itself, so it opens by itself only once.
/// </summary>
public class NetworkPopup_Variables {

	public static bool didDisplayAd = false;
}
