/*
 * Looks up localized error messages by code from one of three per-language maps chosen by culture.
 * The static constructor registers a map for each of LCIDs 1033, 1028 and 2052, then runs the
 * three message setup methods. InitErrorMessage points LCID and MessagesMap2 at one of those maps,
 * and both GetMessage overloads read MessagesMap2. That call therefore sets the language of every
 * later lookup, as static state shared by all callers.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace FxServerAdapter
{
	public partial class FxServerError
	{			
		//=================================
		//| attribute property |
		//=================================
		private static readonly ConcurrentDictionary<int, ConcurrentDictionary<string,string>> LanguageMaps = new ConcurrentDictionary<int, ConcurrentDictionary<string,string>>(10, 3);
		/// <summary>
		/// Starts at 1033, and each InitErrorMessage call overwrites it together with MessagesMap2.
		/// </summary>
		public static int LCID =1033;
		
			/// <summary>
			/// ConcurrentDictionary<string,string> - Property
			/// To get or set the MessagesMap
			/// 中文 - 要讀取或設置的消息圖
			/// </summary>
			public static ConcurrentDictionary<string,string> MessagesMap2 { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
		//===========================	
		//| class constructor |
		//===========================
		/// <summary>
		/// initialize all class static property
		/// 中文 - 初始化所有類的靜態屬性
		/// </summary>
		static FxServerError()
		{
            // GetOrAdd keeps a map that already exists under the key, so each LCID holds one map.
            // LanguageMaps was built with concurrency level 10 and initial capacity 3 to hold
            // these three keys.
            LanguageMaps.GetOrAdd(1033, new ConcurrentDictionary<string, string>()); //English
            LanguageMaps.GetOrAdd(1028, new ConcurrentDictionary<string, string>()); //Chinese Traditional
            LanguageMaps.GetOrAdd(2052, new ConcurrentDictionary<string, string>()); //Chinese Simplified

			 English_Messages();
			 Chinese_Traditional_Messages();
			 Chinese_Simplified_Messages();
		}

        //=================================
        //| class methods |
        //=================================
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessage(string messageCode)
        {
            // The code is trimmed for the lookup and for the fallback. A missing " E01 " returns
            // "E01", and a value that is found is returned trimmed.
            if (MessagesMap2.ContainsKey(messageCode.Trim()))
            {
                return MessagesMap2[messageCode.Trim()].Trim();
            }
            else
            {
                return messageCode.Trim();
            }                            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessage(string messageCode, string extraInfo)
        {                      
            string message = GetMessage(messageCode);

            // Only these two codes get placeholder substitution, and the check uses the untrimmed
            // code. An extraInfo of "USD,JPY" splits into two tokens that fill {Currency1} and
            // {Currency2}. "USD" or "USD,JPY,EUR" gives one or three tokens and leaves the message
            // unchanged, as a null extraInfo does.
            if (messageCode == "anAnR1F3zcMf6" || messageCode == "anAnR1F3zcMf9")
            {
                if (extraInfo != null)
                {
                    string[] tokens = extraInfo.Split(',');

                    if (tokens.Length == 2)
                        message = message.Replace("{Currency1}", tokens[0]).Replace("{Currency2}", tokens[1]);
                }
            }

            return message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitErrorMessage(CultureInfo ci)
        {
                // Culture names are matched exactly, so zh-HK, zh or en-GB all fall through to the
                // 1033 map. The static constructor adds all three keys before this can run, so the
                // indexer finds each LCID used here.
                if (ci.Name == "zh-CN")
                {
                    LCID = 2052;
                    MessagesMap2 = LanguageMaps[LCID];
                    return;
                }
                if (ci.Name == "zh-TW")
                {
                    LCID = 1028;
                    MessagesMap2 = LanguageMaps[LCID];
                    return;
                }
                
                LCID = 1033;
                MessagesMap2 = LanguageMaps[LCID];
        } 

		/// <summary>
		/// Default constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		 public FxServerError ()
		{							
		}
    }
}
