/*
 * Extends the base card with an owning user ID and a Cost field.
 */
namespace TELVILIO
{
	public class SelfUserCards : BaseUserCards
	{
		// USERINFO
		public string UserID;
		// REWARD
		public int Cost;

		public SelfUserCards() : base ()
		{
			
		}
	}
}
