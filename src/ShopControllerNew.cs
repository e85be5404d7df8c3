/*
 * Runs a shop screen with four horizontally scrolling item lists: costumes, tools, free-mushroom
 * rewards and paid mushroom packs. Awake builds each item's label from ownership flags stored in
 * PlayerPrefs, Start fades in and opens the tools list, and Update turns taps, swipes and keys
 * into list switches, item scrolling, purchases or a scene change. Every list child is named with
 * a dash and a 1-based number, which indexes the parallel cost and name arrays, while
 * activelistIndex tracks the centred item and feeds BuyAction. Free rewards are granted in
 * OnApplicationPause after the player returns, and paid packs are credited in a purchase callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopControllerNew : MonoBehaviour {

	/// <summary>
	/// Each cost array is parallel to its name array and indexed by the item number minus one, so
	/// "item-3" reads element 2.
	/// </summary>
	public int[] costumeCosts;
	public string[] costumeNames;

	public int[] toolsCost;
	public string[] toolNames;

	public int[] freeMushroomCosts;
	public string[] freeMushroomNames;

	public float[] getMushroomCosts;
	public string[] getMushroomNames;

	private UILabel totalMushrooms;

	public UISprite toolsButton;
	public UISprite costumesButton;
	public UISprite buyMushroomsButton;
	public UISprite getMushroomsButton;

	private UISprite activeButton;

	private GameObject activeList;

	/// <summary>
	/// 1-based position of the centred item in the active list; it is reset to 1 whenever a list is
	/// opened.
	/// </summary>
	private int activelistIndex = 1;
	private int activelistSize;

	private GameObject[] activeWidgets;

	private Vector3 hiddenPosition = new Vector3(0f, -1000f, 0f);

	public GameObject toolsList;
	public int toolListSize;

	public GameObject costumesList;
	public int costumesListSize;

	public GameObject freeMushroomList;
	public int freeMushroomListSize;

	public GameObject getMushroomList;
	public int getMushroomListSize;

	public int[] getMushroomEarnings;

	bool swipeStarted = false;
	float startX;
	float itemSwipeX;

	GameManager gm;
	Camera cam;
	GameObject loading;

	WhiteScreen whiteScreen;

	bool useMouse = false;
	/// <summary>
	/// Set while a list switch animates, so a second tap during the 0.6 s of tweens is ignored.
	/// </summary>
	bool listchanging = false;

	GameObject buySound;
	GameObject equipSound;
	GameObject notEnoughSound;
	GameObject buttonSound;

	/// <summary>
	/// Holds the real-time timestamp taken when a free-reward link is opened, then the elapsed time
	/// once the app resumes.
	/// </summary>
	float actionTime;
	bool onAction = false;

	/// <summary>
	/// Set only by the product-data callback; BuyAction refuses paid purchases until then.
	/// </summary>
	public bool IAPReady = false;

	#region In-App Purchasing

	private string androidDeveloperKey = "YOUR_ANDROID_PUBLIC_KEY";
	/// <summary>
	/// Order must match getMushroomEarnings and the paid list's item numbers, because BuyAction
	/// indexes all three with the same value.
	/// </summary>
	public string[] IAPids = new string[]
	{
		"ms_starter_pack",
		"ms_super_pack",
		"ms_mega_pack",
		"ms_ultra_pack"
	};

	#endregion
	void Awake()
	{
		if(GameObject.Find("GameManager") == null)
		{
			GameObject newGM = new GameObject();
			newGM.AddComponent<GameManager>();
			newGM.name = "GameManager";
		}

		Debug.Log("gamemanager awake");
		
		#region Init IAP

		// initialize the in-app purchasing system with our key
		IAP.init( androidDeveloperKey );
		// The product-data callback may arrive later than Awake finishes; until it does, IAPReady
		// stays false.
		IAP.requestProductData( IAPids, IAPids, ( List<IAPProduct> productList ) =>
		{
			Debug.Log("request return");

			Debug.Log("product list count:" + productList.Count);

			foreach(IAPProduct product in productList)
			{
				Debug.Log(product.productId);
			}

			Debug.Log("Product list received");
			IAPReady = true;

		} );

		#endregion

		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		cam = GameObject.Find("Camera").camera;

		whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();

		// Muting happens here rather than per sound, so every AudioSource in the scene stays
		// silent.
		if(!gm.GetSound())
		{
			AudioListener.pause = true;
			AudioListener.volume = 0f;
		}

		loading = GameObject.Find("Loading");

		loading.guiTexture.enabled = false;

		totalMushrooms = GameObject.Find("totalMushrooms").GetComponent<UILabel>();
		totalMushrooms.text = gm.TotalMushrooms + string.Empty;

		// Horizontal spacing between items; SwipeList moves the list by multiples of it.
		itemSwipeX = 600f;

		//Costumes
		foreach(Transform child in costumesList.transform)
		{
			// For a child named "item-4", Split('-')[1] is "4", giving ind 3. A name without a
			// dash or number makes this throw.
			int ind = int.Parse(child.gameObject.name.Split('-')[1]) - 1;

			// 0 shows the price; 1 and 2 replace it with localised text, hide the buy icon and
			// centre the label where the icon was.
			switch(CheckWithIndex(0, ind))
			{
				//not owned
				case 0:
					child.FindChild("cost").GetComponent<UILabel>().text = costumeCosts[ind] + string.Empty;
				break;

				//owned
				case 1:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(23);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
				break;

				//in use
				case 2:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(24);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
				break;
			}
		}

		//Tools
		foreach(Transform child in toolsList.transform)
		{
			int ind = int.Parse(child.gameObject.name.Split('-')[1]) - 1;

			switch(CheckWithIndex(1, ind))
			{
				//not owned
				case 0:
					child.FindChild("cost").GetComponent<UILabel>().text = toolsCost[ind] + string.Empty;
				break;

				//owned
				case 1:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(25);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
				break;
			}
		}

		//Free mushrooms
		foreach(Transform child in freeMushroomList.transform)
		{
			int ind = int.Parse(child.gameObject.name.Split('-')[1]) - 1;

			switch(CheckWithIndex(2, ind))
			{
				//not owned
				case 0:
					child.FindChild("cost").GetComponent<UILabel>().text = "+" + freeMushroomCosts[ind] + string.Empty;
				break;
				
				//owned
				case 1:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(25);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
				break;
			}
		}

		//Get mushrooms
		foreach(Transform child in getMushroomList.transform)
		{
			int ind = int.Parse(child.gameObject.name.Split('-')[1]) - 1;

			switch(CheckWithIndex(3, ind))
			{
				//not owned
				case 0:
					// Paid packs are always state 0, so their labels always show the price
					// followed by " $".
					child.FindChild("cost").GetComponent<UILabel>().text = getMushroomCosts[ind] + " $";
				break;
			}
		}

		// Kept off until Start, after the white fade has been running for half a second.
		cam.enabled = false;

		buySound = transform.Find("buySound").gameObject;
		equipSound = transform.Find("equipSound").gameObject;
		notEnoughSound = transform.Find("notEnoughSound").gameObject;
		buttonSound = transform.Find("buttonSound").gameObject;
	}

	/// <summary>
	/// Fades the white overlay out over 0.5 s, turns the camera on midway, then opens the tools
	/// list (1) after the fade ends.
	/// </summary>
	IEnumerator Start()
	{
		whiteScreen.DisableWhite(0.5f);

		yield return new WaitForSeconds(0.5f);

		cam.enabled = true;

		yield return new WaitForSeconds(0.5f);

		StartCoroutine(SetActiveList(1));
	}

	/// <summary>
	/// Slides the current list out, swaps every active-list field to the chosen one, highlights the
	/// first item and slides the new list in from above.
	/// </summary>
	IEnumerator SetActiveList(int list)
	{
		if(!listchanging)
		{
			listchanging = true;

			if(activeButton != null)
			{
				activeButton.spriteName = "bg";

			}


			if(activeList != null)
			{
				// Keeps the list's current x so it drops straight down instead of also snapping
				// sideways.
				Vector3 tmphiddenPosition = hiddenPosition;
				tmphiddenPosition.x = activeList.transform.localPosition.x;
				TweenPosition.Begin(activeList, 0.3f, tmphiddenPosition).method = UITweener.Method.EaseInOut;
				yield return new WaitForSeconds(0.3f);
			}

			buttonSound.audio.Play();

			switch (list)
			{
				//costumes
				case 0:
					activeButton = costumesButton;
					activeList = costumesList;
					activelistSize = costumesListSize;
					activelistIndex = 1;
					break;

				//tools
				case 1:
					activeButton = toolsButton;
					activeList = toolsList;
					activelistSize = toolListSize;
					activelistIndex = 1;
					break;

				//free
				case 2:
					activeButton = getMushroomsButton;
					activeList = freeMushroomList;
					activelistSize = freeMushroomListSize;
					activelistIndex = 1;
					break;

				//get
				case 3:
					activeButton = buyMushroomsButton;
					activeList = getMushroomList;
					activelistSize = getMushroomListSize;
					activelistIndex = 1;
					break;
			}

			// Index 0 matches activelistIndex 1 set just above, so the first item is lit and its
			// buy collider is the only one enabled.
			SetActiveItem(0);

			activeList.transform.localPosition = hiddenPosition * -1f;
			TweenPosition.Begin(activeList, 0.3f, Vector3.zero).method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds(0.3f);

			activeButton.spriteName = "active";

			listchanging = false;
		}
	}

	/// <summary>
	/// Dims every item but the one at the given 0-based index to 25% alpha and enables only that
	/// item's "buy" collider, so a raycast can hit only the centred item's buy button.
	/// </summary>
	void SetActiveItem(int index)
	{
		Color onColor = new Color(1f,1f,1f,1f);
		Color offColor = new Color(1f, 1f, 1f, 0.25f);
		Color tmp;

		foreach(Transform child in activeList.transform)
		{
			int ind = int.Parse(child.gameObject.name.Split('-')[1])-1;

			if(ind == index)
			{
				tmp = onColor;
			}
			else
			{
				tmp = offColor;
			}

			foreach(Transform ch in child)
			{
				ch.GetComponent<UIWidget>().color = tmp;

				if(ind == index && ch.name == "buy")
				{
					ch.collider.enabled = true;
				}
				else if(ind != index && ch.name == "buy")
				{
					ch.collider.enabled = false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Mouse mode handles clicks and arrow keys; the other branch handles touch and uses Escape
		// as a back button.
		if(useMouse)
		{
			if(Input.GetMouseButtonUp(0))
			{
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				if(Physics.Raycast(ray, out hit))
				{
					string target = hit.transform.name;

					if(target == "costumes-button")
					{
						StartCoroutine(SetActiveList(0));
					}
					else if(target == "tools-button")
					{
						StartCoroutine(SetActiveList(1));
					}
					else if(target == "free-mushrooms-button")
					{
						StartCoroutine(SetActiveList(2));
					}
					else if(target == "buy-mushrooms-button")
					{
						StartCoroutine(SetActiveList(3));
					}
					else if(target == "back-button")
					{
						// Back returns to scene 1 on the first game day and to scene 2 otherwise.
						if(gm.GameDay == 1)
						{
							StartCoroutine(LoadLevel(1));
						}
						else
						{
							StartCoroutine(LoadLevel(2));
						}
					}
					else if(target == "buy")
					{
						BuyAction();
					}

					// Any hit ends the frame's input handling, so keys are not read in the same
					// frame.
					return;
				}
			}

			if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				StartCoroutine(SwipeList(true));
			}
			else if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				StartCoroutine(SwipeList(false));
			}

			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(gm.GameDay == 1)
				{
					StartCoroutine(LoadLevel(1));
				}
				else
				{
					StartCoroutine(LoadLevel(2));
				}
			}

		}
		else
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(gm.GameDay == 1)
				{
					StartCoroutine(LoadLevel(1));
				}
				else
				{
					StartCoroutine(LoadLevel(2));
				}
			}

			//TOUCH
			if(Input.touchCount == 0)
			{
				return;
			}

			Touch touch = Input.touches[0];
			
			if(touch.phase == TouchPhase.Began)
			{
				swipeStarted = true;
				startX = touch.position.x;
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				swipeStarted = false;
				// A release more than 5 pixels from the start is a swipe, so a finger moving from
				// x 100 to 180 (diff 80) calls SwipeList(false) and shows the previous item;
				// anything within 5 pixels is a tap.
				float diff = touch.position.x - startX;
				if(diff > 5f)
				{
					StartCoroutine(SwipeList(false));
				}
				else if(diff < -5f)
				{
					StartCoroutine(SwipeList(true));
				}
				else
				{
					// no swipe happened
					// check if a button touched
					
					Ray ray = cam.ScreenPointToRay(touch.position);
					RaycastHit hit;
					
					if(Physics.Raycast(ray, out hit))
					{
						string target = hit.transform.name;

						if(target == "costumes-button")
						{
							StartCoroutine(SetActiveList(0));
						}
						else if(target == "tools-button")
						{
							StartCoroutine(SetActiveList(1));
						}
						else if(target == "free-mushrooms-button")
						{
							StartCoroutine(SetActiveList(2));
						}
						else if(target == "buy-mushrooms-button")
						{
							StartCoroutine(SetActiveList(3));
						}
						else if(target == "back-button")
						{
							if(gm.GameDay == 1)
							{
								StartCoroutine(LoadLevel(1));
							}
							else
							{
								StartCoroutine(LoadLevel(2));
							}
						}
						else if(target == "buy")
						{
							BuyAction();
						}
						
						return;
					}
				}
			}
			else if(touch.phase == TouchPhase.Moved && swipeStarted)
			{
				Vector3 tmp = activeList.transform.localPosition;
				// While dragging, the list follows at twice the finger's movement; SwipeList then
				// tweens it back to an exact item position.
				tmp.x += touch.deltaPosition.x * 2f;
				activeList.transform.localPosition = tmp;
			}
		}

		
	}

	/// <summary>
	/// Acts on the centred item (activelistIndex minus one) of whichever list is open, then
	/// refreshes the total label.
	/// </summary>
	void BuyAction()
	{
		if(activeList == costumesList)
		{
			int ind = activelistIndex - 1;

			switch(CheckWithIndex(0, ind))
			{
				//not owned
				case 0:
					// Buying a costume also equips it, so ArrangeCostumeLabels is needed to move
					// the in-use label.
					if(CheckMushrooms(costumeCosts[ind]))
					{
						gm.TotalMushrooms -= costumeCosts[ind];
						PlayerPrefs.SetInt(costumeNames[ind] + "-owned", 1);
						PlayerPrefs.SetString("active-costume", costumeNames[ind]);
						ArrangeCostumeLabels();
						buySound.audio.Play();
					}
					else
					{
						notEnoughSound.audio.Play();
					}
				break;

				//owned
				case 1:
					PlayerPrefs.SetString("active-costume", costumeNames[ind]);
					ArrangeCostumeLabels();
					equipSound.audio.Play();
				break;
				
				//in use
				case 2:
					// Tapping the costume already in use switches back to "original" instead.
					PlayerPrefs.SetString("active-costume", "original");
					ArrangeCostumeLabels();
					equipSound.audio.Play();
				break;
			}
		}
		else if(activeList == toolsList)
		{
			int ind = activelistIndex - 1;

			switch(CheckWithIndex(1, ind))
			{
				//not owned
				case 0:
					if(CheckMushrooms(toolsCost[ind]))
					{
						gm.TotalMushrooms -= toolsCost[ind];
						PlayerPrefs.SetInt(toolNames[ind] + "-owned", 1);
						
						// Only the bought item's label changes, so it is updated directly, using
						// activelistIndex to rebuild its "item-N" name.
						Transform child = toolsList.transform.FindChild("item-" + activelistIndex);
						child.FindChild("buy-icon").gameObject.SetActive(false);
						child.FindChild("cost").GetComponent<UILabel>().SetLocalText(25);
						ToCenter(child.FindChild("cost"));
						buySound.audio.Play();
					}
					else
					{
						notEnoughSound.audio.Play();
					}
				break;
				
				//owned
				case 1:
				return;
			}
		}
		else if(activeList == freeMushroomList)
		{
			int ind = activelistIndex - 1;

			switch(CheckWithIndex(2, ind))
			{
				//not owned
				case 0:
					// The reward is not given here; the timestamp is read in OnApplicationPause
					// when the player comes back.
					onAction = true;
					actionTime = Time.realtimeSinceStartup;
					if(ind == 0)
					{
						Application.OpenURL("market://details?id=net.solnozo.mushboom");
					}
					else if(ind == 1)
					{
						Application.OpenURL("http://www.facebook.com/mushboomgame");
					}
					else if(ind == 2)
					{
						Application.OpenURL("http://twitter.com/home?status=I'm%20trippin'%20with%20MUSHBOOM%20right%20now!%20Check%20it%20out!%0Ahttp://play.google.com/store/apps/details?id=net.solnozo.mushboom");
					}

				break;
				
				//owned
				case 1:
				return;
			}
		}
		else if(activeList == getMushroomList)
		{
			int index = activelistIndex - 1;

			#region BUY WITH IAP
			// Returns before the label refresh at the end, since nothing changed.
			if(!IAPReady)
			{
				return;
			}

			//buy selected item
			string productId = IAPids[index];
			// The callback may run after this method returns, so it credits the pack and refreshes
			// the label itself.
			IAP.purchaseConsumableProduct( productId, ( bool didSucceed ) =>
			{
				if( didSucceed )
				{
					Debug.Log("in-app-purchased");
					
					gm.TotalMushrooms += getMushroomEarnings[index];
					buySound.audio.Play();
					totalMushrooms.text = gm.TotalMushrooms + string.Empty;
				}
				
			} );
			#endregion
		}

		totalMushrooms.text = gm.TotalMushrooms + string.Empty;
	}

	public void OnApplicationPause(bool paused)
	{
		// Runs only on resume after a free-reward link was opened.
		if(!paused && onAction)
		{
			actionTime = Time.realtimeSinceStartup - actionTime;

			if(activeList == freeMushroomList)
			{
				int ind = activelistIndex - 1;

				switch(CheckWithIndex(2, ind))
				{
					//not owned
					case 0:

					// Cleared on this path whether or not enough time passed, so a short visit
					// needs a new tap to try again.
					onAction = false;

					if(actionTime > 7)
					{
						gm.TotalMushrooms += freeMushroomCosts[ind];
						PlayerPrefs.SetInt(freeMushroomNames[ind] + "-owned", 1);

						Transform child = freeMushroomList.transform.FindChild("item-" + activelistIndex);
						child.FindChild("buy-icon").gameObject.SetActive(false);
						child.FindChild("cost").GetComponent<UILabel>().SetLocalText(25);
						ToCenter(child.FindChild("cost"));
						buySound.audio.Play();

						totalMushrooms.text = gm.TotalMushrooms + string.Empty;
					}

					break;
					
					//owned
					case 1:
					break;			
				}
			}
		}
	}

	/// <summary>
	/// Repeats the costume pass from Awake so that equip changes move the owned and in-use labels.
	/// </summary>
	void ArrangeCostumeLabels()
	{
		//Costumes
		foreach(Transform child in costumesList.transform)
		{
			int ind = int.Parse(child.gameObject.name.Split('-')[1]) - 1;
			
			switch(CheckWithIndex(0, ind))
			{
				//not owned
				case 0:
					child.FindChild("cost").GetComponent<UILabel>().text = costumeCosts[ind] + string.Empty;
					break;
					
					//owned
				case 1:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(23);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
					break;
					
					//in use
				case 2:
					child.FindChild("cost").GetComponent<UILabel>().SetLocalText(24);
					child.FindChild("buy-icon").gameObject.SetActive(false);
					ToCenter(child.FindChild("cost"));
					break;
			}
		}
	}

	/// <summary>
	/// Moves the selection one step within 1..activelistSize and tweens the list so the item sits
	/// centred: index 3 with 600 spacing gives x -1200.
	/// </summary>
	IEnumerator SwipeList(bool goToRight)
	{
		if(goToRight)
		{
			if(activelistSize != activelistIndex)
			{
				activelistIndex++;
			}

			Vector3 nextPosition = activeList.transform.localPosition;
			nextPosition.x = -1f * itemSwipeX * (activelistIndex - 1);
			TweenPosition.Begin(activeList, 0.3f, nextPosition).method = UITweener.Method.EaseInOut;
		}
		else
		{
			if(activelistIndex != 1)
			{
				activelistIndex--;
			}

			Vector3 nextPosition = activeList.transform.localPosition;
			nextPosition.x = -1f * itemSwipeX * (activelistIndex - 1);
			TweenPosition.Begin(activeList, 0.3f, nextPosition).method = UITweener.Method.EaseInOut;
		}

		yield return new WaitForSeconds(0.3f);

		// Highlighting waits until the 0.3 s tween ends.
		SetActiveItem(activelistIndex - 1);
	}

	bool CheckMushrooms(int cost)
	{
		// Equal cost and total passes, so a purchase can bring the total to exactly zero.
		if(cost > gm.TotalMushrooms)
		{
			return false;
		}

		return true;
	}

	bool Check(string str)
	{
		// A flag stored as 1 under the name plus "-owned" marks ownership; a missing key reads as
		// 0, meaning not owned.
		if(PlayerPrefs.GetInt(str + "-owned") == 1)
			return true;
		
		return false;
	}

	void ToCenter(Transform go)
	{
		// Only x is reset, keeping the label's height and depth.
		Vector3 tmp = go.localPosition;
		go.localPosition = new Vector3(0f, tmp.y, tmp.z);
	}

	/// <summary>
	/// Returns 0 for not owned, 1 for owned, 2 for the costume in use, and -1 for an unknown list;
	/// paid packs (3) are always 0 since they can be bought again.
	/// </summary>
	int CheckWithIndex(int list, int index)
	{
		switch(list)
		{
			//costumes
			case 0:
				string active = PlayerPrefs.GetString("active-costume");
				// In-use is tested first, so a worn costume reports 2 even though it is also
				// owned.
				if(active == costumeNames[index])
				{
					return 2;
				}
				else if(Check(costumeNames[index]))
				{
					return 1;
				}
				else
				{
					return 0;
				}

			case 1:
				if(Check(toolNames[index]))
				{
					return 1;
				}
				else
				{
					return 0;
				}

			case 2:
				if(Check(freeMushroomNames[index]))
				{
					return 1;
				}
				else
				{
					return 0;
				}

			case 3:
				return 0;

			default:
				return -1;
		}
	}

	IEnumerator LoadLevel(int lvl)
	{
		// Restores normal time before the waits below, since WaitForSeconds uses scaled time.
		Time.timeScale = 1f;
		cam.enabled = false;

		whiteScreen.EnableWhite(0.1f);

		yield return new WaitForSeconds(0.1f);

		// Shows the loading image once the screen has gone white.
		loading.guiTexture.enabled = true;

		AsyncOperation async = Application.LoadLevelAsync(lvl);
		async.allowSceneActivation = false;
		
		while(async.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		async.allowSceneActivation = true;
	}
}
