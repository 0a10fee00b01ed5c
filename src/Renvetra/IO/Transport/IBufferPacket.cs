namespace Renvetra.IO.Transport {
	/// <summary>
	/// One whole packet cut from the received bytes, without its frame header.
	/// </summary>
	public interface IBufferPacket {
		ByteString Payload { get; }
	}
}
