/*
 * Runs a shop screen where the player spends mushrooms on costumes and tools, with ownership and
 * the equipped costume stored in PlayerPrefs. Awake looks up every UI object, fills in the price
 * labels and picks which buy, owned or equipped sprite each item shows from the saved flags. Start
 * then slides the panel in and opens the costumes tab. Update turns each mouse release into a
 * raycast and dispatches on the name of the hit object. Purchases go through a confirm panel:
 * ShowPanel records the chosen item in globalAction, and BuyAction later reads it to deduct the
 * cost, save the flag and update the sprites.
 */
using UnityEngine;
using System.Collections;

public class ShopController : MonoBehaviour {
	
	
	//	Costumes costs
	public int darthCostumeCost;
	/// <summary>
	/// Public cost fields are serialized by Unity, so each price comes from the inspector and is
	/// both shown on the item's label and compared against the mushroom total.
	/// </summary>
	public int hipsterCostumeCost;
	public int horseCostumeCost;
	public int punkCostumeCost;
		
	//	Tools costs
	public int auraToolCost;
	public int holyToolCost;
	public int keyToolCost;
	public int magnetToolCost;
	public int pillToolCost;
	public int coffeeToolCost;
	
	/// <summary>
	/// Shared mushroom wallet; CheckMushrooms reads TotalMushrooms and BuyAction subtracts from it.
	/// </summary>
	private GameManager gm;
	private UILabel totalMushrooms;
	
	private GameObject shopPanel;
	/// <summary>
	/// The shop panel is parked at (1024, 0, 0) in Awake, and PrepareShop tweens it from there to
	/// the origin.
	/// </summary>
	Vector3 hiddenPos = new Vector3(1024, 0, 0);
	
	private GameObject toolsPanel;
	private GameObject toolsButton;
	private GameObject toolsHeader;
	
	private GameObject costumesPanel;
	private GameObject costumesButton;
	private GameObject costumesHeader;
	
	private GameObject arrow_up;
	private GameObject arrow_down;
	
	//	Darth Costume
	private GameObject darthCost;
	private UISprite darthBuy;
	private UISprite darthOwned;
	private UISprite darthEquipped;
	
	//	Hipster Costume
	private GameObject hipsterCost;
	private UISprite hipsterBuy;
	private UISprite hipsterOwned;
	private UISprite hipsterEquipped;
	
	//	Horse Costume
	private GameObject horseCost;
	private UISprite horseBuy;
	private UISprite horseOwned;
	private UISprite horseEquipped;
	
	//	Punk Costume
	private GameObject punkCost;
	private UISprite punkBuy;
	private UISprite punkOwned;
	private UISprite punkEquipped;
	
	//	Aura Tool
	private GameObject auraCost;
	private GameObject auraBuy;
	private GameObject auraOwned;
	
	//	Coffee Tool
	private GameObject coffeeCost;
	private GameObject coffeeBuy;
	private GameObject coffeeOwned;

	//	Holy Tool
	private GameObject holyCost;
	private GameObject holyBuy;
	private GameObject holyOwned;

	//	Key Tool
	private GameObject keyCost;
	private GameObject keyBuy;
	private GameObject keyOwned;

	//	Magnet Tool
	private GameObject magnetCost;
	private GameObject magnetBuy;
	private GameObject magnetOwned;

	//	Pill Tool
	private GameObject pillCost;
	private GameObject pillBuy;
	private GameObject pillOwned;
	
	/// <summary>
	/// The confirm panel, its two buttons and its cost label are shown together by ShowPanel and
	/// hidden together by HidePanel.
	/// </summary>
	private GameObject confirmPanel;
	private GameObject confirmButtonRed;
	private GameObject confirmButtonGreen;
	private UILabel confirmCost;
	
	private Camera cam;
	private GameObject loading;
	
	/// <summary>
	/// Item key chosen by ShowPanel, such as "aura" or "darth"; BuyAction compares it against each
	/// key when the green button is pressed.
	/// </summary>
	private string globalAction;

	void Awake () {

		// GameObject.Find returns only active objects, so every reference in Awake is fetched
		// before anything is deactivated further down.
		cam = GameObject.Find("Camera").camera;
		
		// If no GameManager exists yet, one is created and named so that the Find just below
		// always succeeds.
		if(GameObject.Find("GameManager") == null) {
			GameObject g = new GameObject();
			g.AddComponent<GameManager>();
			g.name = "GameManager";
		}

		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		totalMushrooms = GameObject.Find("totalMushrooms").GetComponent<UILabel>();
		// The total label is set here and refreshed again only in BuyAction.
		totalMushrooms.text = gm.TotalMushrooms.ToString();
		
		shopPanel = GameObject.Find("PanelShop");
		// Awake runs before Start, so the panel is already parked when PrepareShop tweens it in.
		shopPanel.transform.localPosition = hiddenPos;
		
		toolsButton = GameObject.Find("tools-button");
		toolsButton.SetActive(false);
		
		toolsHeader = GameObject.Find("tools-header");
		toolsHeader.SetActive(false);
		
		costumesButton = GameObject.Find("costumes-button");
		costumesButton.SetActive(false);
		
		costumesHeader = GameObject.Find("costumes-header");
		costumesHeader.SetActive(false);
		
		arrow_down = GameObject.Find("arrow-down");
		arrow_down.SetActive(false);
		
		arrow_up = GameObject.Find("arrow-up");
		arrow_up.SetActive(false);
		
		//	Set darth costume values
		darthCost = GameObject.Find("darth-cost");
		// Each costume has three sprites, and the branches below leave exactly one visible: buy
		// when not owned, equipped when its key matches "active-costume", otherwise owned.
		darthBuy = GameObject.Find("darth-costume-buy").GetComponent<UISprite>();
		darthOwned = GameObject.Find("darth-costume-owned").GetComponent<UISprite>();
		darthEquipped = GameObject.Find("darth-costume-equipped").GetComponent<UISprite>();
		// The cost label's text is the inspector price, so changing darthCostumeCost changes both
		// the display and the charge.
		darthCost.GetComponent<UILabel>().text = darthCostumeCost.ToString();
		
		// Each "active-costume" value is written by EquipCostume, so the equipped state survives a
		// reload of this scene.
		if(Check("darth")) {
						
			if(PlayerPrefs.GetString("active-costume") == "darth") {
				
				darthBuy.SetActive(false);
				darthOwned.SetActive(false);
				darthEquipped.SetActive(true);
				
			} else {
				
				darthBuy.SetActive(false);
				darthOwned.SetActive(true);
				darthEquipped.SetActive(false);
				
			}
			
		} else {
			
			darthBuy.SetActive(true);
			darthOwned.SetActive(false);
			darthEquipped.SetActive(false);
			
		}
		//	Set hipster costume values
		hipsterCost = GameObject.Find("hipster-cost");
		hipsterBuy = GameObject.Find("hipster-costume-buy").GetComponent<UISprite>();
		hipsterOwned = GameObject.Find("hipster-costume-owned").GetComponent<UISprite>();
		hipsterEquipped = GameObject.Find("hipster-costume-equipped").GetComponent<UISprite>();
		hipsterCost.GetComponent<UILabel>().text = hipsterCostumeCost.ToString();
		
		if(Check("hipster")) {
						
			if(PlayerPrefs.GetString("active-costume") == "hipster") {
				
				hipsterBuy.SetActive(false);
				hipsterOwned.SetActive(false);
				hipsterEquipped.SetActive(true);
				
			} else {
				
				hipsterBuy.SetActive(false);
				hipsterOwned.SetActive(true);
				hipsterEquipped.SetActive(false);
				
			}
			
		} else {
			
			hipsterBuy.SetActive(true);
			hipsterOwned.SetActive(false);
			hipsterEquipped.SetActive(false);			
		}
		
		//	Set horse costume values
		horseCost = GameObject.Find("horse-cost");
		horseBuy = GameObject.Find("horse-costume-buy").GetComponent<UISprite>();
		horseOwned = GameObject.Find("horse-costume-owned").GetComponent<UISprite>();
		horseEquipped = GameObject.Find("horse-costume-equipped").GetComponent<UISprite>();
		horseCost.GetComponent<UILabel>().text = horseCostumeCost.ToString();
		
		if(Check("horse")) {
						
			if(PlayerPrefs.GetString("active-costume") == "horse") {
				
				horseBuy.SetActive(false);
				horseOwned.SetActive(false);
				horseEquipped.SetActive(true);
				
			} else {
				
				horseBuy.SetActive(false);
				horseOwned.SetActive(true);
				horseEquipped.SetActive(false);
				
			}
			
		} else {
			
			horseBuy.SetActive(true);
			horseOwned.SetActive(false);
			horseEquipped.SetActive(false);
			
		}
		
		//	Set punk costume values
		punkCost = GameObject.Find("punk-cost");
		punkBuy = GameObject.Find("punk-costume-buy").GetComponent<UISprite>();
		punkOwned = GameObject.Find("punk-costume-owned").GetComponent<UISprite>();
		punkEquipped = GameObject.Find("punk-costume-equipped").GetComponent<UISprite>();
		punkCost.GetComponent<UILabel>().text = punkCostumeCost.ToString();
		
		if(Check("punk")) {
						
			if(PlayerPrefs.GetString("active-costume") == "punk") {
				
				punkBuy.SetActive(false);
				punkOwned.SetActive(false);
				punkEquipped.SetActive(true);
				
			} else {
				
				punkBuy.SetActive(false);
				punkOwned.SetActive(true);
				punkEquipped.SetActive(false);
				
			}
			
		} else {
			
			punkBuy.SetActive(true);
			punkOwned.SetActive(false);
			punkEquipped.SetActive(false);
			
		}
		
		//	Set tool values
		
		auraCost = GameObject.Find("aura-cost");
		// Tools have only buy and owned sprites, because a tool is bought once and is never
		// equipped.
		auraBuy = GameObject.Find("aura-item-buy");
		auraOwned = GameObject.Find("aura-item-owned");
		auraCost.GetComponent<UILabel>().text = auraToolCost.ToString();
		
		if(Check("aura")) {
			
			auraBuy.SetActive(false);
			auraOwned.SetActive(true);
			
		} else {
			
			auraBuy.SetActive(true);
			auraOwned.SetActive(false);
			
		}
		
		coffeeCost = GameObject.Find("coffee-cost");
		coffeeBuy = GameObject.Find("coffee-item-buy");
		coffeeOwned = GameObject.Find("coffee-item-owned");
		coffeeCost.GetComponent<UILabel>().text = coffeeToolCost.ToString();
		
		if(Check("coffee")) {
			
			coffeeBuy.SetActive(false);
			coffeeOwned.SetActive(true);
			
		} else {
			
			coffeeBuy.SetActive(true);
			coffeeOwned.SetActive(false);
			
		}
		
		holyCost = GameObject.Find("holy-cost");
		holyBuy = GameObject.Find("holy-item-buy");
		holyOwned = GameObject.Find("holy-item-owned");
		holyCost.GetComponent<UILabel>().text = holyToolCost.ToString();
		
		if(Check("holy")) {
			
			holyBuy.SetActive(false);
			holyOwned.SetActive(true);
			
		} else {
			
			holyBuy.SetActive(true);
			holyOwned.SetActive(false);
			
		}
		
		keyCost = GameObject.Find("key-cost");
		keyBuy = GameObject.Find("key-item-buy");
		keyOwned = GameObject.Find("key-item-owned");
		keyCost.GetComponent<UILabel>().text = keyToolCost.ToString();
		
		if(Check("key")) {
			
			keyBuy.SetActive(false);
			keyOwned.SetActive(true);
			
		} else {
			
			keyBuy.SetActive(true);
			keyOwned.SetActive(false);
			
		}
		
		magnetCost = GameObject.Find("magnet-cost");
		magnetBuy = GameObject.Find("magnet-item-buy");
		magnetOwned = GameObject.Find("magnet-item-owned");
		magnetCost.GetComponent<UILabel>().text = magnetToolCost.ToString();
		
		if(Check("magnet")) {
			
			magnetBuy.SetActive(false);
			magnetOwned.SetActive(true);
			
		} else {
			
			magnetBuy.SetActive(true);
			magnetOwned.SetActive(false);
			
		}
		
		pillCost = GameObject.Find("pill-cost");
		pillBuy = GameObject.Find("pill-item-buy");
		pillOwned = GameObject.Find("pill-item-owned");
		pillCost.GetComponent<UILabel>().text = pillToolCost.ToString();
		
		if(Check("pill")) {
			
			pillBuy.SetActive(false);
			pillOwned.SetActive(true);
			
		} else {
			
			pillBuy.SetActive(true);
			pillOwned.SetActive(false);
			
		}
		
		// The tab panels and tab controls start inactive; SwitchPart in PrepareShop turns the
		// costumes side on.
		costumesPanel = GameObject.Find ("PanelCostumes");
		costumesPanel.SetActive(false);
		
		toolsPanel = GameObject.Find ("PanelTools");
		toolsPanel.SetActive(false);
		
		// The confirm panel starts hidden and is only shown by ShowPanel after a successful
		// mushroom check.
		confirmPanel = GameObject.Find("confirm-panel");
		confirmPanel.SetActive(false);
		
		confirmButtonGreen = GameObject.Find("confirm-green-button");
		confirmButtonGreen.SetActive(false);
		
		confirmButtonRed = GameObject.Find("confirm-red-button");
		confirmButtonRed.SetActive(false);
		
		confirmCost = GameObject.Find("confirm-cost").GetComponent<UILabel>();
		confirmCost.enabled = false;
		
	}
	
	/// <summary>
	/// Reads the "&lt;item&gt;-owned" flag; PlayerPrefs.GetInt returns 0 for a missing key, so an
	/// item that was never bought counts as not owned.
	/// </summary>
	private bool Check(string str) {
		
		if(PlayerPrefs.GetInt(str + "-owned") == 1) {
			return true;
		} else {
			return false;
		}
		
	}

	/// <summary>
	/// Start as a coroutine hides the loading texture, waits one second and then hands over to
	/// PrepareShop.
	/// </summary>
	IEnumerator Start () {

		loading = GameObject.Find("Loading");
		loading.guiTexture.enabled = false;
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine(PrepareShop());
	}


	IEnumerator PrepareShop () {
				
		// The tween runs for 0.3 s and the wait matches it, so the arrows and the tab appear only
		// after the panel has arrived.
		TweenPosition.Begin(shopPanel, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(0.3f);
		
		arrow_up.SetActive(true);
		arrow_down.SetActive(true);
		
		SwitchPart(true);

	}
	
	
	/// <summary>
	/// Toggles between the two tabs: the visible tab shows its header and the other tab's button,
	/// so the button for the active tab is never clickable.
	/// </summary>
	private void SwitchPart (bool isCostumes) {

		if(isCostumes) {
			
			toolsButton.SetActive(true);
			
			costumesHeader.SetActive(true);
			
			costumesButton.SetActive(false);
			toolsHeader.SetActive(false);
			
			costumesPanel.SetActive(true);
			toolsPanel.SetActive(false);
			
		} else {
			
			toolsButton.SetActive(false);
			
			costumesHeader.SetActive(false);
			
			costumesButton.SetActive(true);
			toolsHeader.SetActive(true);
			
			costumesPanel.SetActive(false);
			toolsPanel.SetActive(true);
			
		}
	
	}
	
	
	/// <summary>
	/// Clicks only register on objects with colliders, because Physics.Raycast tests colliders and
	/// the hit is identified by its transform name.
	/// </summary>
	void Update () {
		if(Input.GetMouseButtonUp(0)) {
			
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit)) {
				
				// Fixed names are handled first; any other name except "scroller" falls through to
				// executeButton, which parses item names.
				string button = hit.transform.name;
				
				if(button == "costumes-button") {
					
					SwitchPart(true);
					
				} else if(button == "tools-button") {
					
					SwitchPart(false);
					
				}  else if(button == "confirm-green-button") {
					
					BuyAction();
					
				}  else if(button == "confirm-red-button") {
					
					HidePanel();
					
				}  else if(button == "exit-button") {
					
					// Exit loads build index 1 when GameDay is 1 and index 2 otherwise.
					if(gm.GameDay == 1) {
						StartCoroutine(LoadLevel(1));
					} else {
						StartCoroutine(LoadLevel(2));
					}
					
				}  else if(button != "scroller") {
					
					executeButton(button);
					
				}
			}
		}
	}
	
	/// <summary>
	/// Disables the shop camera, waits half a second, shows the loading texture and then loads the
	/// requested scene by build index.
	/// </summary>
	public IEnumerator LoadLevel(int level) {
		
		cam.enabled = false;
		
		yield return new WaitForSeconds(0.5f);
		
		loading.guiTexture.enabled = true;
		
		Application.LoadLevel(level);
	}
	
	/// <summary>
	/// Parses names of the form "&lt;item&gt;-&lt;kind&gt;-&lt;state&gt;"; for example
	/// "hipster-costume-owned" splits into "hipster", "costume" and "owned", so split[0] picks the
	/// item and split[2] picks the action.
	/// </summary>
	void executeButton(string name) {
		
		string[] split = name.Split('-');
		
		// A tool's owned sprite is no button: a tool is bought once.
		if(name.EndsWith("-item-owned")) {
			return;
		}
		
		// For tools any remaining name that starts with the tool key opens the confirm panel, but
		// only when CheckMushrooms allows the cost.
		if(split[0] == "aura") {
						
			if(CheckMushrooms(auraToolCost)) {
				ShowPanel(auraToolCost, "aura");				
			}
			
		} else if(split[0] == "holy") {
			
			if(CheckMushrooms(holyToolCost)) {
				ShowPanel(holyToolCost, "holy");				
			}
			
		} else if(split[0] == "coffee") {
			
			if(CheckMushrooms(coffeeToolCost)) {
				ShowPanel(coffeeToolCost, "coffee");				
			}
			
		} else if(split[0] == "key") {

			if(CheckMushrooms(keyToolCost)) {
				ShowPanel(keyToolCost, "key");				
			}
			
		} else if(split[0] == "magnet") {
						
			if(CheckMushrooms(magnetToolCost)) {
				ShowPanel(magnetToolCost, "magnet");				
			}
			
		} else if(split[0] == "pill") {
						
			if(CheckMushrooms(pillToolCost)) {
				ShowPanel(pillToolCost, "pill");				
			}
			
		} else if(split[0] == "darth") {
			
			// A costume's state decides the action: "buy" asks to purchase, "owned" equips that
			// costume, and "equipped" switches back to "original".
			if(split[2] == "buy") {
				if(CheckMushrooms(darthCostumeCost)) {
					ShowPanel(darthCostumeCost, "darth");				
				}
			
			} else if(split[2] == "owned") {
				StartCoroutine(EquipCostume("darth"));
			} else if(split[2] == "equipped") {
				StartCoroutine(EquipCostume("original"));
			}
			
		} else if(split[0] == "hipster") {
			
			if(split[2] == "buy") {
				if(CheckMushrooms(hipsterCostumeCost)) {
					ShowPanel(hipsterCostumeCost, "hipster");
				}
			} else if(split[2] == "owned") {
				StartCoroutine(EquipCostume("hipster"));
			} else if(split[2] == "equipped") {
				StartCoroutine(EquipCostume("original"));
			}
			
		} else if(split[0] == "horse") {
			
			if(split[2] == "buy") {
				if(CheckMushrooms(horseCostumeCost)) {
					ShowPanel(horseCostumeCost, "horse");
				}
			} else if(split[2] == "owned") {
				StartCoroutine(EquipCostume("horse"));
			} else if(split[2] == "equipped") {
				StartCoroutine(EquipCostume("original"));
			}
			
		}  else if(split[0] == "punk") {
			
			if(split[2] == "buy") {
				if(CheckMushrooms(punkCostumeCost)) {
					ShowPanel(punkCostumeCost, "punk");
				}
			} else if(split[2] == "owned") {
				StartCoroutine(EquipCostume("punk"));
			} else if(split[2] == "equipped") {
				StartCoroutine(EquipCostume("original"));
			}
			
		}
	}
	
	/// <summary>
	/// Allows a purchase when the cost does not exceed the total; with 50 mushrooms a cost of 50
	/// passes and a cost of 51 fails.
	/// </summary>
	bool CheckMushrooms(int cost) {
		if(cost > gm.TotalMushrooms) {
			return false;
		} else {
			return true;
		}
	}
	
	/// <summary>
	/// Only prepares the confirmation; nothing is deducted until the green button runs BuyAction.
	/// </summary>
	void ShowPanel(int cost, string action) {
		
		confirmCost.enabled = true;
		confirmCost.text = cost.ToString();
		
		confirmButtonGreen.SetActive(true);
		confirmButtonRed.SetActive(true);
		
		confirmPanel.SetActive(true);
		
		// Kept after HidePanel, but the green button that leads to BuyAction is active only while
		// the panel is shown.
		globalAction = action;
	}
	
	void HidePanel() {
		
		confirmCost.enabled = false;
		
		confirmButtonGreen.SetActive(false);
		confirmButtonRed.SetActive(false);
		
		confirmPanel.SetActive(false);	
		
	}
	
	/// <summary>
	/// Resets every costume sprite in two passes, waits one physics step, marks the chosen costume
	/// equipped and saves the choice.
	/// </summary>
	IEnumerator EquipCostume(string name) {
		
		
		// The first pass hides all equipped sprites and shows the owned sprite of each costume
		// whose flag is set; for "darth-costume-owned" the key Check sees is "darth".
		foreach(Transform child in costumesPanel.transform.FindChild("sprite")) {
			
			if(child.name.Contains("equipped")) {
				
				child.GetComponent<UISprite>().SetActive(false);
				
			} else if(child.name.Contains("owned") & Check(child.name.Split('-')[0])) {
				
				child.GetComponent<UISprite>().SetActive(true);
				
			}
			
		}
		
		// Waits one fixed update between the reset pass and setting the new equipped sprite.
		yield return new WaitForFixedUpdate();
	
		// "original" matches none of the branches, so after the reset every owned costume simply
		// shows as owned, and the key is saved as is.
		if(name == "darth") {
			
			darthBuy.SetActive(false);
			darthOwned.SetActive(false);
			darthEquipped.SetActive(true);
			
		} else if(name == "hipster") {
			
			hipsterBuy.SetActive(false);
			hipsterOwned.SetActive(false);
			hipsterEquipped.SetActive(true);
			
		} else if(name == "horse") {
			
			horseBuy.SetActive(false);
			horseOwned.SetActive(false);
			horseEquipped.SetActive(true);
			
		} else if(name == "punk") {
			
			punkBuy.SetActive(false);
			punkOwned.SetActive(false);
			punkEquipped.SetActive(true);
			
		}
		
		// Awake compares this key with each costume name to restore the equipped sprite.
		PlayerPrefs.SetString("active-costume", name);
		
	}
	
	/// <summary>
	/// Finishes the purchase chosen in ShowPanel: deducts the cost, sets the "-owned" flag, swaps
	/// buy for owned and, for costumes, equips the item straight away.
	/// </summary>
	void BuyAction() {
		
		if(globalAction == "aura") {
			
			// Subtraction happens without a new check, relying on the CheckMushrooms call made
			// before the panel opened; with 120 mushrooms and a cost of 100 the total becomes 20.
			gm.TotalMushrooms -= auraToolCost;
			PlayerPrefs.SetInt("aura-owned", 1);
			
			auraBuy.SetActive(false);
			auraOwned.SetActive(true);
			
		} else if(globalAction == "coffee") {
			
			gm.TotalMushrooms -= coffeeToolCost;
			PlayerPrefs.SetInt("coffee-owned", 1);
			
			coffeeBuy.SetActive(false);
			coffeeOwned.SetActive(true);
			
		} else if(globalAction == "holy") {
			
			gm.TotalMushrooms -= holyToolCost;
			PlayerPrefs.SetInt("holy-owned", 1);
			
			holyBuy.SetActive(false);
			holyOwned.SetActive(true);
			
		} else if(globalAction == "key") {
			
			gm.TotalMushrooms -= keyToolCost;
			PlayerPrefs.SetInt("key-owned", 1);
			
			keyBuy.SetActive(false);
			keyOwned.SetActive(true);
			
		} else if(globalAction == "magnet") {
			
			gm.TotalMushrooms -= magnetToolCost;
			PlayerPrefs.SetInt("magnet-owned", 1);
			
			magnetBuy.SetActive(false);
			magnetOwned.SetActive(true);
			
		} else if(globalAction == "pill") {
			
			gm.TotalMushrooms -= pillToolCost;
			PlayerPrefs.SetInt("pill-owned", 1);
			
			pillBuy.SetActive(false);
			pillOwned.SetActive(true);
			
		} else if(globalAction == "darth") {
			
			gm.TotalMushrooms -= darthCostumeCost;
			PlayerPrefs.SetInt("darth-owned", 1);
			
			darthBuy.SetActive(false);
			darthOwned.SetActive(true);
			
			// Equipping right after purchase hides the owned sprite that was just shown and shows
			// the equipped one.
			StartCoroutine(EquipCostume("darth"));
			
		} else if(globalAction == "hipster") {
			
			gm.TotalMushrooms -= hipsterCostumeCost;
			PlayerPrefs.SetInt("hipster-owned", 1);
			
			hipsterBuy.SetActive(false);
			hipsterOwned.SetActive(true);
			
			StartCoroutine(EquipCostume("hipster"));
			
		} else if(globalAction == "horse") {
			
			gm.TotalMushrooms -= horseCostumeCost;
			PlayerPrefs.SetInt("horse-owned", 1);
			
			horseBuy.SetActive(false);
			horseOwned.SetActive(true);
			
			StartCoroutine(EquipCostume("horse"));
			
		}  else if(globalAction == "punk") {
			
			gm.TotalMushrooms -= punkCostumeCost;
			PlayerPrefs.SetInt("punk-owned", 1);
			
			punkBuy.SetActive(false);
			punkOwned.SetActive(true);
			
			StartCoroutine(EquipCostume("punk"));
			
		}
		
		// Refreshes the total label after the deduction and then closes the confirm panel.
		totalMushrooms.text = gm.TotalMushrooms.ToString();
		
		HidePanel();
	}
}
