/*
 * Holds two bytes together as a simple mutable public-field pair.
 */
namespace FxServerAdapter
{
	internal class BytePair
	{
		public byte First;

		public byte Second;

		public BytePair(byte first, byte second)
		{
			First = first;
			Second = second;
		}
	}
}
