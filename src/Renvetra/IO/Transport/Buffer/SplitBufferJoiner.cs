namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// Keeps the held bytes in one growing array: _start is where the unread bytes begin and
	/// _count how many there are.
	/// </summary>
	public class SplitBufferJoiner : ISplitBufferJoiner {
		private byte[]	_buffer = new byte[1024];
		private int		_start;
		private int		_count;

		public void Join(ByteString chunk) {
			int needed = _count + chunk.Length;
			if (_start + needed > _buffer.Length) {
				// Moves the unread bytes to the front, into a larger array when they still do
				// not fit.
				var target = needed > _buffer.Length ? new byte[System.Math.Max(needed, _buffer.Length * 2)] : _buffer;
				System.Buffer.BlockCopy(_buffer, _start, target, 0, _count);
				_buffer	= target;
				_start	= 0;
			}
			chunk.CopyTo(_buffer, _start + _count);
			_count = needed;
		}

		public bool TryTake(IBufferReader reader, out ByteString payload) {
			payload = null;
			int headerSize = reader.HeaderSize;
			if (_count < headerSize)
				return false;

			int length = reader.ReadLength(_buffer, _start);
			if (_count - headerSize < length)
				return false;

			payload	= ByteString.FromBytes(_buffer, _start + headerSize, length);
			_start	+= headerSize + length;
			_count	-= headerSize + length;
			if (_count == 0)
				_start = 0;
			return true;
		}

		public void Clear() {
			_start = 0;
			_count = 0;
		}
	}
}
