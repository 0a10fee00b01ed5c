/*
 * Wraps one received packet's payload, with the frame header already cut off, for Agent's
 * OnPacketReceived handlers.
 */
namespace Renvetra.IO.Transport.Buffer {
	public class BufferPacket : IBufferPacket {
		public ByteString Payload { get; private set; }

		public BufferPacket(ByteString payload) {
			Payload = payload;
		}
	}
}
