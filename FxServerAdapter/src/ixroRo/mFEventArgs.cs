using System;

namespace ixroRo
{
	public class mFEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Set only by the constructor, so every handler sees the value it was raised with.
		/// </summary>
		public T Value { get; private set; }

		public mFEventArgs(T value)
		{
			Value = value;
		}
	}

	public class mFEventArgs<T1, T2> : EventArgs
	{
		public T1 Value1 { get; private set; }
		public T2 Value2 { get; private set; }

		public mFEventArgs(T1 value1, T2 value2)
		{
			Value1 = value1;
			Value2 = value2;
		}
	}
}
