namespace FxServerClient
{
    public class BufferPackage
    {
        /// <summary>
        /// Set independently of buffer; nothing here checks it against buffer.Length.
        /// </summary>
        public int BytesCount;
        /// <summary>
        /// Stays null until assigned, because the class allocates no array.
        /// </summary>
        public byte[] buffer;
    }
}
