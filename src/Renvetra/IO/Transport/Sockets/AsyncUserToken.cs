using System.Net.Sockets;

namespace Renvetra.IO.Transport.Sockets {
	/// <summary>
	/// Read state of one socket's receive buffer: DataStartOffset is the first byte not yet handed
	/// on, NextReceiveOffset where the next read writes.
	/// </summary>
	public class AsyncUserToken {
		public Socket	Socket { get; private set; }
		public int		DataStartOffset { get; set; }
		public int		NextReceiveOffset { get; set; }

		public AsyncUserToken(Socket socket) {
			Socket = socket;
		}
	}
}
