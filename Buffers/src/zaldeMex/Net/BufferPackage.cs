namespace zaldeMex.Net
{
    /// <summary>
    /// BytesCount gives how many leading bytes of buffer hold received data.
    /// </summary>
    public class BufferPackage
    {
        public int BytesCount;

        public byte[] buffer;

        public byte this[int index]
        {
            get
            {
                // Bounds come from the array length, not from BytesCount.
                return buffer[index];
            }
        }
    }
}
