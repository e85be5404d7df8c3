// Replaces the NGUI widget members the scripts use (UIWidget, UISprite, UILabel, UITexture,
// UIButtonMessage, UICamera). Nothing is drawn: each widget keeps its state for tests to read.
using UnityEngine;

/// <summary>Base of the drawn widgets: a tint colour and a material.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	Material mMaterial;

	/// <summary>The widget's own material, made on first use.</summary>
	public Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material();
			return mMaterial;
		}
	}
}

/// <summary>A widget drawn from an atlas sprite, named by spriteName.</summary>
public class UISprite : UIWidget
{
	public string spriteName;

	/// <summary>Sets the sprite's object active or inactive.</summary>
	public void SetActive(bool state)
	{
		gameObject.SetActive(state);
	}
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
	public string text = string.Empty;
}

/// <summary>A widget that shows its material's texture.</summary>
public class UITexture : UIWidget
{
}

/// <summary>On a click, while enabled, sends functionName to target (its own object when none is set).</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled) (target != null ? target : gameObject).SendMessage(functionName);
	}
}

/// <summary>The camera that feeds NGUI its mouse and touch input: a released button 0 or an ended
/// touch, where that input is used, sends OnClick to the object its ray hits there.</summary>
public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;

	void Update()
	{
		foreach (Touch t in Input.touches)
		{
			if (useTouch && t.phase == TouchPhase.Ended)
			{
				Click(t.position);
				return;
			}
		}
		if (useMouse && Input.GetMouseButtonUp(0)) Click(Input.mousePosition);
	}

	void Click(Vector3 screenPosition)
	{
		RaycastHit hit;
		if (Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit)) hit.collider.gameObject.SendMessage("OnClick");
	}
}
