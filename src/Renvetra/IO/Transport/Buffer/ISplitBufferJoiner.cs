namespace Renvetra.IO.Transport.Buffer {
	/// <summary>
	/// Holds received bytes, which arrive split at any point, until they make whole packets.
	/// </summary>
	public interface ISplitBufferJoiner {
		void Join(ByteString chunk);

		/// <summary>
		/// Takes the payload of the first whole packet held; false while it is still incomplete.
		/// </summary>
		bool TryTake(IBufferReader reader, out ByteString payload);

		void Clear();
	}
}
