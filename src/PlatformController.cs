/*
 * Turns player input into movement, animation and sound for the PlatformCharacter found by name in
 * Start. Each Update reads either the keyboard or touches raycast against on-screen buttons, then
 * runs the same steps for both. Those steps are a horizontal speed ramped up through pressTime and
 * smooth, a run or idle animation, and a ground or double jump. pressTime and canJump carry over
 * between frames, and pressTime resets when direction changes, input stops or the character is
 * blocked. swipe changes which position axis the character's rigidbody is frozen on.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour {

	private PlatformCharacter goblin;
	private bool useMouse;
	private bool canJump = true;
	private bool swiped;
	/// <summary>
	/// Ramp factor passed to smooth as the Lerp value. It grows by twice the frame time, so input
	/// held for 0.5 s reaches full speed.
	/// </summary>
	private float pressTime;
	public bool isEnabled = true;
	private Camera cam;

	void Awake() {
	} 

	void OnEnable () {
		// Clears the ramp so speed starts again from zero each time the component is re-enabled.
		pressTime = 0;
	}

	// Use this for initialization
	void Start () {
		// Start must run after the character exists under this name, since Update reads goblin
		// every frame.
		goblin = GameObject.Find("Char(Clone)").GetComponent<PlatformCharacter>();
		cam = GameObject.Find("Camera").camera;

	}
	
	// Update is called once per frame
	void Update () {

		if (goblin.isDead || !isEnabled)
			return;
		if (useMouse){
			Vector3 newvelo = Vector3.zero;
			// Vertical speed is divided by moveSpeed so the later multiply by moveSpeed restores
			// it. For example, velocity.y -6 with moveSpeed 3 gives -2, which becomes -6 again.
			newvelo.y = goblin.rigidbody.velocity.y/goblin.moveSpeed;
			newvelo.x = Input.GetAxisRaw("Horizontal");
			if (newvelo.x != 0){
				// Reversing direction restarts the ramp, so turning around begins from a
				// standstill.
				if (goblin.direction.x != newvelo.x)
					pressTime = 0;
				goblin.direction = newvelo;
				goblin.direction.y = 0;
				pressTime += 2*Time.deltaTime;
				newvelo.x = smooth(newvelo.x);
				if (!goblin.isBlocked)
					goblin.rigidbody.velocity = newvelo*goblin.moveSpeed;
				// A blocked character keeps its current velocity, loses its ramp and stops the
				// walk sound.
				if (goblin.isBlocked){
					pressTime = 0;
					goblin.PlayAudio("walk", false);
				}
				else if (goblin.isGrounded && 
					!goblin.anim.IsPlaying("fukko_jump") && 
					!goblin.anim.IsPlaying("fukko_land")){
							goblin.anim.CrossFade("fukko_run");
							goblin.PlayAudio("walk", true);
				}
			}
			else {
				pressTime = 0;
				if (goblin.isGrounded &&
				    !goblin.anim.IsPlaying("fukko_jump") && 
				    !goblin.anim.IsPlaying("fukko_land")){

					goblin.anim.CrossFade("fukko_idle");
					goblin.PlayAudio("fall", false);
					goblin.PlayAudio("walk", false);
				}
			}
			// Jump clears canJump, and only releasing Space restores it, so holding Space gives
			// one jump. jumpDoubled refuses a third jump.
			if (Input.GetKeyDown(KeyCode.Space) && canJump && !goblin.jumpDoubled)
				Jump();
			if (Input.GetKeyUp(KeyCode.Space))
				canJump = true;
		}
		else {
			Vector3 newvelo = Vector3.zero;
			float horizontal = 0;
			float jump = 0; 
			Touch[] touches = Input.touches;
			// A touch that has just begun may press any of the three buttons. Later phases other
			// than Canceled count only for the arrows, so a jump fires once per tap while an arrow
			// acts for as long as it is held.
			foreach (Touch t in touches){
				if (t.phase == TouchPhase.Began){
					Ray ray = cam.ScreenPointToRay(t.position);
					RaycastHit hitInfo;
					if (Physics.Raycast(ray, out hitInfo)){
						string name = hitInfo.transform.name;
						if (name == "left-arrow")
							horizontal = -1;
						else if (name == "right-arrow")
							horizontal = 1;
						else if (name == "jump-button")
							jump = 1;
					}
				}
				else if (t.phase != TouchPhase.Canceled){
					Ray ray = cam.ScreenPointToRay(t.position);
					RaycastHit hitInfo;
					if (Physics.Raycast(ray, out hitInfo)){
						string name = hitInfo.transform.name;
						if (name == "left-arrow")
							horizontal = -1;
						else if (name == "right-arrow")
							horizontal = 1;
					}
				}
			}
			newvelo.y = goblin.rigidbody.velocity.y/goblin.moveSpeed;
			newvelo.x = horizontal;
			if (newvelo.x != 0){
				if (goblin.direction.x != newvelo.x)
					pressTime = 0;
				goblin.direction = newvelo;
				goblin.direction.y = 0;
				pressTime += 2*Time.deltaTime;
				newvelo.x = smooth(newvelo.x);
				if (!goblin.isBlocked)
					goblin.rigidbody.velocity = newvelo*goblin.moveSpeed;
				if (goblin.isBlocked){
					goblin.PlayAudio("walk", false);
					pressTime = 0;
				}
				else if (goblin.isGrounded && 
					!goblin.anim.IsPlaying("fukko_jump") && 
					!goblin.anim.IsPlaying("fukko_land")){
						goblin.PlayAudio("walk", true);
						goblin.anim.CrossFade("fukko_run");
				}
			}
			else {
				pressTime = 0;
				if (goblin.isGrounded &&
				    !goblin.anim.IsPlaying("fukko_jump") && 
				    !goblin.anim.IsPlaying("fukko_land")){

					goblin.anim.CrossFade("fukko_idle");
					goblin.PlayAudio("walk", false);
				}
			}
			// Makes the same ground or double-jump choice as Jump, written out for touch input,
			// but canJump is left true here.
			if (jump == 1 && canJump && !goblin.jumpDoubled){
				if (!goblin.isGrounded && goblin.firstJump){
					goblin.anim.CrossFade("fukko_roll");
					goblin.firstJump = false;
					goblin.jumpDoubled = true;
					goblin.PlayAudio("doubleJump", false);
					goblin.PlayAudio("walk", false);
				}
				else {
					goblin.jumpDoubled = false;
					goblin.firstJump = true;
					goblin.anim.Play("fukko_jump");
					goblin.PlayAudio("jump", false);
					goblin.PlayAudio("walk", false);
				}
				Vector3 temp = goblin.rigidbody.velocity;
				temp.y = 0;
				goblin.rigidbody.velocity = temp;
				goblin.rigidbody.AddForce(Vector3.up*goblin.jumpForce, ForceMode.Impulse);
				canJump = true;
			}
		}
	}

	/// <summary>
	/// Mathf.Lerp clamps pressTime to 0..1, so pressTime 0.5 gives half of f and any value past 1
	/// gives f itself.
	/// </summary>
	private float smooth(float f){
		return Mathf.Lerp(0, f, pressTime);
	}

	/// <summary>
	/// Airborne with firstJump set means a double jump: the roll plays and jumpDoubled blocks
	/// further jumps. Otherwise it is a fresh jump that resets both flags.
	/// </summary>
	private void Jump(){
		if (!goblin.isGrounded && goblin.firstJump){
			goblin.anim.CrossFade("fukko_roll");
			goblin.jumpDoubled = true;
			goblin.firstJump = false;
			goblin.PlayAudio("walk", false);
			goblin.PlayAudio("doubleJump", false);
		}
		else {
			goblin.jumpDoubled = false;
			goblin.firstJump = true;
			goblin.anim.Play("fukko_jump");
			goblin.PlayAudio("walk", false);
			goblin.PlayAudio("jump", false);
		}
		// Zeroing vertical velocity before the impulse makes each jump the same height, whether
		// the character was rising or falling.
		Vector3 temp = goblin.rigidbody.velocity;
		temp.y = 0;
		goblin.rigidbody.velocity = temp;
		goblin.rigidbody.AddForce(Vector3.up*goblin.jumpForce, ForceMode.Impulse);
		canJump = false;
	}

	/// <summary>
	/// Each call flips swiped. The assignment replaces all constraints, so only X or only Z
	/// position ends up frozen.
	/// </summary>
	public void swipe(){
		swiped = !swiped;
		if (swiped)
			goblin.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
		else
			goblin.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
	}

}
