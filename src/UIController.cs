/*
 * Abstract base declaring mission-complete display and SetTemp for UI controllers.
 */
using UnityEngine;
using System.Collections;

public abstract class UIController : MonoBehaviour {
    public abstract IEnumerator ShowMissionComplete(int index, ActiveMission am);
    public abstract void SetTemp(int index);
}
