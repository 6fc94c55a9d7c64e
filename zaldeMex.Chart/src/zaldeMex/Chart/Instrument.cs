using System;

namespace zaldeMex.Chart
{
    /// <summary>
    /// One entry of an "INSTS:" list; the fields are
    /// name|decimalPlace|displayOrder|startWeekDay|startTime|endWeekDay|endTime|startBreakTime|endBreakTime|enabled|utc.
    /// </summary>
    public class Instrument
    {
        /// <summary>
        /// Needs at least 11 fields; fewer throws IndexOutOfRangeException, and text that fails to
        /// parse throws FormatException.
        /// </summary>
        public Instrument(string[] fields)
        {
            Name = fields[0];
            DecimalPlace = int.Parse(fields[1]);
            DisplayOrder = int.Parse(fields[2]);
            // The cast is unchecked: 0 means Sunday, and numbers outside 0 to 6 are kept.
            StartWeekDay = (DayOfWeek)int.Parse(fields[3]);
            StartTime = TimeSpan.Parse(fields[4]);
            EndWeekDay = (DayOfWeek)int.Parse(fields[5]);
            EndTime = TimeSpan.Parse(fields[6]);
            StartBreakTime = TimeSpan.Parse(fields[7]);
            EndBreakTime = TimeSpan.Parse(fields[8]);
            // Only the exact text "1" sets a flag; anything else gives false.
            IsEnabled = fields[9] == "1";
            IsUTC = fields[10] == "1";
        }

        public string Name { get; set; }
        public int DecimalPlace { get; set; }
        public int DisplayOrder { get; set; }
        public DayOfWeek StartWeekDay { get; set; }
        public TimeSpan StartTime { get; set; }
        public DayOfWeek EndWeekDay { get; set; }
        public TimeSpan EndTime { get; set; }
        public TimeSpan StartBreakTime { get; set; }
        public TimeSpan EndBreakTime { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsUTC { get; set; }
    }
}
