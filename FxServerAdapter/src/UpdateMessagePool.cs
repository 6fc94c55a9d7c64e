/*
 * Process-wide pool of reusable UpdateMessage objects backed by a ConcurrentQueue, so threads can
 * check messages out and in without locks. The single instance is created eagerly and filled with
 * 512 messages. Checkout creates a new message when the queue is empty.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
	public class UpdateMessagePool
	{			
		public const int BUFFER_SIZE = 20480;
		private ConcurrentQueue<UpdateMessage> _queue;

		/// <summary>
		/// static instance of the pool
		/// </summary>
		private static UpdateMessagePool _instance = new UpdateMessagePool();
		public static UpdateMessagePool Instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _instance;
			}			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected UpdateMessagePool()
		{
			_queue = new ConcurrentQueue<UpdateMessage>();
			for (int i = 0; i < 512; ++i)
			{
				_queue.Enqueue(new UpdateMessage());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpdateMessage Checkout()
		{
			UpdateMessage _return = null;
			if (!_queue.TryDequeue(out _return))
			{
				_return = new UpdateMessage();
			}
			return _return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Checkin(UpdateMessage buffer)
		{
			// Fields are not cleared here, so a later Checkout may return values left from the
			// message's previous use.
			_queue.Enqueue(buffer);
		}
	}
}
