/*
 * Turns raw response data into values: the framed span at the start of a byte buffer,
 * comma-and-bar text into key-value maps, instrument lists into Instrument objects, and chart
 * packages into BarData. ParseHtmlKeyValues strips line breaks and entities, then hands the text
 * to ParseKeyValuePairs. ParseBars reads scale, name, decimal places and a time-zone flag from the
 * first package, then carries a running bar time and scale through every later row, so packages
 * must be passed in order. A static logger records failures from ParseInstruments and ParseBars.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using zaldeMex.Chart;
using zaldeMex.Common;
using zaldeMex.Net;
using NLog;

namespace FeedParsing
{
    class ResponseParser
    {

        /// <summary>
        /// Shared by all instances and assigned once in the static constructor before any parse can
        /// log.
        /// </summary>
        static ILogger logger_;

        
        /// <summary>
        /// Finds the first byte equal to 42, then counts bytes through the next 42, so the string
        /// includes both delimiters. Example: bytes 42,65,66,42 give begin 0 and length 4, decoded
        /// with Encoding.Default. Anything else returns null.
        /// </summary>
        public String ExtractFramedPayload(BufferPackage bp)
        {

            byte spiltByte = 42;
            bool beginFlag = false;
            bool endFlag = false;

            int displayDataLength = 0;
            int displayDataBeginIndex = 0;

            for (int i = 0; i < bp.BytesCount; i++)
            {
                if (!beginFlag)
                {
                    if (bp[i] == spiltByte)
                    {
                        beginFlag = true;
                        displayDataBeginIndex = i;
                        displayDataLength++;
                    }
                }
                else
                {
                    displayDataLength++;
                    if (bp[i] == spiltByte)
                    {
                        endFlag = true;
                        break;
                    }
                }
            }
            // This is also true when no delimiter was found at all, which is why endFlag is
            // checked too; a frame starting after index 0 gives null.
            if (displayDataBeginIndex == 0)
            {
                if (endFlag)
                {
                    return Encoding.Default.GetString(bp.buffer, displayDataBeginIndex, displayDataLength);
                }
            }
            return null;
        }

        /// <summary>
        /// Entries without exactly two '|' parts are skipped and a repeated key keeps its last
        /// value. Example: "a|1,b|2,a|3,c" yields a=3 and b=2; an empty string yields an empty
        /// dictionary.
        /// </summary>
        public IDictionary<string, string> ParseKeyValuePairs(string text)
        {
            IDictionary<string, string> displayOptionDict = new Dictionary<string, string>();
            string[] options = text.Split(',');
            foreach (string option in options)
            {
                string[] keyValues = option.Split('|');
                if (keyValues.Length == 2)
                {
                    if (displayOptionDict.ContainsKey(keyValues[0]))
                    {
                        displayOptionDict[keyValues[0]] = keyValues[1];
                    }
                    else
                    {
                        displayOptionDict.Add(keyValues[0], keyValues[1]);
                    }

                }
            }
            return displayOptionDict;
        }

        /// <summary>
        /// Only the three listed break spellings are removed; entities are decoded before
        /// splitting, so an encoded comma or bar acts as a separator.
        /// </summary>
        public IDictionary<string, string> ParseHtmlKeyValues(string text)
        {
            // Order matters: "&#160;" becomes "&nbsp;" only after the "&nbsp;" pass, so HtmlDecode
            // turns it into a non-breaking space, not a plain one.
            string replacedText = text.Replace("<br>", "")
                .Replace("<BR>", "")
                .Replace("<BR/>", "")
                .Replace("&nbsp;", " ")
                .Replace("&#160;", "&nbsp;");
            text = WebUtility.HtmlDecode(replacedText);
            
            return ParseKeyValuePairs(text);
        }

        /// <summary>
        /// Removes every "INSTS:" marker and builds one Instrument from each non-empty entry's '|'
        /// fields. The try covers the whole loop, so the first entry that throws stops parsing; the
        /// full text is logged and the instruments built so far are returned.
        /// </summary>
        public IList<Instrument> ParseInstruments(string text)
        {
            List<Instrument> instrumentList = new List<Instrument>();
            try
            {
                string[] instruments = text.Replace("INSTS:", "").Split(',');
                foreach (string instrument in instruments)
                {
                    if (instrument != "")
                    {
                        instrumentList.Add(new Instrument(instrument.Split('|')));
                    }
                }
            }
            catch (Exception ex)
            {
                logger_.Log(NLog.LogLevel.Warn, ex, text); 

            }
            
            return instrumentList;
        }

        /// <summary>
        /// The first package is a header "M10&lt;n&gt;-&lt;name&gt;|&lt;z&gt;|&lt;decimal place&gt;..."; following
        /// packages hold ';'-separated rows. Returns null if the header prefix is missing.
        /// </summary>
        public IList<BarData> ParseBars(IList<BufferPackage> bpList)
        {
            IList<BarData> barDataList = new List<BarData>();

            BufferPackage bp0 = bpList[0];
            String text = Encoding.ASCII.GetString(bp0.buffer, 0, bp0.BytesCount);
            if (!text.StartsWith("M10"))
            {
                return null;
            }

            // The scale is the digits between "M10" and the first '-', the name lies between that
            // '-' and the first '|', the time-zone flag is the one character after that '|', and
            // decimal places are the third '|' field. Example: "M105-ABC|1|2" gives scale 5, name
            // ABC, flag "1", 2 places. Errors here propagate unlogged.
            TimeScale timeScale = (TimeScale)int.Parse(text.Substring("M10".Length, text.IndexOf('-') - "M10".Length));
            string intrumentName = text.Substring(text.IndexOf('-') + 1, text.IndexOf('|') - text.IndexOf('-') - 1);
            int decimalPlace = int.Parse(text.Split('|')[2]);
            string timeZone = text.Substring(text.IndexOf('|') + 1, 1);

            // Running bar time shared across all later packages; offset rows add to it, so an
            // offset row before any "B/" row makes dateTime.Value throw.
            DateTime? dateTime =null;


            for (int i = 1; i < bpList.Count; i++)
            {
                
                var bp = bpList[i];

                var rowDataContent = Encoding.ASCII.GetString(bp.buffer, 0, bp.BytesCount);
                string[] rowData = rowDataContent.Split(';');
             
                foreach (var row in rowData)
                {
                    try
                    {
                        // A blank row, such as the piece after a trailing ';', ends this package:
                        // later rows in the same package are not read.
                        if (row.Trim().Length == 0)
                        {
                            break;
                        }
                        BarData barData = new BarData();
                        // Row layout is time field, '|', open+highDiff-lowDiff+lastDiff, '|',
                        // volume, '|', activity price to the end; t marks the end of the time
                        // field.
                        var t = row.IndexOf('|', 0);
                        string bT = row.Substring(0, t);
                        
                        char[] aChar = row.ToCharArray();
                        
                        // An absolute row "B/<name>><size>><time>" sets name, scale and bar time;
                        // its scale also carries over to later offset rows.
                        if (bT.StartsWith("B/"))
                        {
                            barData.InstrumentName = row.Substring(2, bT.IndexOf('>', 0) - 2);
                            int barSizeIndexBegin = bT.IndexOf('>', 0) + 1;
                            int barSizeIndexEnd = bT.IndexOf('>', barSizeIndexBegin) + 1;
                            char[] aBarSize = new char[barSizeIndexEnd - barSizeIndexBegin - 1];
                            Array.Copy(aChar, barSizeIndexBegin, aBarSize, 0, barSizeIndexEnd - barSizeIndexBegin - 1);
                            barData.Scale = (TimeScale)((int)ValueConverter.Int62Integer(aBarSize, 10));
                            timeScale = barData.Scale;

                            char[] aDateTime = new char[t - barSizeIndexEnd];
                            Array.Copy(aChar, barSizeIndexEnd, aDateTime, 0, t - barSizeIndexEnd);

                            dateTime = ValueConverter.Int62DateTime(aDateTime);

                        }
                        else
                        {
                            // An offset row uses the header name and the latest scale, and adds
                            // its whole-minute number to the previous bar time.
                            barData.InstrumentName = intrumentName;
                            barData.Scale = timeScale;
                            int diffMinu = int.Parse(bT);
                            dateTime = dateTime.Value.AddMinutes(diffMinu);
                        }
                        

                        // Each span runs from just after the previous separator to the next one,
                        // excluding both; the '+' and '-' separators match how the values are
                        // combined below.
                        int openIndexBegin = row.IndexOf('+', t + 1);
                        char[] aOpen = new char[openIndexBegin - t - 1];
                        Array.Copy(aChar, t + 1, aOpen, 0, openIndexBegin - t - 1);


                        int highOpenDiffIndexBegin = row.IndexOf('-', openIndexBegin + 1);
                        char[] aHighOpenDiff = new char[highOpenDiffIndexBegin - openIndexBegin - 1];
                        Array.Copy(aChar, openIndexBegin + 1, aHighOpenDiff, 0, highOpenDiffIndexBegin - openIndexBegin - 1);


                        int lowHighDiffIndexBegin = row.IndexOf('+', highOpenDiffIndexBegin + 1);
                        char[] aLowHighDiff = new char[lowHighDiffIndexBegin - highOpenDiffIndexBegin - 1];
                        Array.Copy(aChar, highOpenDiffIndexBegin + 1, aLowHighDiff, 0, lowHighDiffIndexBegin - highOpenDiffIndexBegin - 1);


                        int lastLowDiffIndexBegin = row.IndexOf('|', lowHighDiffIndexBegin + 1);
                        char[] aLastLowDiff = new char[lastLowDiffIndexBegin - lowHighDiffIndexBegin - 1];
                        Array.Copy(aChar, lowHighDiffIndexBegin + 1, aLastLowDiff, 0, lastLowDiffIndexBegin - lowHighDiffIndexBegin - 1);

                        int volumeIndexBegin = row.IndexOf('|', lastLowDiffIndexBegin + 1);
                        char[] aVolume = new char[volumeIndexBegin - lastLowDiffIndexBegin - 1];
                        Array.Copy(aChar, lastLowDiffIndexBegin + 1, aVolume, 0, volumeIndexBegin - lastLowDiffIndexBegin - 1);

                        char[] aActivityPrice = new char[aChar.Length - volumeIndexBegin - 1];
                        Array.Copy(aChar, volumeIndexBegin + 1, aActivityPrice, 0, aChar.Length - volumeIndexBegin - 1);

                        long openLong = ValueConverter.Int62Long(aOpen);
                        long highOpenDiffLong = ValueConverter.Int62Long(aHighOpenDiff);
                        long lowHighDiffLong = ValueConverter.Int62Long(aLowHighDiff);
                        long lastLowDiffLong = ValueConverter.Int62Long(aLastLowDiff);
                        long volumeLong = ValueConverter.Int62Long(aVolume);
                        long activityPriceLong = ValueConverter.Int62Long(aActivityPrice);

                       
                        // pip is 10 to the power decimalPlace. Example with 2 places: open 12345
                        // gives 123.45, high difference 50 gives 123.95, low difference 100 gives
                        // 122.95, last difference 30 gives 123.25; the activity price is also
                        // measured up from low.
                        double pip = 1;
                        for (int k = 0; k < decimalPlace; k++)
                        {
                            pip *= 10;
                        }

                        double open = openLong / pip;
                        double high = open + highOpenDiffLong / pip;
                        double low = high - lowHighDiffLong / pip;
                        double last = low + lastLowDiffLong / pip;
                        double activityPrice = low + activityPriceLong / pip;



                        // Flag "1" converts the decoded time with ToLocalTime; any other flag
                        // keeps it as decoded.
                        if (timeZone == "1")
                        {
                            barData.LocalTime = dateTime.Value.ToLocalTime();
                        }
                        else
                        {
                            barData.LocalTime = dateTime.Value ;
                        }

                        barData.Open = open;
                        barData.High = high;
                        barData.Low = low;
                        barData.Last = last;
                        barData.Volume = volumeLong;
                        barData.ActivePrice = activityPrice;

                        barDataList.Add(barData);
                    }

                    catch (Exception ex)
                    {
                        // Rethrowing means one bad row aborts the whole call and no partial list
                        // is returned.
                        logger_.Log(NLog.LogLevel.Error, ex, row);
                        throw;
                    }
                }
                

            }
            return barDataList;
        }


        static ResponseParser()
        {
            logger_ = LogManager.GetCurrentClassLogger();
        }
    }
}
