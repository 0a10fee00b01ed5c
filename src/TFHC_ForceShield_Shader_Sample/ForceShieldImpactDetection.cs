/*
 * Drives a shield's hit effect. A collision stores the hit point in local space and sets _HitTime
 * to 500, and Update counts it down to 0.
 */
using UnityEngine;

namespace TFHC_ForceShield_Shader_Sample {
	public class ForceShieldImpactDetection : MonoBehaviour {
		
		private float hitTime;
		private Material mat;
		
		// Use this for initialization
		void Start () {
			// .material gives this renderer its own copy, so a hit does not show on other shields.
			mat = GetComponent<Renderer>().material;
		}
		
		// Update is called once per frame
		void Update () {
			if (hitTime > 0) {
				// Counts in milliseconds, so a hit fades over about half a second.
				hitTime -= Time.deltaTime*1000;
				if (hitTime < 0) {
					hitTime = 0;
				}
				mat.SetFloat("_HitTime", hitTime);
			}
		}
		
		
		void OnCollisionEnter(Collision collision) {
			foreach (ContactPoint contact in collision.contacts) {
				mat.SetVector("_HitPosition", transform.InverseTransformPoint(contact.point));
				hitTime = 500;
				mat.SetFloat("_HitTime", hitTime);
			}
		}
	}
}
