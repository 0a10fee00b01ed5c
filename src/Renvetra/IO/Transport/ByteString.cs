using System;
using System.Text;

namespace Renvetra.IO.Transport {
	/// <summary>
	/// Immutable run of bytes carried by the transport. ToString reads the bytes as UTF-8 text,
	/// which is how a JSON payload is read back.
	/// </summary>
	public sealed class ByteString {
		private readonly byte[]	_bytes;

		private ByteString(byte[] bytes) {
			_bytes = bytes;
		}

		public int Length {
			get { return _bytes.Length; }
		}

		/// <summary>
		/// Copies the array, so later changes to it do not reach the ByteString.
		/// </summary>
		public static ByteString FromBytes(byte[] bytes) {
			if (bytes == null)
				throw new ArgumentNullException("bytes");
			return FromBytes(bytes, 0, bytes.Length);
		}

		internal static ByteString FromBytes(byte[] bytes, int offset, int count) {
			var copy = new byte[count];
			System.Buffer.BlockCopy(bytes, offset, copy, 0, count);
			return new ByteString(copy);
		}

		/// <summary>
		/// Returns a copy of the bytes.
		/// </summary>
		public byte[] ToArray() {
			return (byte[])_bytes.Clone();
		}

		internal void CopyTo(byte[] destination, int destinationOffset) {
			System.Buffer.BlockCopy(_bytes, 0, destination, destinationOffset, _bytes.Length);
		}

		public override string ToString() {
			return Encoding.UTF8.GetString(_bytes);
		}
	}
}
