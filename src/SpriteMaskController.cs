/*
 * On enable, also in edit mode, writes the sprite's inner UVs to _CustomUVS on the shared
 * material, which affects every renderer that uses it.
 */
using UnityEngine;
using UnityEngine.Sprites;

[ExecuteInEditMode()]
public class SpriteMaskController : MonoBehaviour
{
	private SpriteRenderer m_spriteRenderer;
	Vector4 m_uvs;

	void OnEnable()
	{
		m_spriteRenderer	= GetComponent<SpriteRenderer>();
		m_uvs	= DataUtility.GetInnerUV (m_spriteRenderer.sprite);
		m_spriteRenderer.sharedMaterial.SetVector ("_CustomUVS", m_uvs);
	}
}
