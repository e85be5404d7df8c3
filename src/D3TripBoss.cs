/*
 * Runs a boss alongside the character at the character's current horizontal speed. From game day 3
 * on, it flies without gravity, at 1.5 times the scale, with its "Physical" collider off. Once the
 * character is dead, it turns toward the camera, and it destroys itself on touching "Hela".
 */
using UnityEngine;

public class D3TripBoss : MonoBehaviour {
	
	private D3TripCharacter character;
	private float horizontalSpeed;
	
	private GameManager gm;
	
	void Start () {
		
		character = GameObject.Find("Char").GetComponent<D3TripCharacter>();
		
		horizontalSpeed = character.horizontalSpeed;
		animation["boss_run"].speed = 2f;
		
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		
		if(gm.GameDay < 3)
		{
			animation.Play("boss_run");
			rigidbody.useGravity = true;
		}else
		{
			animation.Play("boss_flight");
			rigidbody.useGravity = false;
			transform.Find("Physical").collider.enabled = false;
			transform.localScale *= 1.5f;
		}
		
	}
	
	void Update () {
		
		if(character.isDead)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Vector3.back), 1f * Time.deltaTime);
			return;
		}
		
		Vector3 tPos = Vector3.right;
		
		horizontalSpeed = character.horizontalSpeed;
		// Dividing the y velocity by the speed and multiplying back keeps the y velocity while x
		// becomes the speed.
		tPos.y = rigidbody.velocity.y / horizontalSpeed;
		rigidbody.velocity = tPos * horizontalSpeed;
		
	}
	
	void OnTriggerEnter(Collider c)
	{
		if(c.gameObject.name == "Hela")
		{
			Destroy(gameObject);
		}
	}
}
