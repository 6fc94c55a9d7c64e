using System;

namespace ixroRo
{
	/// <summary>
	/// One result of a multiple-order request; the amount, price and time are filled through out
	/// arguments, so they are fields.
	/// </summary>
	[Serializable]
	public class OrderRequestResult
	{
		public string RequestID;
		public string mFReference;
		public string mFReferenceType;
		public double Amount;
		public double Price;
		public DateTime ExTime;
	}
}
