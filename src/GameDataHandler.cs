/*
 * Keeps player data (two counters, level statuses and owned shop items) in a plist-backed
 * Hashtable. Awake picks per-platform paths, copies the bundled defaults when no save exists, then
 * loads the save. Each setter edits the table and rewrites the whole file. While dontUse is true,
 * every method returns before touching files, and the getters return fixed values.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class GameDataHandler : MonoBehaviour
{
	private static Hashtable playerHash;
	
	private static string rawPlistFilePath;
	private static string plistFilePath;
	private static string plistFileName = "changelog.plist";
	
	private static bool dontUse = true;
	
	void Awake()
	{
		if (dontUse)
			return;
		
		// On iOS, defaults come from the bundle's Raw folder and saves go to persistent data. On
		// desktop, they come from StreamingAssets and saves go to a changelog folder. On Android,
		// no paths are set.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			rawPlistFilePath = Path.Combine (Application.dataPath, "Raw");
			plistFilePath = Application.persistentDataPath;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			return;
		}
		else
		{
			plistFilePath = Path.Combine (Application.dataPath, "changelog");
			rawPlistFilePath = Path.Combine (Application.dataPath, "StreamingAssets");
		}
		
		rawPlistFilePath = Path.Combine (rawPlistFilePath, plistFileName);
		plistFilePath = Path.Combine (plistFilePath, plistFileName);
		
		// A missing save is first created from the raw defaults, so the load below always reads an
		// existing file.
		if (!File.Exists (plistFilePath))
		{
			Debug.Log("default values loaded.");
			ReturnToDefaults();
		}
		
		playerHash = new Hashtable();
		PropertyListSerializer.LoadPlistFromFile (plistFilePath, playerHash);
	}
	
	public static void ReturnToDefaults()
	{
		if (dontUse)
			return;
		
		Hashtable defaults = new Hashtable();
		
		PropertyListSerializer.LoadPlistFromFile (rawPlistFilePath, defaults);
		PropertyListSerializer.SavePlistToFile (plistFilePath, defaults);
	}
	
	private static void SavePlayerOptions()
	{
		if(dontUse)
			return;
		
		if (Application.platform == RuntimePlatform.Android)
			return;
		
		PropertyListSerializer.SavePlistToFile (plistFilePath, playerHash);
	}
	

	public static void AddMorMantar(int count)
	{
		if (dontUse)
			return;
		
		if (Application.platform == RuntimePlatform.Android)
			return;
		
		// The cast unboxes the stored value, so a missing key makes it throw.
		playerHash["mor-mantar"] = (int)playerHash["mor-mantar"] + count;
		SavePlayerOptions();
	}
	
	public static int GetMorMantar()
	{
		if (dontUse)
			return 10;
		
		if (Application.platform == RuntimePlatform.Android)
			return 10;
		
		return (int)playerHash["mor-mantar"];
	}
	
	public static void AddKirmiziMantar(int count)
	{
		if (dontUse)
			return;
		
		if (Application.platform == RuntimePlatform.Android)
			return;
		
		playerHash["kirmizi-mantar"] = (int)playerHash["kirmizi-mantar"] + count;
		SavePlayerOptions();
	}
	
	public static int GetKirmiziMantar()
	{
		if (dontUse)
			return 1000;
		
		if (Application.platform == RuntimePlatform.Android)
			return 2000;
		
		return (int)playerHash["kirmizi-mantar"];
	}

	public static void SetLevelStatus(int level, int status)
	{
		if(dontUse)
			return;
		
		if (Application.platform == RuntimePlatform.Android)
			return;		
		
		Hashtable table = (Hashtable)playerHash["levels"];
		// Level keys are strings, so level 3 is stored under "3".
		table[level+""] = status;
		
		SavePlayerOptions();
	}
	
	public static int GetLevelStatus(int level)
	{
		if(dontUse)
			return 3;
		
		if (Application.platform == RuntimePlatform.Android)
			return UnityEngine.Random.Range(0,4);		
		
		Hashtable table = (Hashtable)playerHash["levels"];
		return (int)table[level+""];
	}
		
	public static bool IsShopItemOwned(string itemName)
	{
		if (dontUse)
			return true;
		
		if (Application.platform == RuntimePlatform.Android)
			return true;
		
		// Any nonzero value counts as owned; ShopItemPurchased stores 1.
		int v = (int)playerHash[itemName];
		return v == 0 ? false : true;
	}
	
	public static void ShopItemPurchased(string itemname)
	{
		if(dontUse)
			return;
		
		if (Application.platform == RuntimePlatform.Android)
			return;		
		
		playerHash[itemname] = 1;
		SavePlayerOptions();
	}
	
	public static bool IsUsed()
	{
		return !dontUse;
	}
}
