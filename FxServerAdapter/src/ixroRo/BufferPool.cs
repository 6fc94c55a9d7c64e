using Buffers;

namespace ixroRo
{
	/// <summary>
	/// The receive-buffer pools of the main socket and of the PriceAgent socket.
	/// </summary>
	public class BufferPool : ByteArrayPool
	{
		public static readonly BufferPool Instance = new BufferPool();
		public static readonly BufferPool PriceAgent_Instance = new BufferPool();

		public byte[] Checkout()
		{
			return Rent();
		}

		public void Checkin(byte[] buffer)
		{
			Return(buffer);
		}
	}
}
