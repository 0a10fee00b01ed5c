namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// Writes BufferReader's header, then the payload, into one reused write buffer. The buffer
	/// starts at the given size and grows to fit a larger frame.
	/// </summary>
	public class BufferWriter : IBufferWriter {
		private byte[]	_buffer;

		public BufferWriter(int size) {
			_buffer = new byte[size];
		}

		public ByteString Wrap(ByteString payload) {
			int length		= payload.Length;
			int frameSize	= BufferReader.LengthSize + length;
			if (frameSize > _buffer.Length)
				_buffer = new byte[frameSize];

			_buffer[0] = (byte)(length >> 24);
			_buffer[1] = (byte)(length >> 16);
			_buffer[2] = (byte)(length >> 8);
			_buffer[3] = (byte)length;
			payload.CopyTo(_buffer, BufferReader.LengthSize);

			return ByteString.FromBytes(_buffer, 0, frameSize);
		}
	}
}
