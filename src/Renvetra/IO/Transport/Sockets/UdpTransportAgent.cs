/*
 * Sends and receives UDP datagrams for the Agent base class. Connect binds a UdpClient to port 0,
 * so the OS picks a free local port, and starts a receive loop that re-arms itself after each
 * datagram until Disconnect clears _open. Each send goes to HostEndPoint. ResolveSocketFailure
 * recovers by disconnecting.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Renvetra.IO.Transport.Buffer;

namespace Renvetra.IO.Transport.Sockets {
	public class UdpTransportAgent : Agent {
		private const int MAX_WRITE = 512;

		/// <summary>
		/// Stored once so every BeginSend and BeginReceive reuses the same delegate instances.
		/// </summary>
		private readonly AsyncCallback		_dataSent;
		private readonly AsyncCallback		_dataReceived;

		private UdpClient			_client;
		private IPEndPoint			_remoteIpEndPoint;
		private bool				_open;

		public UdpTransportAgent(int writeBuffer = MAX_WRITE)
		: base(new BufferReader(), new BufferWriter(writeBuffer), new SplitBufferJoiner()) {
			_dataSent		= OnDataSent;
			_dataReceived	= OnDataReceived;
		}

		public override void Connect() {
			if(HostEndPoint == null) {
				throw new InvalidOperationException("Unspecified host");
			}
			_client		= new UdpClient(0);
			_client.BeginReceive(_dataReceived, this);
			_open		= true;
		}

		public override void Disconnect() {
			_open		= false;
			if(_client != null) {
				_client.Close();
				_client	= null;
			}
			Clear();
		}
		
		public override void InternalSend(ByteString buffer) {
			if(!_open)
				return;
			try {
				var array	= buffer.ToArray();
				_client.BeginSend(array, array.Length, HostEndPoint, _dataSent, this);
			}
			catch(SocketException ex) {
				OnException(ex);
				_pending	= false;
			}
		}

		private void OnDataReceived(IAsyncResult ar) {
			if(!_open)
				return;
			try {
				if(ar != null) {
					// _remoteIpEndPoint is overwritten with each datagram's sender; empty
					// datagrams are dropped.
					byte[] array	= _client.EndReceive(ar, ref _remoteIpEndPoint);
					if(array != null && array.Length > 0)
						ReceiveBuffer(ByteString.FromBytes(array));
				}
			}
			catch(SocketException ex) {
				OnException(ex);
			}
			finally {
				// Re-armed in finally so a failed read does not end the loop.
				_client.BeginReceive(_dataReceived, this);
			}
		}

		protected void OnDataSent(IAsyncResult ar) {
			var client	= _client;
			// Disconnect may have run while the send was in flight; the pending flag is cleared on
			// every failure path.
			if(client == null) {
				_pending	= false;
				return;
			}
			try {
				client.EndSend(ar);
				DataSent();
			}
			catch(SocketException ex) {
				OnException(ex);
				_pending	= false;
			}
			catch(ObjectDisposedException) {
				_pending	= false;
			}
		}
		
		public override bool ResolveSocketFailure(Exception lastException) {
			try {
				Disconnect();
				return true;
			}
			catch(Exception) {}
			return false;
		}
	}
}
