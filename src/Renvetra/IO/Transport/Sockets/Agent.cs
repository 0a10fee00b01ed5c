using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Renvetra.IO.Transport.Buffer;

namespace Renvetra.IO.Transport.Sockets {
	/// <summary>
	/// Base of the transport agents. Outgoing payloads are framed by the writer and sent one at a
	/// time: the next frame goes to InternalSend only when DataSent reports the previous one done.
	/// Received bytes may be split anywhere; the joiner holds them until the reader finds a whole
	/// packet, and OnPacketReceived is raised once per packet on the receiving thread.
	/// </summary>
	public abstract class Agent {
		private readonly IBufferReader		_reader;
		private readonly IBufferWriter		_writer;
		private readonly ISplitBufferJoiner	_splitBuffJoiner;
		private readonly Queue<ByteString>	_sendQueue		= new Queue<ByteString>();
		private readonly object				_receiveLock	= new object();
		private IPEndPoint					_hostEndPoint;

		/// <summary>
		/// Set by OnException; a subclass clears it when it resolves the failure.
		/// </summary>
		protected bool	_socketFailure;
		/// <summary>
		/// True while a frame is in flight. Later frames wait in the send queue.
		/// </summary>
		protected bool	_pending;

		public event Action<IBufferPacket>		OnPacketReceived;
		public event Action<SocketException>	OnSocketException;

		/// <summary>
		/// False from a socket failure until ResolveSocketFailure resolves it.
		/// </summary>
		public bool Resolved { get; protected set; }

		protected Agent(IBufferReader reader, IBufferWriter writer, ISplitBufferJoiner splitBuffJoiner) {
			_reader				= reader;
			_writer				= writer;
			_splitBuffJoiner	= splitBuffJoiner;
			Resolved			= true;
		}

		/// <summary>
		/// A new endpoint starts a new stream, so frames not yet sent and bytes not yet joined are
		/// dropped.
		/// </summary>
		public virtual IPEndPoint HostEndPoint {
			get { return _hostEndPoint; }
			set {
				_hostEndPoint = value;
				Clear();
			}
		}

		public abstract void Connect();

		public abstract void Disconnect();

		/// <summary>
		/// Sends one framed packet. The subclass calls DataSent once the send is over.
		/// </summary>
		public abstract void InternalSend(ByteString buffer);

		/// <summary>
		/// Returns whether the failure is resolved.
		/// </summary>
		public abstract bool ResolveSocketFailure(Exception lastException);

		public void WrapAndSend(ByteString payload) {
			ByteString frame;
			lock (_sendQueue) {
				frame = _writer.Wrap(payload);
				if (_pending) {
					_sendQueue.Enqueue(frame);
					return;
				}
				_pending = true;
			}
			InternalSend(frame);
		}

		protected void DataSent() {
			ByteString next;
			lock (_sendQueue) {
				if (_sendQueue.Count == 0) {
					_pending = false;
					return;
				}
				next = _sendQueue.Dequeue();
			}
			InternalSend(next);
		}

		/// <summary>
		/// Takes received bytes in any split. A frame header with an impossible length means the
		/// stream is corrupt: the held bytes are dropped and the failure is reported as a socket
		/// exception.
		/// </summary>
		protected void ReceiveBuffer(ByteString buffer) {
			lock (_receiveLock) {
				_splitBuffJoiner.Join(buffer);
				while (true) {
					ByteString payload;
					try {
						if (!_splitBuffJoiner.TryTake(_reader, out payload))
							return;
					}
					catch (InvalidDataException) {
						_splitBuffJoiner.Clear();
						OnException(new SocketException((int)SocketError.ProtocolNotSupported));
						return;
					}

					var handler = OnPacketReceived;
					if (handler != null)
						handler(new BufferPacket(payload));
				}
			}
		}

		protected void OnException(SocketException exception) {
			_socketFailure	= true;
			Resolved		= false;

			var handler = OnSocketException;
			if (handler != null)
				handler(exception);
		}

		/// <summary>
		/// Drops the frames waiting to be sent and the received bytes not yet joined.
		/// </summary>
		protected void Clear() {
			lock (_sendQueue) {
				_sendQueue.Clear();
				_pending = false;
			}
			lock (_receiveLock) {
				_splitBuffJoiner.Clear();
			}
		}
	}
}
