using System.IO;

namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// The frame header is the payload length as 4 bytes, most significant first. BufferWriter
	/// writes the same header.
	/// </summary>
	public class BufferReader : IBufferReader {
		public const int LengthSize = 4;

		public int HeaderSize {
			get { return LengthSize; }
		}

		/// <summary>
		/// Throws InvalidDataException for a negative length, which only a corrupt stream holds.
		/// </summary>
		public int ReadLength(byte[] buffer, int offset) {
			int length = (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
			if (length < 0)
				throw new InvalidDataException("Negative frame length");
			return length;
		}
	}
}
