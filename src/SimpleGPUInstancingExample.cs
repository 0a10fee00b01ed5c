/*
 * Spawns 1000 copies of Prefab at Awake, each colored through its own MaterialPropertyBlock, so
 * all of them share InstancedMaterial for GPU instancing.
 */
using UnityEngine;

public class SimpleGPUInstancingExample : MonoBehaviour {
	public Transform Prefab;
	public Material InstancedMaterial;

	void Awake () {
		InstancedMaterial.enableInstancing = true;

		int DistribScale = 5; //Scaling distribution of position of instanced objects

		// DistribScale is an int, so Random.Range uses its integer form, whose max is excluded. x
		// and z land on whole numbers from -5 to 4, and y from 0 to 9.
		for (int x = 0; x < 1000; x++) {
			Transform NewTransform = (Transform)Instantiate (Prefab, new Vector3(Random.Range(-DistribScale, DistribScale),5 + Random.Range(-DistribScale, DistribScale),Random.Range(-DistribScale, DistribScale)), Quaternion.identity);

			MaterialPropertyBlock PropertyBlock = new MaterialPropertyBlock();
			Color NewRandomColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
			PropertyBlock.SetColor("_Color", NewRandomColor);
			NewTransform.GetComponent<MeshRenderer>().SetPropertyBlock(PropertyBlock);
		}
	}
}
