/*
 * Exposes chart operations to user code and runs each one on the chart's dispatcher thread, where
 * the WPF chart objects live, blocking the caller until it finishes. Most property setters go
 * through UpdateObject<T>, which finds a drawing by name, casts it to the needed type and does
 * nothing if either step fails. Getters and Fibonacci setters report bad input through
 * ChartResult.RunTimeErrors or a nullable RunTimeErrors, null meaning success. The two ray methods
 * convert between price and time along the line through a ray's two anchor points, using a
 * reversed copy of Bars for bar indexes.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using ChartFiboObject = GALNOTIA.Chart.ChartDrawings.ChartFiboObject;
using ChartFiboArc = GALNOTIA.Chart.ChartDrawings.ChartFiboArc;
using ChartRectangle = GALNOTIA.Chart.ChartDrawings.ChartRectangle;
using ChartChannel = GALNOTIA.Chart.ChartDrawings.ChartChannel;
using ChartEllipse = GALNOTIA.Chart.ChartDrawings.ChartEllipse;
using ChartPitchfork = GALNOTIA.Chart.ChartDrawings.ChartPitchfork;
using ChartStdDevChannel = GALNOTIA.Chart.ChartDrawings.ChartStdDevChannel;
using ChartTextObject = GALNOTIA.Chart.ChartDrawings.ChartTextObject;
using ChartLabel = GALNOTIA.Chart.ChartDrawings.ChartLabel;
using ChartRay = GALNOTIA.Chart.ChartDrawings.ChartRay;
using ChartTrendLine = GALNOTIA.Chart.ChartDrawings.ChartTrendLine;
using ChartTrendLineByAngle = GALNOTIA.Chart.ChartDrawings.ChartTrendLineByAngle;
using ChartArrow = GALNOTIA.Chart.ChartDrawings.ChartArrow;
using ChartObject = GALNOTIA.Chart.ChartDrawings.ChartObject;
using StockChartXLib = GALNOTIA.StockChartX;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using GALNOTIA.UserCode;
using Color = System.Windows.Media.Color;
using ObjectVisibility = GALNOTIA.UserCode.ObjectVisibility;
using System.Windows;
using System.Resources;

namespace GALNOTIA.Chart
{
    /// <summary>
    /// Extension helper that gives a typed result from a dispatcher call whether or not the caller
    /// is already on the dispatcher thread.
    /// </summary>
    public static class DispatcherEx
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Invoke<T>(this Dispatcher dispatcher, Func<T> func)
        {
            // CheckAccess is true on the dispatcher's own thread; there func runs directly and the
            // dispatch is skipped.
            if (dispatcher.CheckAccess())
                return func();
            // From any other thread the call blocks until the dispatcher has run func, and the
            // result is cast back to T.
            return (T)dispatcher.Invoke(func);
        }
    }

    public sealed partial class ChartX:StockChartXLib.StockChartX,IDisposable,GALNOTIA.Interfaces.UserCode.IChart
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveObject(string name)
        {
            // RemoveChartObject runs on the dispatcher thread, so callers on any thread can remove
            // a drawing by name.
            Dispatcher.Invoke(() => RemoveChartObject(name));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<string> GetFiboDescription(string name, int index)
        {
            return Dispatcher.Invoke(delegate
            {
                var result = new ChartResult<string>();
                var o = GetChartObjectFromKey(name) as ChartFiboObject;
                // Indexes at or beyond the count of Fibonacci levels are reported as
                // wrongFunctionParameter and leave Value at its default.
                if (index >= o.FiboNumbers.Count)
                {
                    result.RunTimeErrors = RunTimeErrors.wrongFunctionParameter;
                    return result;
                }
                result.Value = o.FiboNumbers[index].Description;
                return result;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors? SetFiboDescription(string name, int index, string text)
        {
            // Returns null on success and wrongFunctionParameter when index is at or beyond the
            // level count, in which case no description changes.
            return Dispatcher.Invoke<RunTimeErrors?>(delegate
            {
                var o = GetChartObjectFromKey(name) as ChartFiboObject;
                if (index >= o.FiboNumbers.Count)
                    return RunTimeErrors.wrongFunctionParameter;
                o.FiboNumbers[index].Description = text;
                return null;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<int> GetBarIndex(string name, double value)
        {
            return Dispatcher.Invoke(delegate
                                         {
                                             // The copy is reversed, so index 0 here is the last
                                             // element of Bars, and the returned bar index counts
                                             // from that end.
                                             var bars = Bars.ToList();
                                             bars.Reverse();
                                             var o = GetChartObjectFromKey(name) as ChartRay;
                                             var time1 = o.Points[0].Time.Ticks;
                                             var price1 = o.Points[0].Price;
                                             var time2 = o.Points[1].Time.Ticks;
                                             var price2 = o.Points[1].Price;

                                             // Inverts the line through the anchors to find the
                                             // time at which it reaches value. The long tick
                                             // difference is divided by a double price difference,
                                             // so the math is floating point. Example: time1 1000,
                                             // price1 10, time2 2000, price2 20, value 15 gives
                                             // 100 ticks per price unit, so 1500 - 1000 + 1000 =
                                             // 1500 ticks. The checked cast throws
                                             // OverflowException when the result is outside long
                                             // range, including the NaN or infinity produced by
                                             // equal anchor prices.
                                             var timeOfValue =
                                                 checked((long)
                                                 ((time2 - time1) / (price2 - price1) * value -
                                                  (time2 - time1) / (price2 - price1) * price1 + time1));
                                             // DateTime throws ArgumentOutOfRangeException if the
                                             // computed ticks fall outside its valid range.
                                             var dt = new DateTime(timeOfValue);
                                             // int.MinValue marks "no bar found" and cannot clash
                                             // with a real list index.
                                             var r = int.MinValue;
                                             // Scans neighbouring pairs for one where bar1 is at
                                             // or after dt and bar2 at or before it. An exact
                                             // match on bar2 gives i + 1; otherwise i, the bar1
                                             // side, is used. Example: times 10:05 at i 0 and
                                             // 10:00 at i 1 with dt 10:02 gives 0.
                                             for (var i = 0; i < bars.Count - 1; i++)
                                             {
                                                 var bar1 = bars[i];
                                                 var bar2 = bars[i + 1];

                                                 if (bar2.BarTime <= dt && bar1.BarTime >= dt)
                                                 {
                                                     if (bar1.BarTime == dt)
                                                     {
                                                         r = i;
                                                         break;
                                                     }
                                                     if (bar2.BarTime == dt)
                                                     {
                                                         r = i + 1;
                                                         break;
                                                     }
                                                     r = i;
                                                     break;
                                                 }
                                             }
                                             // dt outside the time span of the bars, or fewer than
                                             // two bars, leaves the sentinel and is reported as
                                             // WrongPrice.
                                             if (r == int.MinValue)
                                             {
                                                 return new ChartResult<int>
                                                            {
                                                                RunTimeErrors = RunTimeErrors.WrongPrice
                                                            };
                                             } 
                                             // A segment, unlike a ray, only covers the bars
                                             // between its anchors, so an index outside the range
                                             // from GetBarIndexRange is rejected. Reading .Value
                                             // throws InvalidOperationException if either end of
                                             // that range is null.
                                             if (!o.IsRay)
                                             {
                                                 var t = GetBarIndexRange(o.Points[0], o.Points[1], bars);
                                                 var firstBar = t.Item1.Value;
                                                 var lastBar = t.Item2.Value;
                                                 if (r < firstBar || r > lastBar)
                                                 {
                                                     return new ChartResult<int>
                                                                {
                                                                    RunTimeErrors = RunTimeErrors.WrongPrice
                                                                };
                                                 }

                                             }
                                             return new ChartResult<int>
                                                        {
                                                            Value = r
                                                        };
                                         });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<double> GetRayPriceAtBar(string name, int shift)
        {
            // Computes the price of the anchor line at a bar, the inverse of GetBarIndex, with the
            // same reversed bar order for shift.
            return
                Dispatcher.Invoke(
                    delegate
                        {
                            var bars = Bars.ToList();
                            bars.Reverse();
                            var o = GetChartObjectFromKey(name) as ChartRay;
                            var time1 = o.Points[0].Time.Ticks;
                            var price1 = o.Points[0].Price;
                            var time2 = o.Points[1].Time.Ticks;
                            var price2 = o.Points[1].Price;
                            // For a segment the range check runs before bars[shift] is read, so a
                            // shift outside the segment gives WrongPrice.
                            if (!o.IsRay)
                            {
                                var t = GetBarIndexRange(o.Points[0], o.Points[1], bars);
                                var firstBar = t.Item1.Value;
                                var lastBar = t.Item2.Value;
                                if (shift < firstBar || shift > lastBar)
                                {
                                    return new ChartResult<double>
                                               {
                                                   RunTimeErrors = RunTimeErrors.WrongPrice
                                               };
                                }
                            }

                            var time = bars[shift].BarTime.Ticks;
                            // Linear interpolation in ticks. Example: anchors (1000, 10) and
                            // (2000, 20) with a bar at 1500 ticks give 0.01 * 1500 - 0.01 * 1000 +
                            // 10 = 15.
                            var value = checked((price2 - price1)/(time2 - time1)*time -
                                                  (price2 - price1)/(time2 - time1)*time1 + price1);
                            return new ChartResult<double>
                            {
                                Value = value
                            };
                        });
        }

        /// <summary>
        /// Re-creates a drawing under its own name by copying it to "tmp_" + name, removing the
        /// original, copying it back and removing the temporary. The nested RemoveObject calls run
        /// inline because they are already on the dispatcher thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DetachObject(string name, ObjType type, int panel)
        {
            Dispatcher.Invoke(delegate
                            {
                                // The named object of that type on the panel is copied under a
                                // temporary name.
                                var o = ChartObjects.FirstOrDefault(p => p.Name == name && p.ChartPanelNumber == panel && p.Type == type);
                                if (o == null) return;
                                CopyObject(o.Name, "tmp_" + name);
                                RemoveObject(name);
                                // The temporary copy is found, copied back under name and removed,
                                // which leaves only the restored name.
                                var o1 = ChartObjects.FirstOrDefault(p => p.Name == "tmp_" + name && p.Type == type);
                                if (o1 == null) return;
                                CopyObject("tmp_" + name, name);
                                RemoveObject(o1.Name);
                            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetObjectTypeString(string name)
        {
            return Dispatcher.Invoke(delegate
            {
                var o = GetChartObjectFromKey(name);
                // An unknown name gives an empty string; Enum.GetName returns null for a type
                // value that is not a defined ObjType member.
                return o == null ? "" : Enum.GetName(typeof(ObjType), o.Type);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? GetTopPriceInPanel(int index)
        {
            // SingleOrDefault throws InvalidOperationException if more than one panel has the same
            // index; a missing index gives null.
            return  Dispatcher.Invoke(() => PanelsCollection.SingleOrDefault(chartPanel => chartPanel.Index == index) == null
                       ? (double?) null
                       : PanelsCollection.SingleOrDefault(chartPanel => chartPanel.Index == index).Max);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? GetBottomPriceInPanel(int index)
        {
            // Same lookup as GetTopPriceInPanel, returning the panel's Min instead of Max.
            return Dispatcher.Invoke(() => PanelsCollection.SingleOrDefault(chartPanel => chartPanel.Index == index) == null
                       ? (double?) null
                       : PanelsCollection.SingleOrDefault(chartPanel => chartPanel.Index == index).Min);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IBar[] GetSelectedBars()
        {
            return Dispatcher.Invoke(delegate
                       {
                           // Walks backward from the selection start, so with start 10 and count 3
                           // the result holds Bars[10], Bars[9] and Bars[8] in that order.
                           var i = SelectedStartBarIndex;
                           var bars = new IBar[SelectedBarCount];
                           // The length check keeps m inside the array if SelectedBarCount differs
                           // from the value used to size it.
                           for (var m = 0; m < SelectedBarCount && m < bars.Length; m++)
                               bars[m] = Bars[i - m];
                           return bars;
                       });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveScreenShot(string file)
        {
            // The image is written on the dispatcher thread and the caller waits until the save
            // returns.
            Dispatcher.Invoke((() => SaveImageToFile(file)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateObject<T>(string name, Action<T> action) where T : ChartObject
        {
            // Lookup, cast and action all run on the dispatcher thread. An unknown name or an
            // object of another type is skipped silently, so none of the setters below report
            // failure.
            Dispatcher.Invoke((() =>
                    {
                        T co = GetChartObjectFromKey(name) as T;
                        if (co == null) return;
                        action(co);
                    }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool PanelDesinged(int window)
        {
            // True when no panel has this index, i.e. the window number is free. Unlike the other
            // members this reads PanelsCollection on the calling thread.
            return PanelsCollection.All(p => p.Index != window);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRayIsRay(string name, bool value)
        {
            UpdateObject<ChartRay>(name, o => o.IsRay = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFiboArkIsEllipse(string name, bool value)
        {
            UpdateObject<ChartFiboArc>(name, o => o.IsEllipse = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetScale(string name, double value)
        {
            // Typed as the base ChartObject, so any named drawing accepts a scale.
            UpdateObject<ChartObject>(name, o => o.Scale= value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAngle(string name, double value)
        {
            UpdateObject<ChartTrendLineByAngle>(name, o => o.Angle = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetArrowCode(string name, int value)
        {
            UpdateObject<ChartArrow>(name, o => o.ArrowCode = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTimeFrames(string name, int value)
        {
            // The integer is cast straight to ObjectVisibility, so any value is stored without a
            // range check.
            UpdateObject<ChartObject>(name, o => o.TimeFrameVisibility = (ObjectVisibility) value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDeviation(string name, double value)
        {
            UpdateObject<ChartStdDevChannel>(name, o => o.Deviation = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFontSize(string name, float value)
        {
            UpdateObject<ChartTextObject>(name, o => o.FontSize= value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCorner(string name, int value)
        {
            UpdateObject<ChartLabel>(name, o => o.Corner = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetXDistance(string name, int value)
        {
            UpdateObject<ChartLabel>(name, o => o.XDistance = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetYDistance(string name, int value)
        {
            UpdateObject<ChartLabel>(name, o => o.YDistance = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLevels(string name, int value)
        {
            UpdateObject<ChartFiboObject>(name, o => o.Levels = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLevelColor(string name, color value)
        {
            UpdateObject<ChartFiboObject>(name, o => o.LevelColor = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLevelStyle(string name, DashStyle value)
        {
            UpdateObject<ChartFiboObject>(name, o => o.LevelStyle = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLevelWidth(string name, int value)
        {
            UpdateObject<ChartFiboObject>(name, o => o.LevelWidth = value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors? SetFiboValue(string name, int index, double value)
        {
            // Same contract as SetFiboDescription: null on success, wrongFunctionParameter for an
            // index at or beyond the level count.
            return Dispatcher.Invoke<RunTimeErrors?>(delegate
            {
                var o = GetChartObjectFromKey(name) as ChartFiboObject;
                if (index >= o.FiboNumbers.Count)
                    return RunTimeErrors.wrongFunctionParameter;
                o.FiboNumbers[index].Value = value;
                return null;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<double> GetFiboValue(string name, int index)
        {
            // Same contract as GetFiboDescription, reading the level's numeric value.
            return Dispatcher.Invoke(delegate
            {
                var result = new ChartResult<double>();
                var o = GetChartObjectFromKey(name) as ChartFiboObject;
                if (index >= o.FiboNumbers.Count)
                {
                    result.RunTimeErrors = RunTimeErrors.wrongFunctionParameter;
                    return result;
                }
                result.Value = o.FiboNumbers[index].Value;
                return result;
            });
        }
    }
}
