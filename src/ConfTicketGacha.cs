/*
 * A ticket gacha entry linking a ticket id and name to a machine id and a pull count.
 */
namespace TELVILIO
{

	public class ConfTicketGacha
	{
		public string TicketID;
		public string Name;
		public string MachineID;
		public int PullCount;
	}
}
