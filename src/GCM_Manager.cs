/*
 * Renames its object and keeps it across scene loads, asks an Android Java class to register at
 * start, and lazily caches a static string read from that class.
 */
using UnityEngine;

public class GCM_Manager : MonoBehaviour {
	
	private AndroidJavaClass clazz = null;
	public static string device_id = string.Empty;
	
	void Awake(){
		gameObject.name = "AndroidPush";
		DontDestroyOnLoad (this);
	}
	
	// Use this for initialization
	void Start () {
		clazz = new AndroidJavaClass("net.solnozo.tools.Main");
		clazz.CallStatic("register");		
	}

	public static string DeviceID(){
		// Cached after the first non-empty read, so later calls skip the Java lookup.
		if( device_id == string.Empty ){
			AndroidJavaClass jc = new AndroidJavaClass("net.solnozo.tools.Main");
			device_id = jc.GetStatic<string>("device_id");			
		}
		return device_id;
	}
}
