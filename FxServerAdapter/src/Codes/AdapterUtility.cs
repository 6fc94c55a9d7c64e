using NLog;

namespace Utility
{
	public static class AdapterUtility
	{
		public static Logger Logger(string name)
		{
			return LogManager.GetLogger(name);
		}
	}
}

namespace PrivateProtectedClassController
{
	/// <summary>
	/// A service and function code pair whose small messages are not logged.
	/// </summary>
	public class SCFCkeyForSkipLog
	{
		public byte nSC;
		public byte nFC;

		public SCFCkeyForSkipLog(byte sc, byte fc)
		{
			nSC = sc;
			nFC = fc;
		}
	}
}
