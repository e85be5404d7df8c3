/*
 * Moves the camera by rigidbody velocity so the character stays a fixed distance, charPos, left of
 * the view's centre. Awake sizes the view at the character's depth, places the level arranger's
 * start at the bottom edge and shows a white screen, which Start fades out after placing the
 * camera. Objects leaving the camera's trigger are destroyed.
 */
using UnityEngine;
using System.Collections;

public class D3TripCamera : MonoBehaviour {
	
	public Transform target;
	public D3TripCharacter character;
	private BlurEffect blur;
	
	private float gap;
	
	private Vector3 targetPos;
	
	private GameManager gm;
	private float charPos = 5;
	private WhiteScreen whiteScreen;
	
	void Awake()
	{
		Application.targetFrameRate = 60;
		
		if(GameObject.Find("GameManager") == null)
		{
			GameObject go = new GameObject();
			go.AddComponent<GameManager>();
			go.name = "GameManager";
		}
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		if(!gm.GetSound())
		{
			AudioListener.pause = true;
			AudioListener.volume = 0;
		}
		
		float distance = character.transform.position.z - transform.position.z;
		float frustumHeight = getFrustumHeight(distance);
		float frustumWidth = frustumHeight * camera.aspect;
		// The visible height is 2 × distance × tan(fov / 2); at a distance of 40 and a 60° field
		// of view, height is about 46.2, width at a 1.5 aspect is 69.3, so charPos is about 29.6.
		charPos = frustumWidth * 0.5f - 5;
		
		GameObject.Find("LevelArranger").GetComponent<D3LevelArranger>().startVector = new Vector3(0 , frustumHeight * -0.5f , 0);
		
		whiteScreen = GameObject.Find("WhiteScreen").GetComponent<WhiteScreen>();
		whiteScreen.EnableWhite(0);
	}
	
	void Start () {
		target = character.transform.Find("Goblin/Fukko_Root_Control/Fukko_Up_Body_Control/Fukko_Hip_Control/Fukko_RootBone");
		setToOriginalPosition(true);
		
		whiteScreen.DisableWhite(1);
	}
	
	private float getFrustumHeight(float distance)
	{
		return 2.0f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
	}
	
	public IEnumerator TweenCharPos(float p)
	{
		float amount = 15;
		// Eases charPos from p + 15 toward p in 0.5 steps, one per frame, over 31 frames, then
		// sets it exactly to p.
		while(amount >= 0)
		{
			amount -= 0.5f;
			charPos = p + amount;
			yield return new WaitForEndOfFrame();
		}
		charPos = p;
	}
	
	private void setToOriginalPosition(bool onStart)
	{
		targetPos.z = -40;
		targetPos.x = target.position.x + charPos;
		if(onStart)
			targetPos.x += 5;
		transform.position = targetPos;
	}
	
	void LateUpdate()
	{
		if(character.isDead || target == null)
		{
			rigidbody.velocity = Vector3.zero;
			return;
		}
		
		gap = transform.position.x - target.position.x ;
		gap = Mathf.Floor(gap * 100) / 100;
		
		// Only a lead beyond charPos slows the camera: a 2.4 excess gives velocity speed − 2.4,
		// and a gap under charPos gives the plain character speed.
		gap -= charPos;

		gap = gap <= 0 ? 0 : gap;

		Vector3 tPos = Vector3.right * character.horizontalSpeed;
		tPos.x -= gap;
		rigidbody.velocity = tPos;
	}
	
	void OnTriggerExit(Collider other)
	{
		
		// The first three seconds are skipped so that nothing leaves the view and gets destroyed
		// while the camera settles.
		if(Time.timeSinceLevelLoad < 3f) return;
		
		if(other.transform.root.gameObject.tag == "char" || other.gameObject.tag == "tripBoss")
		{
			return;
		}
		
		if(target == null || character.isDead)	return;
		
		Destroy(other.gameObject);
	}
}
