/*
 * Connects a TCP socket to HostEndPoint and moves bytes between it and the Agent base class:
 * outgoing ByteStrings arrive through InternalSend, and incoming bytes are handed to
 * ReceiveBuffer. Assigning HostEndPoint builds the socket and two SocketAsyncEventArgs, one reused
 * for every send and one for every receive, so it must happen before Connect. Connect blocks
 * briefly and then starts a receive loop that re-arms itself after each read. Socket errors become
 * SocketExceptions passed to OnException.
 */
using System;
using System.Net.Sockets;
using Renvetra.IO.Transport.Buffer;
using UnityEngine;

namespace Renvetra.IO.Transport.Sockets {
	public class TcpTransportAgent : Agent {
		private readonly int	_bufferSize;
		private Socket			_clientSocket;
		private bool			_connected;
		private SocketAsyncEventArgs	_sendEventArgs;
		private SocketAsyncEventArgs	_receiveEventArgs;

		public Action<bool>	OnConnected { get; set; }
		public Action		OnDisconnected { get; set; }

		public bool IsConnected {
			get { return _connected; }
		}

		public TcpTransportAgent(int bufferSize = 65536, int writeBuffer = 8192)
		: this (bufferSize, new BufferReader(), new BufferWriter(writeBuffer), new SplitBufferJoiner()) {}

		public TcpTransportAgent(int bufferSize, IBufferReader reader, IBufferWriter writer, ISplitBufferJoiner splitBuffJoiner) 
		: base(reader, writer, splitBuffJoiner) {
			_bufferSize = bufferSize;
		}


		public override System.Net.IPEndPoint HostEndPoint {
			get { return base.HostEndPoint; }
			// A non-null value builds a new socket and new event-arg objects, with socket buffers
			// sized to _bufferSize (65536 by default). Null drops all three.
			set {
				base.HostEndPoint = value;
				if(HostEndPoint != null) {
					_clientSocket		= new Socket(HostEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp) {
						ReceiveBufferSize	= _bufferSize,
						SendBufferSize		= _bufferSize
					};

					var lingerOption	= new LingerOption (false, 0);
					_clientSocket.LingerState	= lingerOption;

					_sendEventArgs = new SocketAsyncEventArgs {
						UserToken		= _clientSocket,
						RemoteEndPoint	= HostEndPoint
					};
					_sendEventArgs.SendPacketsSendSize = _bufferSize;
					_sendEventArgs.Completed += OnSend;

					_receiveEventArgs = new SocketAsyncEventArgs {
						UserToken		= new AsyncUserToken(_clientSocket),
						RemoteEndPoint	= HostEndPoint
					};
					// The receive buffer is allocated once and reused; ProcessReceive moves the
					// read window inside it instead of reallocating.
					_receiveEventArgs.SetBuffer(new byte[_bufferSize], 0, _bufferSize);
					_receiveEventArgs.Completed += OnReceive;
				}
				else {
					_clientSocket		= null;
					_sendEventArgs		= null;
					_receiveEventArgs	= null;
				}
			}
		}

		public override void Connect() {
			if (HostEndPoint == null)
				throw new InvalidOperationException("Unspecified host");

			var async = _clientSocket.BeginConnect(HostEndPoint, null, null);
			// Waits at most 1500 ms. A timeout throws nothing here; it leaves Connected false and
			// takes the branch that closes and nulls the socket.
			async.AsyncWaitHandle.WaitOne(1500, true);
			_connected = _clientSocket.Connected;

			if (_connected) {
				_clientSocket.EndConnect(async);
				// A synchronous completion raises no Completed event, so the first batch is
				// processed here.
				if (!_clientSocket.ReceiveAsync(_receiveEventArgs)) {
					ProcessReceive(_receiveEventArgs);
				}
			}
			else {
				_clientSocket.Close();
				_clientSocket = null;
			}

			if (OnConnected != null)
				OnConnected(_connected);
		}

		/// <summary>
		/// Only closes when connected; OnDisconnected is not raised from here.
		/// </summary>
		public override void Disconnect() {
			if (_connected && _clientSocket != null) {
				_clientSocket.Close();
				_clientSocket = null;
				_connected = false;
			}
		}

		public override void InternalSend(ByteString buffer) {
			// Disconnect while a send is pending leaves no socket for the queued frames.
			if (_clientSocket == null) {
				_pending = false;
				return;
			}
			var array = buffer.ToArray();
			_sendEventArgs.SetBuffer(array, 0, array.Length);
			// SendAsync returns false when it finished synchronously. Completed is not raised in
			// that case, so OnSend runs here.
			if (!_clientSocket.SendAsync(_sendEventArgs))
				OnSend(_clientSocket, _sendEventArgs);
		}
		
		protected void OnSend(object sender, SocketAsyncEventArgs e) {
			if (e.SocketError != SocketError.Success) {
				ProcessError(e);
			}
			// DataSent is called even after an error has been reported.
			DataSent();
		}

		protected void OnReceive(object sender, SocketAsyncEventArgs e) {
			ProcessReceive(e);
		}

		protected void ProcessReceive(SocketAsyncEventArgs e) {
			// Zero bytes with Success means the peer closed the connection in an orderly way,
			// which goes to OnDisconnected.
			if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success) {
				var token = (AsyncUserToken)e.UserToken;
				// Everything from DataStartOffset to the end of this read is passed on. Example
				// with a 65536-byte buffer and both offsets at 0: a 100-byte read passes offset 0
				// and size 100. Afterwards both offsets are 100, and the next receive targets
				// bytes 100 to 65535.
				ProcessReceivedData(token.DataStartOffset, (token.NextReceiveOffset - token.DataStartOffset) + e.BytesTransferred, 0, token, e);

				token.NextReceiveOffset += e.BytesTransferred;
				// At the buffer end the window wraps to 0. Any bytes from DataStartOffset onward
				// are moved to the front, so the next read lands after them.
				if (token.NextReceiveOffset == e.Buffer.Length) {
					token.NextReceiveOffset = 0;
					if (token.DataStartOffset < e.Buffer.Length) {
						var remainingBytesToProcess	= e.Buffer.Length - token.DataStartOffset;
						System.Buffer.BlockCopy(e.Buffer, token.DataStartOffset, e.Buffer, 0, remainingBytesToProcess);
						token.NextReceiveOffset		= remainingBytesToProcess;
					}

					token.DataStartOffset = 0;
				}
				e.SetBuffer(token.NextReceiveOffset, e.Buffer.Length - token.NextReceiveOffset);

				// Re-arms the receive; a synchronous completion recurses here instead of waiting
				// for Completed.
				if(!token.Socket.ReceiveAsync(e)) {
					ProcessReceive (e);
				}
			}
			else if (e.SocketError == SocketError.Success) {
				if(OnDisconnected != null)
					OnDisconnected();
			}
			else {
				ProcessError(e);
			}
		}

		protected void ProcessReceivedData(int dataStartOffset, int totalReceivedDataSize, int alreadyProcessedDataSize, AsyncUserToken token, SocketAsyncEventArgs e) {
			if (alreadyProcessedDataSize >= totalReceivedDataSize)
				return;

			// The bytes are copied out because the shared receive buffer is overwritten by later
			// reads.
			var payload = new byte[totalReceivedDataSize];
			System.Buffer.BlockCopy(e.Buffer, dataStartOffset, payload, 0, totalReceivedDataSize);

			ReceiveBuffer(ByteString.FromBytes(payload));

			token.DataStartOffset = dataStartOffset + totalReceivedDataSize;
		}

		public override bool ResolveSocketFailure(Exception lastException) {
			var except = lastException as SocketException;
			if (except != null) {
				var error = except.SocketErrorCode;
				// These four codes clear the failure flag and set Resolved; Interrupted also
				// disconnects first. Other codes, or an exception that is not a SocketException,
				// leave Resolved as it was.
				if (error == SocketError.ConnectionRefused ||
				    error == SocketError.ConnectionReset ||
				    error == SocketError.TimedOut ||
				    error == SocketError.ConnectionAborted)
				{
					ResetFromSocketFailure();
				}
				else if (error == SocketError.Interrupted) {
					Disconnect();
					ResetFromSocketFailure();
				}
			}
			return Resolved;
		}

		private void ResetFromSocketFailure() {
			_socketFailure	= false;
			Resolved		= true;
		}

		void ProcessError(SocketAsyncEventArgs e) {
			OnException(new SocketException((int)e.SocketError));
		}
	}
}
