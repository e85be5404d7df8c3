/*
 * Smoothly follows the Goblin object in LateUpdate. Each frame MoveToChar sets the wanted x, y and
 * z from the target, adding a damped lead from its parent's horizontal velocity. x and y are
 * clamped to the public limits, and then the current position eases toward the wanted one.
 */
using UnityEngine;

	public class PlatformCameraControl : MonoBehaviour {
		
		public float z_distance = 10f;
		Transform target;
		
		public float min_x;
		public float max_x;
		public float current_x;
		public float wanted_x;
		
		public float min_y;
		public float max_y;
		public float current_y;
		public float wanted_y;

		public float current_z;
		public float wanted_z;

		void Awake () {
			Application.targetFrameRate = 60;
		}
		
		void Start ()
		{
			
			target = GameObject.Find("Goblin").transform;
			current_x = transform.position.x;
			current_y = transform.position.y;
			current_z = transform.position.z;
		}


		Vector3 targetPos;
		float addition;
		public void MoveToChar () {
			wanted_x = target.position.x;
			// The lead eases 5% per frame toward velocity over 1.5; for example, a velocity of 6
			// gives a goal of 4, so the first frame moves addition from 0 to 0.2.
			addition = Mathf.Lerp(addition, target.parent.rigidbody.velocity.x / 1.5f, 0.05f);
			wanted_x += addition;
			wanted_y = target.position.y + 3f;
			wanted_z = target.position.z - z_distance;
		}
		void LateUpdate ()
		{
	
			if(!target) {
				return;
			}
			MoveToChar();


			wanted_x = Mathf.Max(wanted_x, min_x);
			wanted_x = Mathf.Min(wanted_x, max_x);
			
			wanted_y = Mathf.Max(wanted_y, min_y);
			wanted_y = Mathf.Min(wanted_y, max_y);
			
			current_x = Mathf.Lerp(current_x, wanted_x, 2.5f * Time.deltaTime);
			current_y = Mathf.Lerp(current_y, wanted_y, 2.5f * Time.deltaTime);
			current_z = Mathf.Lerp(current_z, wanted_z, 1.5f * Time.deltaTime);

			targetPos = new Vector3(current_x, current_y, current_z);
			transform.position = targetPos;
		}
	}
