/*
 * Removes its GameObject lifetime seconds after Start.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample {
	public class ForceShieldDestroyBall : MonoBehaviour {
		
		public float lifetime = 5.0f;
		
		// Use this for initialization
		void Start () {
			Destroy (gameObject, lifetime);
		}
	}
}
