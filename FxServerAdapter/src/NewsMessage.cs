/*
 * Serializable news item with an ID, a timestamp, four message text fields, a NewsType, and Action
 * and Exists values held as plain integers.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using ixroRo;

namespace FxServerAdapter
{
	[Serializable]
	public class NewsMessage
	{
        public int NewsID;
        public DateTime NewsTime;
        public string MessageEng;
        public string MessageTC;
        public string MessageSC;
        public string MessageJP;
        public NewsType Type;
        public int Action;
        public int Exists;
    }
}
