namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// Reads the frame header that stands before each packet's payload.
	/// </summary>
	public interface IBufferReader {
		int HeaderSize { get; }

		/// <summary>
		/// Payload length written in the header that starts at offset.
		/// </summary>
		int ReadLength(byte[] buffer, int offset);
	}
}
