/*
 * Runs the player character in a platform level around a meter z. The meter drains every 0.1 s,
 * rises with collected coins and falls with hits. It ends the run with death at zero or sends the
 * character on a trip once it reaches fullMantarCount. Each frame Update checks ground and
 * obstacle rays, starts an automatic leap over low obstacles and turns the model toward direction.
 * OnTriggerEnter routes contacts by tag to pickups, hazards and mission counters kept in
 * GameManager. Awake finds the scene objects that Start and the later handlers rely on.
 */
using UnityEngine;
using System.Collections;

public class PlatformCharacter : MonoBehaviour {

	public float moveSpeed=7f;
	public float jumpForce = 20f;
	public bool isTut;
	private ParticleSystem blood;
	public Vector3 direction;
	private GameObject shockPlane;
	public Animation anim;
	public bool isDead;
	private PlatformUIController uiController;
	private PlatformController controller;
	public bool jumpDoubled;
	public bool firstJump;
	private bool bridgeAnim;
	private float distToGround;
	public bool isGrounded;
	private bool obstacleRunning;
	private int groundLayer;
	private int obstacleLayer;
	private bool isCoffeeActive;
	/// <summary>
	/// Meter value, started at half of fullMantarCount in Start and redrawn by updateBars.
	/// </summary>
	public float z;
	/// <summary>
	/// Remembers instance IDs of collected coins so a coin that fires its trigger twice counts
	/// once. Past 500 pickups the oldest IDs are overwritten.
	/// </summary>
	private int[] coinList=new int[500];
	private int mushIncrease=1;
	private int privateMushrooms;

	public Renderer mantarBar;
	
	public GameObject coinRigid; // these are coins spreading around when fukko gets hurt
	/// <summary>
	/// Also the write position into coinList, taken modulo its length.
	/// </summary>
	private int mantarIndex; // array index for keeping money
	public float dense=1f;
	
	public float fullMantarCount=50; // after this value, fukko is completely drugged and goes to trip.
	/// <summary>
	/// Set in Start to fullMantarCount/10*0.0125. With 50 that is 0.0625 per 0.1 s tick, or 0.625
	/// per second, so the starting 25 drains in 40 s with no pickups.
	/// </summary>
	public float drainAmount;
	
	public Material kafaMat; // skin material
	public Animation kafaAnim; // skin animation to indicate stress
	public Texture[] kafaTextures; // 5 kafa textures and 5 x_ky textures for blinking eyes
	private int kafa_index; // keep skin animation state
	/// <summary>
	/// One minus the meter fraction, written to the bar material's _Cutoff.
	/// </summary>
	private float emptiness; // empty bar
	private bool blinked; // blinking coroutine checker
	private GameManager gm;
	private RaycastHit hit;
	/// <summary>
	/// Set by obstacleCast when something on the ground mask is directly ahead.
	/// </summary>
	public bool isBlocked;
	private GameObject cam;
	
	public AudioClip walkCity;
	public AudioClip walkGrass;
	public AudioClip walkSnow;
	
	/// <summary>
	/// Key does nothing while this is null.
	/// </summary>
	public GameObject activeVault;
	
	private GameObject walkSound;
	private GameObject fallSound;
	private GameObject tripSound;
	private GameObject coffeeSound;
	private GameObject painSound;
	private GameObject jumpSound;
	private GameObject doubleJumpSound;
	private GameObject fallDownSound;
	private GameObject deathSound;
	private GameObject vaultSound;
	
	/// <summary>
	/// Cleared on every airborne frame in Update, so PlayAudio plays the fall sound at most once
	/// per stretch on the ground.
	/// </summary>
	private bool fallPlayed;
	
	public Material tripFukko;
	
	private CameraShake cameraShake;
	
	/// <summary>
	/// Shared by the enemy-hit coroutines so at most one such hit lands per 0.5 s window.
	/// </summary>
	private bool underAttack;
	
	private GameObject tears;
	
	
	void Awake()
	{
		// GameObject.Find returns null when the named object is absent, so these lookups throw if
		// the scene lacks them.
		gm=GameObject.Find("GameManager").GetComponent<GameManager>();
		uiController = GameObject.Find("UI Controller").GetComponent<PlatformUIController>();
		controller=GameObject.Find("Controller").GetComponent<PlatformController>();
		direction=Vector3.right;
		tears=transform.Find("tears").gameObject;
		tears.SetActive(false);
		// The obstacle mask is layer 14 only. The ground mask adds layer 16, so obstacles also
		// count as ground for IsGrounded and for blocking.
		obstacleLayer=1<<14;
		groundLayer=(1<<16)|(1<<14);
	}
	// Use this for initialization
	void Start () {
		// The magnet upgrade widens the pickup trigger's radius to 2.
		if(gm.CheckMagnet())
		{
			transform.FindChild("trig").gameObject.GetComponent<SphereCollider>().radius=2;
		}
		if(gm.CheckHolyPlatform())
		{
			// The holy-platform upgrade doubles each coin's worth, both in the mushroom total and
			// in the meter.
			mushIncrease=2;
		}
		// With sound turned off, all audio is paused and muted globally.
		if(!gm.GetSound())
		{
			AudioListener.pause=true;
			AudioListener.volume=0;
		}
		
		// Mission 3 is completed at start once GameDay reaches its target number.
		int i=gm.FindMissionIndex(3);
		if(i!=-1){
			ActiveMission am=gm.GetActiveMission(i);
			if(gm.GameDay >= am.number){
				gm.CompleteMission(3);
			}
		}
		// Half the physical collider's height, used as the base length of the ground ray.
		distToGround=GameObject.Find("Physical Collider").collider.bounds.extents.y;
		blood=transform.FindChild("Goblin/Fukko_Root_Control/Blood").GetComponent<ParticleSystem>();
		anim=GameObject.Find("Goblin").GetComponent<Animation>();
		cameraShake=GameObject.Find("Main Camera").GetComponent<CameraShake>();
		cam=GameObject.Find("Main Camera");
		anim["fukko_run"].speed=2f;
		anim["fukko_leap"].speed=1.5f;
		anim["trip_run"].speed=2f;
		anim["fukko_wakeup"].speed=.75f;
		drainAmount=fullMantarCount/10f*.0125f;
		z=fullMantarCount/2;
		updateBars(); // initialize bars
		SetRagdoll(false,Vector3.zero); // start animation based
		rigidbody.SetDensity(dense); // set mass of fukko
		// Runs NiceUpdate every 0.1 s from now on, apart from the frame rate.
		InvokeRepeating("NiceUpdate",0,0.1f);
		// mantar bar turn white
		mantarBar.material.SetColor("_Color",Color.white);
		walkSound=transform.Find("walkSound").gameObject;
		tripSound=transform.Find("tripSound").gameObject;
		painSound=transform.Find("painSound").gameObject;
		jumpSound=transform.Find("jumpSound").gameObject;
		doubleJumpSound=transform.Find("doubleJumpSound").gameObject;
		fallSound=transform.Find("fallSound").gameObject;
		coffeeSound=transform.Find("coffeeSound").gameObject;
		fallDownSound=transform.Find("fallDownSound").gameObject;
		deathSound=transform.Find("deathSound").gameObject;
		vaultSound=transform.Find("vaultSound").gameObject;
		
		SetWalkSound();
	}
	void SetWalkSound()
	{
		// City is checked before snow, so if both flags are set the city clip wins. The walk sound
		// object stays off until PlayAudio("walk", true).
		bool city=GameObject.Find("LevelArranger").GetComponent<PlatformLevelArranger>().city;
		bool snow=GameObject.Find("LevelArranger").GetComponent<PlatformLevelArranger>().snow;
		
		if(city)
		{
			walkSound.audio.clip=walkCity;
		}else if(snow)
		{
			walkSound.audio.clip=walkSnow;
		}else
		{
			walkSound.audio.clip=walkGrass;
		}
		walkSound.SetActive(false);
	}
	void NiceUpdate()
	{
		// While coffee is active, or SetController has turned the controller off, the meter does
		// not drain.
		if(!isCoffeeActive)
		{
			z-=drainAmount;
		}
		// shake the camera if the value is low
		if(z<fullMantarCount*.2 && !isDead)
		{
			cameraShake.StartShake();
		}else
		{
			cameraShake.StopShake();
		}
		
		if(z<fullMantarCount*.4 && !isDead)
		{
			tears.SetActive(true);
		}else
		{
			tears.SetActive(false);
		}
		
		updateBars();
	}
	// Update is called once per frame
	void Update () {
		// Once isDead is set, none of these checks run again.
		if(!isDead)
		{
			isGrounded=IsGrounded();
			obstacleCast();
			if(z<=0)
			{
				dieFromStress();
			}
			// drug overdose
			if(z>=fullMantarCount)
			{
				GoToTrip();
			}
			// Clearing jumpDoubled on the ground lets the next airborne stretch set it again.
			if(isGrounded)
			{
				jumpDoubled=false;
			}else
			{
				// The float pose is used only when no jump or roll is playing, no leap is running
				// and this is not the tutorial.
				if(!anim.IsPlaying("fukko_jump") && !anim.IsPlaying("fukko_roll") && !obstacleRunning && !isTut)
				{
					anim.CrossFade("fukko_float");
				}
				fallPlayed=false;
			}
			
			// rotate the character
			transform.FindChild("Goblin").rotation=Quaternion.Lerp(transform.FindChild("Goblin").rotation,Quaternion.LookRotation(direction),10*Time.deltaTime);
		}
	}
	
	/// <summary>
	/// The trip material is swapped in only for the original costume.
	/// </summary>
	void GoToTrip()
	{
		if(PlayerPrefs.GetString("active-costume")=="original")
			transform.FindChild("Goblin/Plane05").renderer.material=tripFukko;
		tripSound.audio.Play();
		StartCoroutine(uiController.GoToTrip());
	}
	
	void obstacleCast()
	{
		// A leap starts when an obstacle lies within 0.6 ahead at low height but nothing blocks
		// the upward diagonal ray of length 1. Returning skips the blocking check for that frame.
		if(!Physics.Raycast(transform.position+Vector3.up*.3f,Vector3.up+direction,1,obstacleLayer) && 
			Physics.Raycast(transform.position+Vector3.up*.2f,direction,.6f,obstacleLayer))
		{
			StartCoroutine(Obstacle());
			return;
		}else
		{
			// draw line for player to see the jump restriction
			Debug.DrawLine(transform.position-Vector3.up*.5f+direction*.4f,transform.position+Vector3.up*.9f+direction*.4f,Color.green);
		}
		// Blocked when a ground-mask collider is within 0.5 ahead near the feet, or crosses a
		// vertical segment 0.4 ahead that runs from 0.5 below to 0.9 above the origin.
		if(Physics.Raycast(transform.position-Vector3.up*.4f,direction,.5f,groundLayer) || 
			Physics.Linecast(transform.position-Vector3.up*.4f+direction*.4f,transform.position+Vector3.up*.9f+direction*.4f,groundLayer))
		{
			isBlocked=true;
		}else
		{
			isBlocked=false;
		}
	}
	
	void SpreadCoin(int c)
	{
		for(int i = 0 ; i < c ; i++){
			GameObject cn = Instantiate(coinRigid,transform.position,Quaternion.identity) as GameObject;
			// The int overload of Random.Range excludes its maximum, so each sideways push is a
			// whole number from -5 to 4, with an upward push of 15.
			cn.rigidbody.AddForce(new Vector3(Random.Range(-5,5),15,Random.Range(-5,5)),ForceMode.VelocityChange);
	    }
	}
	// jump over an obstacle if the character is in front of that with a proper distance
    public IEnumerator Obstacle() {
		// The flag stops overlapping leaps, since obstacleCast may start this coroutine every
		// frame. The body moves up 1.3 and forward 0.7 over 0.5 s while it is kinematic and the
		// collider and controller are off. All three are restored afterwards.
		if(!obstacleRunning){
			obstacleRunning=true;
			controller.isEnabled=false;
			rigidbody.isKinematic=true;
			GameObject.Find("Physical Collider").collider.enabled=false;
			anim.CrossFade("fukko_leap");
			Vector3 pos=transform.position+(Vector3.up*1.3f+direction*.7f);
			TweenPosition.Begin(gameObject,0.5f,pos);
			yield return new WaitForSeconds(.5f);
			GameObject.Find("Physical Collider").collider.enabled=true;
			controller.isEnabled=true;
			rigidbody.isKinematic=false;
			obstacleRunning=false;
		}
	}
   // when mantar is increased, fill the mantar jar and decrease it
	private IEnumerator animateBar() {
		// Eases the cutoff toward emptiness by a 5*deltaTime fraction of the gap on each frame.
		float currentBar = mantarBar.material.GetFloat("_Cutoff");
		while (currentBar != emptiness) {
			currentBar=Mathf.Lerp(currentBar,emptiness,5*Time.deltaTime);
			mantarBar.material.SetFloat("_Cutoff", currentBar);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Runs every 0.1 s. The face index comes from the lower half of the meter. With full 50 and
	/// z=10: 10/25=0.4, then 0.4/0.2=2, so the index is 5-2=3. At z=0 the index is 5, and at 25 or
	/// more it is 1. It is clamped to 1..5.
	/// </summary>
	void updateBars(){
		float b =z/fullMantarCount;
		// The floor of 0.001 keeps the cutoff just under 1 when the meter is empty or negative.
		emptiness=1-Mathf.Max(0.001f,b);
		mantarBar.material.SetFloat("_Cutoff",emptiness);
		if(z<fullMantarCount/2)
		{
			kafa_index=5-(int)((z/(fullMantarCount/2))/.2f);
		}else
		{
			kafa_index=1;
		}
		kafa_index=Mathf.Max(kafa_index,1);
		kafa_index=Mathf.Min(kafa_index,5);
		kafaAnim.CrossFade("kafa_"+kafa_index);
		StartCoroutine(StartBlink(kafa_index-1));
	}
	
	/// <summary>
	/// Faces 0 to 2 blink: the open texture shows for 1.0 to 1.9 s, then texture ki+5 shows for 0.1
	/// s up to ((ki+1)*5-1)*0.1 s. The blinked flag makes the calls that updateBars starts every
	/// 0.1 s do nothing during a blink. Faces 3 and 4 just set their texture and clear the flag.
	/// </summary>
	IEnumerator StartBlink(int ki) {
		if(ki<3)
		{
			if(!blinked){
				blinked=true;						
				kafaMat.mainTexture = kafaTextures[ki];
				yield return new WaitForSeconds(.1f*Random.Range(10,20));
				
				kafaMat.mainTexture = kafaTextures[ki+5] ;
				yield return new WaitForSeconds(.1f*Random.Range(1, (ki+1)*5)) ;
				
				blinked=false;
			}
		}else
		{
			blinked=false;
			kafaMat.mainTexture = kafaTextures[ki];
			yield return new WaitForSeconds(0f);
		}
		
	}
	
	
	public bool IsGrounded(){
		// Because obstacles are on the ground mask, standing on one counts as grounded.
		return Physics.Raycast(transform.position, -Vector3.up, distToGround + .1f,groundLayer);
	}
	// drink coffee to reduce drug power
	public IEnumerator Coffee()
	{
		// Each coffee adds one to the mission 10 counter. isCoffeeActive is also written by
		// SetController, so whichever runs last decides whether draining is paused.
		gm.CoffeeUsed();
		
		int ind=gm.FindMissionIndex(10);
		coffeeSound.audio.Play();
		if(ind!=-1)
		{
			ActiveMission am=gm.GetActiveMission(ind);
			int temp=gm.ChangeTemp(ind,1);
			// level is completed
			if(temp>=am.number)
			{
				gm.CompleteMission(10);
			}
		}
		
		isCoffeeActive=true;
		mantarBar.material.SetColor("_Color",new Color(.5f,.3f,0,1));
		
		yield return new WaitForSeconds(30f);// coffee is effective for 30 seconds
		mantarBar.material.SetColor("_Color",Color.white);
		isCoffeeActive=false;
	}
	// eat pill, go to trip
	public IEnumerator Pill()
	{
		// Counts toward mission 13 and starts the trip whatever the meter reads.
		gm.PillUsed();
		int ind=gm.FindMissionIndex(13);
		if(ind!=-1)
		{
			// check level
			ActiveMission am=gm.GetActiveMission(ind);
			int temp=gm.ChangeTemp(ind,1);
			if(temp>=am.number)
			{
				gm.CompleteMission(13);
			}
		}
		GoToTrip();
		yield return new WaitForSeconds(0);
	}
	
	public IEnumerator Key()
	{
		// With no vault in range, no key is spent.
		if(activeVault==null)
		{
			yield break;
		}
		gm.KeyUsed();
		StartCoroutine(activeVault.GetComponent<PlatformVault>().OpenVault());
		vaultSound.audio.Play();
		yield return new WaitForSeconds(.1f);
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if(isDead)
		{
			return;
		}
		if(isTut)
		{
			// Tutorial triggers are named tut_<number>. int.Parse throws if the second part is not
			// a number. The tag switch below still runs afterwards.
			string t=other.gameObject.name;
			if(t.StartsWith("tut_"))
			{
				int ind=int.Parse(t.Split('_')[1]);
				StartCoroutine(GameObject.Find("Tutorial").GetComponent<PlatformTutorial>().ActivateTut(ind,true));
			}
		}
		
		switch (other.gameObject.tag)
		{
			// A fall into this zone kills at once, without a ragdoll.
			case "hell":
			fallDownSound.audio.Play();
				die();
				break;
			// Matched with no effect.
			case "bridge":
				break;
			case "coin":
				StartCoroutine(coin(other.gameObject));
				break;
			case "platformYeti":
				// yeti left eye trigger
				StartCoroutine(dieFromYeti(other.transform.root.gameObject));
				break;
			case "breakTheIce":
				StartCoroutine(breakTheIce(other.gameObject));
				break;
			case "platformGnome":
				// Melee and flying gnomes pass the trigger's root object. The axe passes the
				// trigger object itself, which is destroyed. The roller passes the trigger's
				// grandparent.
				StartCoroutine(dieFromGnomeMelee(other.transform.root.gameObject));
				break;
			case "platformGnomeAxe":
				StartCoroutine(dieFromGnomeRanged(other.transform.gameObject));
				break;
			case "platformGnomeFlying":
				StartCoroutine(dieFromGnomeFlying(other.transform.root.gameObject));
				break;
			case "snowman":
				snowmanTrigger();
				break;
			case "missile":
				dieMissile();
				break;
			case "platformRoller":
				StartCoroutine(dieRoller(other.transform.parent.parent.gameObject));
				break;
			case "barrel":
				dieBarrel();
				break;
			case "platformKey":
				StartCoroutine(keyGained(other.gameObject));
				break;
		}
	}
	
	IEnumerator keyGained(GameObject gift)
	{
		// Reparented under the camera, so the tween target (0,0,2) is in camera-local space.
		gift.transform.parent=GameObject.Find("Main Camera").transform;
		
		TweenPosition.Begin(gift, 1.5f, new Vector3(0, 0, 2)).method = UITweener.Method.EaseInOut;
		gm.KeyGained();
		uiController.EnableKeyButton();
		yield return new WaitForSeconds(1.5f);
		gift.SetActive(false);
	}
	
	void dieBarrel()
	{
		if(!isDead)
		{
			// Has no underAttack guard, so every barrel contact hurts. It knocks the body back
			// against direction.
			rigidbody.AddForce(direction*-10,ForceMode.VelocityChange);
			BloodPlay();	
			StartCoroutine(AnimateZ(-1f));
			SpreadCoin(2);
		}
	}
	IEnumerator dieRoller(GameObject go)
	{
		if(!isDead && !underAttack){
			underAttack=true;
			// Knocked along the roller's own direction.
			rigidbody.AddForce(go.GetComponent<PlatformRoller>().direction*10,ForceMode.VelocityChange);
			BloodPlay();	
			StartCoroutine(AnimateZ(-1f));
			SpreadCoin(1);
			yield return new WaitForSeconds(.5f);
			underAttack=false;
		}
	}
	
	void dieMissile()
	{
		if(!isDead){
			BloodPlay();	
			StartCoroutine(AnimateZ(-1.5f));
			SpreadCoin(1);
		}
		
	}
	
	// snowman avoided
	void snowmanTrigger()
	{
		// Each snowman trigger adds one toward mission 17.
		int ind=gm.FindMissionIndex(17);
		if(ind!=-1)
		{
			ActiveMission am=gm.GetActiveMission(ind);
			int temp=gm.ChangeTemp(ind,1);
			// level is completed
			if(temp>=am.number)
			{
				gm.CompleteMission(17);
			}
		}
	}
	
	public void JumpFromEnemy()
	{
		// Keeps horizontal velocity and sets vertical speed to 1.2 times jumpForce, which is 24
		// with the default 20.
		Vector3 temp=rigidbody.velocity;
		temp.y=jumpForce*1.2f;
		rigidbody.velocity=temp;
	}
	
	IEnumerator breakTheIce(GameObject go)
	{
		// The trigger is turned off first so the same ice can't restart this. After 0.75 s the
		// Cube child's collider is turned off and the animation plays. The object is destroyed 1.5
		// s later and mission 16 is counted.
		go.collider.enabled=false;
		yield return new WaitForSeconds(.75f);
		
		go.transform.Find("Cube").collider.enabled=false;
		go.animation.Play();
		go.collider.enabled=false;
		yield return new WaitForSeconds(1.5f);
		Destroy(go);
		int ind=gm.FindMissionIndex(16);
		if(ind!=-1)
		{
			ActiveMission am=gm.GetActiveMission(ind);
			int temp=gm.ChangeTemp(ind,1);
			// level is completed
			if(temp>=am.number)
			{
				gm.CompleteMission(16);
			}
		}
	}
	
	void dieFromStress()
	{
		if(!isDead)
		{
			deathSound.audio.Play();
			walkSound.SetActive(false);
			// Switches to the ragdoll before die stops the animation.
			SetRagdoll(true,new Vector3(0,10,10));
			die();
		}
	}
	
	IEnumerator dieFromGnomeFlying(GameObject gnome)
	{
		if(!isDead && !underAttack){
			underAttack=true;
			BloodPlay();	
			StartCoroutine(AnimateZ(-.5f));
			SpreadCoin(1);
			yield return new WaitForSeconds(.5f);
			underAttack=false;
		}
	}
	
	IEnumerator dieFromGnomeRanged(GameObject axe)
	{
		// Each axe hit counts toward mission 19 before the meter loses 2.
		if(!isDead & !underAttack){
			int ind=gm.FindMissionIndex(19);
			if(ind!=-1)
			{
				ActiveMission am=gm.GetActiveMission(ind);
				int temp=gm.ChangeTemp(ind,1);
				// level is completed
				if(temp>=am.number)
				{
					gm.CompleteMission(19);
				}
			}
			underAttack=true;
			if(axe!=null)
			{
				Destroy(axe);
			}
			BloodPlay();
			StartCoroutine(AnimateZ(-2f));
			SpreadCoin(2);
			yield return new WaitForSeconds(.5f);
			underAttack=false;
		}
	}
	
	public IEnumerator dieFromYeti(GameObject y)
		{
		if(!isDead & !underAttack){
			underAttack=true;
			PlatformYeti yeti=y.GetComponent<PlatformYeti>();
			// A contact hurts only while the yeti is attacking, but underAttack still blocks other
			// hits for 0.5 s.
			if(yeti.attacking){
				BloodPlay();
				SpreadCoin(3);
				StartCoroutine(AnimateZ(-3f));
			}
			yield return new WaitForSeconds(.5f);
			underAttack=false;
		}
	}
	
	public IEnumerator dieFromGnomeMelee(GameObject gnome)
	{
		if(!isDead & !underAttack){
			underAttack=true;
			PlatformGnomeMelee g=gnome.GetComponent<PlatformGnomeMelee>();
			if(g.attacking){
				BloodPlay();
				StartCoroutine(AnimateZ(-3f));
				SpreadCoin(2);
			}
			yield return new WaitForSeconds(.5f);
			underAttack=false;
		}
	}
	
	void BloodPlay()
	{
		painSound.audio.Play();
		// GetComponentsInChildren includes the Blood object's own system, so every layer of the
		// effect plays.
		ParticleSystem[] blods=blood.transform.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem b in blods){
			b.Play();
		}
	}
	
	/// <summary>
	/// Two tweens: 1.5 units along the old direction at bridge height in 0.2 s, then 3 units along
	/// the new direction in 0.3 s. The new direction swaps dir's x and z, so (1,0,0) becomes
	/// (0,0,1).
	/// </summary>
	IEnumerator bridge(Vector3 dir,float bridgeHeight)
	{
		if(!bridgeAnim)
		{
			rigidbody.velocity=Vector3.zero;
			bridgeAnim=true;
			controller.isEnabled=false;
			controller.swipe();
			Vector3 next=transform.position+direction*1.5f;
			next.y=bridgeHeight;
			TweenPosition.Begin(gameObject,.2f,next);
			
			yield return new WaitForSeconds(.2f);
			direction=new Vector3(dir.z,0,dir.x);
			next=transform.position+direction*3;
			next.y=bridgeHeight;
			TweenPosition.Begin(gameObject,.3f,next);
			yield return new WaitForSeconds(.3f);
			controller.isEnabled=true;
			bridgeAnim=false;
		}
	}
	
	public void die()
	{
		// Runs only once. Later calls do nothing, so the lose menu opens once.
		if(!isDead){
			walkSound.SetActive(false);
			anim.Stop();
			isDead=true;
			StartCoroutine(uiController.loseMenu());
		}
	}
	
	public void PlayAudio(string name,bool doLoop)
	{
		// Names other than walk, jump, fall and doubleJump are ignored.
		if(name=="walk")
		{
			if(doLoop)
			{walkSound.SetActive(true);
			}else
			{
				walkSound.SetActive(false);
			}
		}else if(name=="jump"){
			jumpSound.audio.Play();
		}else if(name=="fall"){
			if(!fallPlayed)
			{
				fallSound.audio.Play();
				fallPlayed=true;
			}else
			{
				audio.loop=false;
			}
		}else if(name=="doubleJump")
		{
			doubleJumpSound.audio.Play();
		}
	}

	public void dieSpike()
	{
		BloodPlay();
		SpreadCoin(2);
		StartCoroutine(AnimateZ(-2f));
	}
	
	IEnumerator AnimateZ(float f)
	{
		// Spreads the change over ten steps at least 0.01 s apart. For example -2 becomes ten
		// steps of -0.2. The meter may overshoot either bound; Update reacts to that.
		float k=f/10f;
		for(int i=0;i<10;i++){
			z+=k;
			yield return new WaitForSeconds(.01f);
		}
	}
	
	IEnumerator coin(GameObject coin) // On coin trigger
	{
		// Instance IDs guard against a coin being counted twice. Slots are overwritten in ring
		// order once 500 coins have been collected.
		if(!SearchArray(coinList,coin.GetInstanceID()))
		{
			coinList[mantarIndex%coinList.Length]=coin.GetInstanceID();
			coin.GetComponent<Collider>().enabled=false;
			coin.transform.parent=cam.transform;
			gm.TotalMushrooms+=mushIncrease;
			StartCoroutine(AnimateZ(mushIncrease));
			mantarIndex++;
			privateMushrooms+=mushIncrease;
			
			// Flies to (-7.5, 4) in camera space over 0.5 s, keeping its depth.
			TweenPosition.Begin(coin,.5f,new Vector3(-7.5f,4,coin.transform.localPosition.z)).method = UITweener.Method.EaseOut;
			coin.audio.Play();
			yield return new WaitForSeconds(.5f);
			Destroy(coin);
			
			// Mission 0 compares this run's private count, not the saved total.
			int ind=gm.FindMissionIndex(0);
			if(ind!=-1)
			{
				ActiveMission am=gm.GetActiveMission(ind);
				if(privateMushrooms >= am.number)
				{
					gm.CompleteMission(0);
				}
			}
		}
	}
	
	bool SearchArray(int[] array, int a)
	{
		bool found=false;
		for (int i = 0; i < array.Length; i++) 
		{
		    if (array[i] == a)
		    {
				found=true;
		        break;
		    }
		}
		return found;
	}
	
	public void SetRagdoll(bool active,Vector3 force)
	{
		// Active hands motion to the limb bodies: animation and main collider off, main body
		// kinematic, limb colliders on and limb bodies dynamic. Passing false reverses each
		// setting.
		anim.enabled=!active;
		gameObject.rigidbody.isKinematic=active;
		GameObject.Find("Physical Collider").collider.enabled=!active;
		
		Collider[] cols=GameObject.Find("Fukko_Hip_Control").GetComponentsInChildren<Collider>();
		foreach(Collider col in cols){col.enabled=active;}
		
		Rigidbody[] rigids=GameObject.Find("Fukko_Hip_Control").GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rigid in rigids){rigid.isKinematic=!active;}
	}
	
	public void SetController(bool set)
	{
		controller.isEnabled=set;
		// Turning the controller off also pauses the meter drain, and turning it on resumes it.
		isCoffeeActive=!set;
		StartCoroutine(PlayAnim());
	}
	IEnumerator PlayAnim()
	{
		yield return new WaitForSeconds(.5f);
		anim.CrossFade("fukko_wakeup");
		// Idle is queued to start once the wake-up clip and any others have finished.
		anim.CrossFadeQueued("fukko_idle",0,QueueMode.CompleteOthers);
	}
}
