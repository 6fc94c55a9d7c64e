/*
 * Serializable record of one deal's reference, price and amount. The constructor stamps time with
 * local time and leaves price and amount at 0.
 */
using System;

namespace FxServerAdapter
{   
	[ Serializable ] 	
	public class SuccessfulDeal
	{		
		public string DealRef;
		public double DealPrice;
		public double DealAmount;
		public DateTime time;

		public SuccessfulDeal()
		{
			this.DealRef = string.Empty;						
			this.time = DateTime.Now;
		}                
	}
}
