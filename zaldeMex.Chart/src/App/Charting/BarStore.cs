/*
 * Keeps price bars grouped by instrument name and then by time scale, each group held in a list
 * kept in ascending LocalTime order. AddBar creates the nested dictionary and list the first time
 * an instrument or scale is seen. Later bars for an existing group go through MergeBar, which
 * updates a bar with the same time or inserts the new one in order. GetBars returns a read-only
 * view of one group.
 */
using System.Collections.Generic;
using zaldeMex.Chart;
using zaldeMex.Common;
using zaldeMex.Net;
using NLog;

namespace App.Charting
{
    class BarStore
    {
        private Dictionary<string, Dictionary<TimeScale, List<BarData>>> bars;

        public BarStore()
        {
            bars = new Dictionary<string, Dictionary<TimeScale, List<BarData>>>();
        }

        /// <summary>
        /// Returns null, not an empty collection, when nothing has been added for that instrument
        /// or scale; the returned view is not a copy and shows later merges into the same list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<BarData> GetBars(string instrumentName, TimeScale scale)
        {

            if (bars.ContainsKey(instrumentName) && bars[instrumentName].ContainsKey(scale))
            {
                return bars[instrumentName][scale].AsReadOnly();
            }
            return null;
        }

        public void AddBar(BarData bar)
        {
            if (bars.ContainsKey(bar.InstrumentName))
            {
                if (bars[bar.InstrumentName].ContainsKey(bar.Scale))
                {
                    MergeBar(bars[bar.InstrumentName][bar.Scale], bar);
                }
                else
                {
                    List<BarData> data = new List<BarData>();
                    data.Add(bar);
                    bars[bar.InstrumentName].Add(bar.Scale, data);
                }
            }
            else
            {
                List<BarData> data = new List<BarData>();
                data.Add(bar);
                Dictionary<TimeScale, List<BarData>> dic = new Dictionary<TimeScale, List<BarData>>();
                dic.Add(bar.Scale, data);
                bars.Add(bar.InstrumentName, dic);
            }
        }

        /// <summary>
        /// Relies on the list already being sorted by LocalTime; e.g. times 1, 3, 5 and a new bar
        /// at 4: at z=2, 4 &lt; 5, so it is inserted at index 2, giving 1, 3, 4, 5, while a bar at
        /// 6 falls through and is appended.
        /// </summary>
        private void MergeBar(IList<BarData> list, BarData bar)
        {
            for (int z = 0; z < list.Count; z++)
            {
                // On an equal time the stored object is kept and only its price and volume fields
                // are overwritten, so anyone holding that bar sees the update.
                if (bar.LocalTime == list[z].LocalTime)
                {
                    list[z].ActivePrice = bar.ActivePrice;
                    list[z].High = bar.High;
                    list[z].Last = bar.Last;
                    list[z].Low = bar.Low;
                    list[z].Open = bar.Open;
                    list[z].Volume = bar.Volume;
                    return;
                }
                else if (bar.LocalTime < list[z].LocalTime)
                {
                    list.Insert(z, bar);
                    return;
                }
            }
            list.Add(bar);
        }
    }
}
