namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// Frames a payload for sending.
	/// </summary>
	public interface IBufferWriter {
		ByteString Wrap(ByteString payload);
	}
}
