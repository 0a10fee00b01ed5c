/*
 * On each Fire1 press, spawns bullet here and pushes it toward the point 10 units in front of the
 * main camera under the mouse.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample { 
	public class ForceShieldShootBall : MonoBehaviour {
		
		public Rigidbody bullet;
		public Transform origshoot;
		public float speed = 1000.0f;
		private float distance = 10.0f;
		
		void Update() {
			if(Input.GetButtonDown("Fire1")) { 		
				Vector3 mouse = new Vector3(Input.mousePosition.x,Input.mousePosition.y,distance);
				mouse = Camera.main.ScreenToWorldPoint(mouse);
				
				Rigidbody shoot = Instantiate(bullet, transform.position, Quaternion.identity) as Rigidbody;
				shoot.transform.LookAt(mouse);
				// The force is applied once, so the launch speed also depends on the bullet's
				// mass.
				shoot.AddForce(shoot.transform.forward * speed);
			}
		}
	}
}
