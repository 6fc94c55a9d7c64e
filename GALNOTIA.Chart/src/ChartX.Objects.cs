/*
 * Implements the script-facing object API of the chart. It finds drawn objects by name, reads and
 * changes their anchor points, type and color, counts and deletes them, reads panel price ranges
 * and saves screenshots. Public methods go through TryGetChartObject and the Internal* helpers,
 * which resolve the name, check the point index or object class, run a delegate and then call
 * UpdateDrawingToChart so the change is drawn. Failures come back as RunTimeErrors values, either
 * directly or inside a ChartResult, rather than as exceptions. The _chartObjects list is read
 * under its lock, and panel and rendering work is sent to the Dispatcher.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Threading;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.StockChartX;
using NLog;
using ObjType = GALNOTIA.UserCode.ObjType;

#pragma warning disable 1591

#endregion

namespace GALNOTIA.Chart
{
    /// <summary>
    ///     Представляет собой компонент графика и интерфейс с кодом системы для управления им.
    /// </summary>
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<int> ObjectGetShiftByValue(string name, double value)
        {
            // The ChartRay type argument only makes the lookup fail for objects that are not rays.
            // The lambda itself ignores the cast object and asks GetBarIndex by name.
            return InternalObjectPropertyGetT<int, ChartRay>(name, ray =>
            {
                return GetBarIndex(name, value);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<double> ObjectGetValueByShift(string name, int shift)
        {
            // As above, the ChartRay cast acts only as a type gate. The price is computed by
            // GetRayPriceAtBar from the name and bar shift.
            return InternalObjectPropertyGetT<double, ChartRay>(name, ray =>
            {
                return GetRayPriceAtBar(name, shift);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors ObjectMove(string name, int point, datetime time1, double price1)
        {
            ChartObject chartObject;
            var result1 = TryGetChartObject(name, out chartObject);
            if (result1 != null)
                return (RunTimeErrors) result1;

            // The point index must be at most Count - 1. For a two-point object, point 2 gives 1 <
            // 2 and is rejected before any change is made.
            if ((chartObject.Points.Count - 1) < point)
                return RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;

            // Time and price are both written before the single redraw, so the object is never
            // drawn half-moved.
            chartObject.Points[point].Time = (DateTime) time1;
            chartObject.Points[point].Price = price1;
            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<string> ObjectName(int index)
        {
            var result = new ChartResult<string>();

            List<ChartObject> chartObjects;
            // The list is copied under the lock so indexing works on a stable snapshot, even if
            // objects are added or removed concurrently.
            lock (_chartObjects)
                chartObjects = _chartObjects.ToList();

            // An index equal to or past the count reports OBJECT_DOES_NOT_EXIST rather than
            // throwing.
            if ((index >= chartObjects.Count))
            {
                result.RunTimeErrors = RunTimeErrors.OBJECT_DOES_NOT_EXIST;
                return result;
            }

            result.Value = chartObjects[index].Name;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<int> ObjectsDeleteAll(int panel, int objectType)
        {
            var result = new ChartResult<int>();
            ObjType type;
            // An objectType that is not a defined ObjType value stops here, and nothing is
            // deleted.
            var error = TryGetObjectType(objectType, out type);
            if (error != null)
            {
                result.RunTimeErrors = error;
                return result;
            }

            List<ChartObject> chartObjects;
            // Objects must match both the panel number and the type. The matches are copied under
            // the lock so that removal can happen outside it.
            lock (_chartObjects)
                chartObjects = _chartObjects
                    .Where(objectInfo => objectInfo.ChartPanelNumber == panel)
                    .Where(objectInfo => objectInfo.Type == type)
                    .ToList();

            // Each object is removed by name through RemoveChartObject. The returned value is the
            // number of matches found, not a count of confirmed removals.
            chartObjects.ForEach(o => RemoveChartObject(o.Name));
            result.Value = chartObjects.Count;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<int> GetObjectType(string name)
        {
            var result = new ChartResult<int>();

            ChartObject chartObject;
            var result1 = TryGetChartObject(name, out chartObject);
            if (result1 != null)
            {
                result.RunTimeErrors = result1;
                return result;
            }

            // The enum value is returned as its underlying integer, the same numbering that
            // TryGetObjectType accepts.
            result.Value = (int) chartObject.Type;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChartResult<int> ObjectsTotal(int objectType)
        {
            var result = new ChartResult<int>();

            // The value -1 means all types: it counts every object and skips type validation.
            if (objectType == -1)
            {
                lock (_chartObjects)
                    result.Value = _chartObjects.Count;
                return result;
            }

            ObjType type;
            var error2 = TryGetObjectType(objectType, out type);
            if (error2 != null)
            {
                result.RunTimeErrors = error2;
                return result;
            }

            lock (_chartObjects)
                result.Value = _chartObjects.Count(objectInfo => objectInfo.Type == type);

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FindWindowByName(string name)
        {
            // Returns the ChartPanelNumber of the named object, or -1 when no object has that
            // name.
            var chartObject = GetChartObjectFromKey(name);
            if (chartObject == null)
                return -1;

            return chartObject.ChartPanelNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWindowVisible(int index)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetWindowMaxPrice(int index)
        {
            // Panel data is read on the UI thread through Dispatcher.Invoke, which blocks the
            // caller until the lambda returns.
            var price = Dispatcher.Invoke(() =>
            {
                // The index is a position in PanelsCollection. An index past the end yields null,
                // which the caller turns into -1.
                var chartPanel = PanelsCollection.ElementAtOrDefault(index);
                if (chartPanel == null)
                    return (double?) null;

                // The panel maximum is the largest Max over all of its series.
                var maxArg = chartPanel.ArgsCollection.Max(arg => arg.Max);
                return maxArg;
            });
            if (price == null)
                return -1;
            return (double) price;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetWindowPriceMin(int index)
        {
            // This mirrors GetWindowMaxPrice, taking the smallest Min over the panel's series and
            // returning -1 for an unknown index.
            var price = Dispatcher.Invoke(() =>
            {
                var chartPanel = PanelsCollection.ElementAtOrDefault(index);
                if (chartPanel == null)
                    return (double?) null;

                var minArg = chartPanel.ArgsCollection.Min(arg => arg.Min);
                return minArg;
            });
            if (price == null)
                return -1;
            return (double) price;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RedrawAll()
        {
            // Update runs on the calling thread, unlike UpdateX, which marshals to the UI thread.
            Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveScreenToFile(string filename)
        {
            // The file name is joined to the screenshot directory; a rooted or parent-relative name
            // that leads out of that directory is refused.
            var folder = Path.GetFullPath(_iCore.FolderManager.ScreenshotDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The trailing separator keeps a sibling folder from passing the prefix test. With
            // folder C:\shots\, the name ..\shots2\a.png resolves to C:\shots2\a.png, which does
            // not start with C:\shots\, so the method returns false.
            var file = Path.GetFullPath(Path.Combine(folder, filename));
            if (!file.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                return false;
            try
            {
                // The screenshot is taken and written on the UI thread. Exceptions from either
                // step propagate out of Invoke and are logged below, and the method returns false.
                Dispatcher.Invoke(new Action(() =>
                {
                    var imagesource = GetImageSourceScreenshot();
                    SaveImageToFile(imagesource, file);
                }));
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, e, "SaveScreenToFile", new object[] {});
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateX()
        {
            // From the UI thread the redraw happens at once. From any other thread it is queued
            // with BeginInvoke, and the caller does not wait for it.
            if (Dispatcher.CheckAccess()) Update();
            else Dispatcher.BeginInvoke(new Action(Update));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors InternalSetObjectTime(string name, datetime value, int index)
        {
            ChartObject chartObject;
            var result = TryGetChartObject(name, out chartObject);
            if (result != null)
                return (RunTimeErrors) result;

            // The same bounds rule as ObjectMove applies: index 2 on a two-point object is
            // rejected without changing anything.
            if ((chartObject.Points.Count - 1) < index)
                return RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;

            // Only the time changes here. The point's price is kept, and the object is redrawn
            // afterwards.
            chartObject.Points[index].Time = (DateTime) value;
            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChartResult<datetime> InternalGetObjectTime(string name, int index)
        {
            var result = new ChartResult<datetime>();

            ChartObject chartObject;
            // A null error from TryGetChartObject means success, so HasError stops the method only
            // when the lookup failed.
            result.RunTimeErrors = TryGetChartObject(name, out chartObject);
            if (result.HasError)
                return result;

            // An out-of-range index leaves Value at its default and sets
            // INCORRECT_OBJECT_POINT_INDEX.
            if ((chartObject.Points.Count - 1) < index)
            {
                result.RunTimeErrors = RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;
                return result;
            }

            result.Value = (datetime) chartObject.Points[index].Time;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors InternalSetObjectPrice(string name, double value, int index)
        {
            ChartObject chartObject;
            var result = TryGetChartObject(name, out chartObject);
            if (result != null)
                return (RunTimeErrors) result;

            if ((chartObject.Points.Count - 1) < index)
                return RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;

            // This is the price counterpart of InternalSetObjectTime. It writes one point's price
            // and redraws.
            chartObject.Points[index].Price = value;
            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChartResult<double> InternalGetObjectPrice(string name, int index)
        {
            var result = new ChartResult<double>();

            ChartObject chartObject;
            result.RunTimeErrors = TryGetChartObject(name, out chartObject);
            if (result.HasError)
                return result;

            if ((chartObject.Points.Count - 1) < index)
            {
                result.RunTimeErrors = RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;
                return result;
            }

            result.Value = chartObject.Points[index].Price;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors InternalObjectPropertySet(string name, Action<ChartObject> action)
        {
            ChartObject chartObject;
            var result = TryGetChartObject(name, out chartObject);
            if (result != null)
                return (RunTimeErrors) result;

            // The delegate mutates the object first, and the redraw then reflects the new state.
            // Callers pass only the property change.
            action(chartObject);
            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors InternalObjectPropertySetT<TChartObject>(string name, Action<TChartObject> action)
            where TChartObject : ChartObject
        {
            ChartObject chartObject;
            var result = TryGetChartObject(name, out chartObject);
            if (result != null)
                return (RunTimeErrors) result;
            // A name that exists but belongs to another object class fails here with an error, and
            // the delegate is not run.
            var typedObject = chartObject as TChartObject;
            if (typedObject == null)
                return RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;
            action(typedObject);
            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors InternalObjectPropertySetT<TChartObject>(string name,
            Func<TChartObject, RunTimeErrors?> action)
            where TChartObject : ChartObject
        {
            ChartObject chartObject;
            var result = TryGetChartObject(name, out chartObject);
            if (result != null)
                return (RunTimeErrors) result;
            var typedObject = chartObject as TChartObject;
            if (typedObject == null)
                return RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;

            // The delegate can veto the change by returning an error. The redraw is then skipped,
            // but any fields it already changed stay changed.
            var error = action(typedObject);
            if (error != null)
                return (RunTimeErrors) error;

            chartObject.UpdateDrawingToChart(this);
            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChartResult<TProperty> InternalObjectPropertyGet<TProperty>(string name,
            Func<ChartObject, TProperty> func)
        {
            var result = new ChartResult<TProperty>();

            ChartObject chartObject;
            result.RunTimeErrors = TryGetChartObject(name, out chartObject);
            if (result.HasError)
                return result;

            // No type check is made here, so the delegate receives any ChartObject.
            result.Value = func(chartObject);
            return result;
        }

        /// <summary>
        ///     Универсальный геттер
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChartResult<TProperty> InternalObjectPropertyGetT<TProperty, TChartObject>(string name,
            Func<TChartObject, TProperty> func)
            where TChartObject : ChartObject
        {
            var result = new ChartResult<TProperty>();

            ChartObject chartObject;
            result.RunTimeErrors = TryGetChartObject(name, out chartObject);
            if (result.HasError)
                return result;

            // When the object's class does not match TChartObject, the result carries an error and
            // func is not called.
            var typedObject = chartObject as TChartObject;
            if (typedObject == null)
            {
                result.RunTimeErrors = RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;
                return result;
            }

            result.Value = func(typedObject);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChartResult<TProperty> InternalObjectPropertyGetT<TProperty, TChartObject>(string name,
            Func<TChartObject, ChartResult<TProperty>> func)
            where TChartObject : ChartObject
        {
            var result = new ChartResult<TProperty>();

            ChartObject chartObject;
            result.RunTimeErrors = TryGetChartObject(name, out chartObject);
            if (result.HasError)
                return result;

            var typedObject = chartObject as TChartObject;
            if (typedObject == null)
            {
                result.RunTimeErrors = RunTimeErrors.INCORRECT_OBJECT_POINT_INDEX;
                return result;
            }

            // The delegate's ChartResult replaces the whole result, so both its value and its
            // error pass through unchanged.
            result = func(typedObject);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Tuple<int?, int?> GetBarIndexRange(ChartObjectPoint first, ChartObjectPoint second,
            IList<Bar> bars)
        {
            // int.MinValue marks "not found", because no real bar index can take that value.
            var firstIndex = int.MinValue;
            var secondIndex = int.MinValue;
            for (var i = 0; i < bars.Count; i++)
            {
                var bar = bars[i];
                // Bars are matched by exact time equality, so a point whose time falls between
                // bars never matches. Both checks run on each bar, so two points on the same bar
                // both get that index.
                if (bar.BarTime == first.Time)
                    firstIndex = i;
                if (bar.BarTime == second.Time)
                    secondIndex = i;
                // The scan stops as soon as both indexes are known.
                if (firstIndex != int.MinValue && secondIndex != int.MinValue)
                    break;
            }

            // Min and Max order the pair whichever point comes first. If only the first point is
            // found at 5, Min gives int.MinValue and Max gives 5, so the result is (null, 5). If
            // neither is found, the result is (null, null).
            var startIndex = Math.Min(firstIndex, secondIndex);
            var endIndex = Math.Max(firstIndex, secondIndex);
            return new Tuple<int?, int?>(
                startIndex != int.MinValue ? startIndex : (int?) null,
                endIndex != int.MinValue ? endIndex : (int?) null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors TryAddChartObject(string name, int window, [NotNull] ChartObject chartObject)
        {
            if (chartObject == null)
                throw new ArgumentNullException("chartObject");

            // The name must be non-empty and not yet used by a manageable object, and the window
            // must be an existing panel number. Otherwise the object is never added.
            var result1 = TryPrepareChartObjectBeforeCreate(name, window);
            if (result1 != null)
                return (RunTimeErrors) result1;

            try
            {
                // Adding and the redraw request share one try block. A failure in either is logged
                // and reported as CHART_ERROR.
                AddChartObject(chartObject);
                UpdateX();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, e, "Ошибка при попытке добавить график", new object[] {});
                return RunTimeErrors.CHART_ERROR;
            }

            return RunTimeErrors.NO_ERROR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors? TryGetChartObject(string name, out ChartObject result)
        {
            // The out value is null on every failure path, so callers must check the returned
            // error before using it.
            result = null;

            if (string.IsNullOrEmpty(name))
                return RunTimeErrors.WRONG_STRING_PARAMETER;

            // A return of null means success; a non-null value is the error to pass on.
            result = GetChartObjectFromKey(name);
            if (result == null)
                return RunTimeErrors.OBJECT_DOES_NOT_EXIST;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors? TryValidateExistingName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return RunTimeErrors.WRONG_STRING_PARAMETER;
            // This has the reverse meaning of TryValidateName: an existing manageable object is
            // the success case.
            if (IsManageableObject(name))
                return null;
            return RunTimeErrors.OBJECT_DOES_NOT_EXIST;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors? TryValidateName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return RunTimeErrors.WRONG_STRING_PARAMETER;
            // Names are unique among manageable objects, so creating with a taken name fails with
            // OBJECT_ALREADY_EXIST.
            if (IsManageableObject(name))
                return RunTimeErrors.OBJECT_ALREADY_EXIST;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RunTimeErrors? TryPrepareChartObjectBeforeCreate(string name, int window)
        {
            RunTimeErrors? result;
            result = TryValidateName(name);
            if (result != null)
                return result;
            // The window is matched against ChartPanelNumber, not against the panel's position in
            // PanelsCollection.
            if (!PanelsCollection.Any(panel => panel.ChartPanelNumber == window))
                return RunTimeErrors.SUB_WINDOW_NUMBER_OUT_OF_RANGE;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static RunTimeErrors? TryGetObjectType(int objectType, out ObjType type)
        {
            // The cast always succeeds for any int, so Enum.IsDefined does the real check. The out
            // value holds the cast even when the error is returned.
            type = (ObjType) objectType;
            if (!Enum.IsDefined(typeof (ObjType), type))
                return RunTimeErrors.WRONG_VALUE_OF_OBJECT_TYPE_ID;
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectTime1(string name, datetime value)
        {
            // Point numbers here start at 1 and map to index 0. Time2 and Time3 use indexes 1 and
            // 2.
            return InternalSetObjectTime(name, value, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectPrice1(string name, double value)
        {
            // Price1 writes the price of point index 0, with the same bounds check as the time
            // setters.
            return InternalSetObjectPrice(name, value, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectTime2(string name, datetime value)
        {
            // Time2 sets point index 1. Objects with one point report
            // INCORRECT_OBJECT_POINT_INDEX.
            return InternalSetObjectTime(name, value, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectPrice2(string name, double value)
        {
            // Price2 sets point index 1 and fails on objects with one point.
            return InternalSetObjectPrice(name, value, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectTime3(string name, datetime value)
        {
            // Time3 sets point index 2, so it needs an object with at least three points.
            return InternalSetObjectTime(name, value, 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectPrice3(string name, double value)
        {
            // Price3 sets point index 2 and fails on objects with fewer than three points.
            return InternalSetObjectPrice(name, value, 2);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunTimeErrors SetObjectColor(string name, color value)
        {
            // The color is set on any ChartObject with no class check, and the object is then
            // redrawn by InternalObjectPropertySet.
            return InternalObjectPropertySet(name, chartObject => chartObject.Color = value);
        }
    }
}
