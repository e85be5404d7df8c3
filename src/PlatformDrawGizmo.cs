/*
 * Shows a named icon at this object's position in the editor scene view.
 */
using UnityEngine;

public class PlatformDrawGizmo : MonoBehaviour {

	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "mor-mantar", true);
	}
}
