namespace FxServerClient.Resources
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name (with
	/// the format slots its callers fill), nothing decoded.
	/// </summary>
	public static class StringResources
	{
		public const string RequestedContract = "RequestedContract";
		public const string Delimeter = "Delimeter";
		public const string Disconnect = "Disconnect";
		public const string ClientDisconnected = "ClientDisconnected{0}";
		public const string DisconnectException = "DisconnectException";
	}
}

namespace FxServerClient
{
	/// <summary>
	/// Placeholder for a string table that is not in the tree: each member is its own name.
	/// </summary>
	public static class zaldeMexResourcesStringResources
	{
		public const string PFLibName = "PFLibName";
	}
}
