/*
 * Shows the saved icon of the first ad as a UI button that reopens the popup on demand, with a
 * spinner rotating while the fetch runs. Static methods act on the instance set in Start and do
 * nothing before it exists; the controller stops the spinner and enables the icon.
 */
using MiniJSON;
using UnityEngine;

public class NetworkPopup_Icon : MonoBehaviour {
	public UITexture uiTexture;
	public UITexture spinnerTexture;
	public GameObject spinner;
	public UIButtonMessage uiButtonMessage;
	static bool isSpinning;
	static NetworkPopup_Icon instance = null;

	void Start () {
		instance = this;
		setTexture();
		setSpinning(false);
	}

	public static void setSpinning(bool shouldSpin) {
		if (instance == null) {
			return;
		}
		// Update reads this flag to rotate the spinner.
		isSpinning = shouldSpin;
		instance.spinner.active = shouldSpin;
	}

	public static void setActive(bool isActive) {
		if (instance == null) {
			return;
		}
		instance.uiTexture.enabled = isActive;
		instance.spinnerTexture.enabled = isActive;
		instance.uiButtonMessage.enabled = isActive;
		if (isActive)
		{
			instance.setTexture();
		}
	}

	void setTexture() {
		if (NetworkPopup_Controller.isIconReady()) {
			uiTexture.material.mainTexture = NetworkPopup_Controller.getIconTexture();
		} else {
			// With no saved icon, the texture and button are disabled.
			setActive (false);
		}
	}

	void Update() {
		if (isSpinning) {
			// Rotates 1000 degrees per second clockwise around z.
			spinner.transform.Rotate(new Vector3(0,0,-1000)*Time.deltaTime);
		}
	}

	void buttonClicked() {
		// Forcing skips the interval check; the spinner runs until the popup shows.
		NetworkPopup_Controller.displayPopup(true);
		setSpinning(true);
	}
}
