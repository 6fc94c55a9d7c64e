/*
 * Encodes a field as UTF-8 name bytes, then byte 17, then UTF-8 value bytes, then byte 18.
 */
using System.Collections.Generic;
using System.Text;

namespace FxServerAdapter
{
	internal class FieldEncoder
	{
		public static byte[] EncodeField(string name, string value)
		{
			int length = name.Length;
			int length2 = value.Length;
			List<byte> list = new List<byte>(Encoding.UTF8.GetBytes(name));
			list.Add(17);
			list.AddRange(Encoding.UTF8.GetBytes(value));
			list.Add(18);
			// For name "a" and value "b" the result is 97, 17, 98, 18.
			return list.ToArray();
		}
	}
}
