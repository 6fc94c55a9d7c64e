using System;
using System.Collections.Concurrent;
using NLog;

namespace Buffers
{
    public class ByteArrayPool
    {
        // fields
        private ConcurrentQueue<byte[]> buffers;

        private static ByteArrayPool instance;

        // static constructor
        static ByteArrayPool()
        {
            // initialize singleton instance
            instance = new ByteArrayPool();
        }

        // protected constructor
        protected ByteArrayPool()
        {
            this.buffers = new ConcurrentQueue<byte[]>();
            // 512 buffers of 20480 bytes make 10485760 bytes, the figure MaxPoolBytes reports.
            for (int i = 0; i < 512; ++i)
            {
                this.buffers.Enqueue(new byte[20480]);
            }
        }

        // getter for the singleton instance
        public static ByteArrayPool GetInstance()
        {
            return instance;
        }

        public int MaxPoolBytes()//Max:10M Buffer
        {
            // Reports 512 * 20480 bytes and does not track buffers created later by Rent.
            return 10485760;
        }

        public byte[] Rent()
        {
            byte[] o = null;
            // An empty queue never blocks; Rent allocates a new 20480-byte array instead.
            if (!buffers.TryDequeue(out o))
            {
                o = new byte[20480];
            }
            return o;
        }

        public void Return(byte[] o)
        {
            // Any array is accepted and the queue has no cap, so it can grow past 512.
            buffers.Enqueue(o);
        }
    }
}
