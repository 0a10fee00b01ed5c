/*
 * Swaps in the character mesh by passing the player skin's CharaSkin and this part's MainMesh to
 * SwitchMesh.
 */
namespace TELVILIO
{
	public class CharaSkin : CustomSkin
	{
		public override void SwitchPart(PlayerSkinController playerSkin)
		{
			SwitchMesh(playerSkin.CharaSkin, MainMesh);
		}
	}
}
