using System;

namespace lH2Ocn1cv4LJWPa6Bi
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: the id as decimal text.
	/// </summary>
	public static class sOM6XgHTsofAi9eKnx
	{
		public static string GHkRvHVHQ1(int id)
		{
			return id.ToString();
		}
	}
}

namespace zaldeMex
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: the id as decimal text.
	/// </summary>
	public static class CustomIO
	{
		public static string GetString(int id)
		{
			return id.ToString();
		}
	}
}

namespace FxServerAdapter
{
	/// <summary>
	/// Placeholder for encrypted string literals: the bytes as hex, nothing decoded.
	/// </summary>
	public static class Crypto03
	{
		public static string exec2(byte[] data)
		{
			return BitConverter.ToString(data).Replace("-", "");
		}
	}
}
