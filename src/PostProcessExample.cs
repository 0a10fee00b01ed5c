using UnityEngine;

[ExecuteInEditMode]
public class PostProcessExample : MonoBehaviour {

	public Material PostProcessMat;

	void Awake () {
		// With no material, disabling the component stops OnRenderImage from being called.
		if (PostProcessMat == null) {
			enabled = false;
			return;
		}

		PostProcessMat.mainTexture = PostProcessMat.mainTexture; //We ask to instantiate material only in awake as texture cannot be set in OnRenderImage.
	}
	
	void OnRenderImage (RenderTexture src, RenderTexture dest) {
		Graphics.Blit (src, dest, PostProcessMat);
	}
}
