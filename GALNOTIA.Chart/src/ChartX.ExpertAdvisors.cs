/*
 * Part of the chart that keeps three locked lists of chart objects (user drawings, position data
 * and market events), syncs them with the underlying StockChartX drawings, and runs the lifecycle
 * of the expert advisors attached to the chart. Each object is added to its list under a lock and
 * then drawn outside it. Mouse-up, Delete-key, drawing-complete and selection callbacks keep the
 * user-drawn list in step with what is on screen. Advisors get the core and chart, pass Init, are
 * listed, then started. Reload and edit paths deinitialize advisors before re-adding them through
 * the same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GALNOTIA.Chart.ChartDrawings;
using GALNOTIA.Chart.Properties;
using GALNOTIA.StockChartX;
using GALNOTIA.StockChartX.LineStudies;
using NLog;
using GALNOTIA.Interfaces.UserCode;

namespace GALNOTIA.Chart
{
    public sealed partial class ChartX : StockChartX.StockChartX, IDisposable, IChart
    {
        #region stock chart x implementation

        #region public methods
        /// <summary>
        /// Does nothing if no market event has this name. Otherwise it copies only the description
        /// onto the stored object, then refreshes its text and its drawing from that stored object.
        /// </summary>
        public void EditChartMarketEventObject(ChartObject chartObject)
        {
            var chartObjectFound = this.GetChartMarketEventObjectByName(chartObject.Name);
            if (chartObjectFound == null)
            {
                return;
            }
            chartObjectFound.Description = chartObject.Description;
            chartObjectFound.UpdateContent(this,chartObjectFound.Description);
            chartObjectFound.UpdateMarketEventDataDrawingToChart(this);
        }

        /// <summary>
        /// Returns the names of the market events whose Description equals Type, as a snapshot
        /// taken under the lock.
        /// </summary>
        public List<string> GetExistingMarketEventObject(string Type)
        {
            lock (_chartMarketEvents)
            {
                return _chartMarketEvents.Where(p => p.Description == Type).Select(p => p.Name).ToList();
            }
        }
        public override void RemoveChartMarketEventObject(string objectKey)
        {
            // The base chart removes its drawing first. If no stored event has this key, Remove
            // receives null and the list is left unchanged.
            base.RemoveChartMarketEventObject(objectKey);
            lock (_chartMarketEvents)
            {
                _chartMarketEvents.Remove(GetChartMarketEventObjectByName(objectKey));
            }
        }
        
        /// <summary>
        /// On every completed drawing the arrow and buy/sell selections are cleared. Only an object
        /// held in _tmpChartUserObject is then registered as user-drawn, synced from the chart, and
        /// released so the next completion cannot add it twice.
        /// </summary>
        private void ChartPropertiesChangingCallback(object sender, StockChartX.StockChartX.UserDrawingCompleteEventArgs e)
        {
            SelectedLineStudyType = (LineStudy.StudyTypeEnum) 10000;
            UpArrowSelected = false;
            DownArrowSelected = false;
            BuySymbolSelected = false;
            SellSymbolSelected = false;
            if (_tmpChartUserObject == null)
            {
                return;
            }
            _tmpChartUserObject.IsUserDrawn = true;
            lock (_chartObjects)
            {
                _chartObjects.Add(_tmpChartUserObject);
            }
            _tmpChartUserObject.UpdateDrawingFromChart(this);
            _tmpChartUserObject = null;
        }

        /// <summary>
        /// Only studies of exactly this runtime type are compared. If keys "Foo" and "Foo" plus the
        /// suffix and 1 exist, the loop goes x=1 (taken), then x=2 and returns the name ending in
        /// 2.
        /// </summary>
        private string GetManagheableStudyName(Type type)
        {
            List<string> studyKeys = this.LineStudiesCollection.Where(p => p.GetType() == type).Select(p => p.Key).ToList();
            int x = 0;
            string result = type.Name;
            while (studyKeys.Contains(result))
            {
                x++;
                result = type.Name + @"((Восстановлено))" + x;
            }
            return result;
        }

        public void AddChartObject(ChartObject drawing)
        {
            lock (_chartObjects)
            {
                _chartObjects.Add(drawing);
            }
            
            drawing.Draw(this);
        }

        /// <summary>
        /// Position data goes to its own list, separate from user drawings and market events, and
        /// is drawn with the given count.
        /// </summary>
        public void AddChartPositions(ChartObject drawing, int count)
        {
            lock (_chartDataObjects)
            {
                _chartDataObjects.Add(drawing);
            }
            
            drawing.DrawUserData(this, count);
        }

        public void AddChartMarketEvent(ChartObject drawing)
        {
            lock (_chartMarketEvents)
            {
                _chartMarketEvents.Add(drawing);
            }

            drawing.DrawMarketEventData(this);
        }

        private void ChartSelectingCallback(object sender, StockChartX.StockChartX.LineStudyMouseEventArgs e)
        {
            // Only line studies that match a managed chart object raise ChartObjectDoubleClicked;
            // any other selection is ignored.
            ChartObject eventObject = GetChartObjectFromKey(e.LineStudy.Key);
            if (eventObject != null)
            {
                ChartObjectHasBeenSelected(eventObject);
            }
        }

        private void ChartObjectHasBeenSelected(ChartObject chartObject)
        {
            if (ChartObjectDoubleClicked != null)
            {
                ChartObjectDoubleClicked(this, new EventArgs<ChartObject>(chartObject));
            }
        }

        private ChartObject GetChartObjectFromKey(string name)
        {
            lock (_chartObjects)
            {
                // SingleOrDefault throws if two objects share a name, so names in _chartObjects
                // must stay unique.
                return _chartObjects.SingleOrDefault(p => p.Name == name);
            }
        }

        private bool IsManageableObject(string name)
        {
            return this.GetChartObjectFromKey(name) != null;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            var obj = SelectedObjectsCollection.OfType<LineStudy>().ToList();
            List<ChartObject> isUserDraw;
            lock (_chartObjects)
            {
                isUserDraw = _chartObjects.Where(p => p.IsUserDrawn).ToList();
            }

            // After a mouse release, for example at the end of a drag, every user-drawn object
            // re-reads its geometry from the chart before the base handler runs. The list is
            // snapshotted so the lock is not held during these updates.
            foreach (ChartObject chartObject in isUserDraw)
            {
                chartObject.UpdateDrawingFromChart(this);
            }
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Selected studies are copied first so removing them does not change the
                // collection being enumerated.
                var obj = SelectedObjectsCollection.OfType<LineStudy>().ToList();
                foreach (var lineStudy in obj)
                {
                    this.RemoveChartObject(lineStudy.Key);
                }
            }
            base.OnKeyDown(e);
        }
        #endregion

        #endregion

        #region expert advisor

        public bool IsExpertsEnabled
        {
            get
            {
                lock (_expertAdvisors)
                {
                    return _expertAdvisors.Count > 0;
                }
            }
        }

        /// <summary>
        /// Core and chart are set before Init so Init can use them. An advisor whose Init throws is
        /// never listed or started. One whose Start throws stays listed.
        /// </summary>
        public void AddExpertAdvisor([NotNull]IExpertAdvisor ea)
        {
            if (ea == null)
                throw new ArgumentNullException(@"ea");
            ea.SetCore(_iCore);
            ea.SetChart(this); 
            if (!TryToCallInit(ea)) return;
            lock (_expertAdvisors)
            {
                _expertAdvisors.Add(ea);
            }
            TryToCallStart(ea);
        }
        public void DeleteExpertAdvisor(string id)
        {
            IExpertAdvisor expert;
            lock (_expertAdvisors)
            {
                // Single throws if no advisor, or more than one, has this id. The advisor is
                // unlisted before its deinit, called with reason code 1.
                expert = _expertAdvisors.Single(p => p.Id == id);
                _expertAdvisors.Remove(expert);    
            }
            TryToCallDeinit(expert, 1);
        }
        public void EditExpertAdvisor(IExpertAdvisor ea)
        {
            IExpertAdvisor expert;
            lock (_expertAdvisors)
            {
                // The listed advisor with the same id is deinitialized with reason code 2. The
                // passed instance then goes through the full Init and Start path.
                expert = _expertAdvisors.Single(p => p.Id == ea.Id);
                _expertAdvisors.Remove(expert);     
            }
            TryToCallDeinit(expert, 2);
            AddExpertAdvisor(ea);
        }
        /// <summary>
        /// Called once the chart has taken a new or updated bar: the indicators are recalculated
        /// on the UI thread first.
        /// The advisors are picked under the lock, but their quote handlers run on a worker thread,
        /// so one that throws stops the rest of that batch and the fault stays inside the task.
        /// </summary>
        public void NewQuoteIncome()
        {
            RecalculateIndicatorsOnUiThread();
            List<IExpertAdvisor> eaToUpdate;  
            lock (_expertAdvisors)
            {
                eaToUpdate = _expertAdvisors.Where(p => p.IsSupportNewQuotes).ToList();    
            }
            Task.Factory.StartNew(() =>
            {
                eaToUpdate.ForEach(p => p.NewQuoteIncome());
            });

        }

        /// <summary>
        /// Each advisor is taken off the list and handed to AddExpertAdvisor, which lists it again
        /// once its Init succeeds.
        /// </summary>
        public void InitializeAllExpertAdvisors()
        {
            List<IExpertAdvisor> eas;
            lock (_expertAdvisors)
            {
                eas = _expertAdvisors.ToList();
                // Clearing is needed because AddExpertAdvisor appends, so without it every
                // successful advisor would appear twice.
                _expertAdvisors.Clear();
            }
            eas.ForEach(InitializeExpert);
        }

        private void InitializeExpert(IExpertAdvisor ea)
        {
            AddExpertAdvisor(ea);
        }

        private void DeinitializeAllEas()
        {
            List<IExpertAdvisor> eas;
            lock (_expertAdvisors)
            {
                // A snapshot is taken because each DeleteExpertAdvisor call removes from the live
                // list.
                eas = _expertAdvisors.ToList();
            }
            eas.ForEach(DeinitilizeExpert);
        }

        private void DeinitilizeExpert(IExpertAdvisor ea)
        {
            DeleteExpertAdvisor(ea.Id);
        }

        /// <summary>
        /// Calls Start again on every listed advisor without repeating Init.
        /// </summary>
        private void ProcessAllExperts()
        {
            List<IExpertAdvisor> eas;
            lock (_expertAdvisors)
            {
                eas = _expertAdvisors.ToList();
            }
            eas.ForEach(TryToCallStart);
        }

        private void ReloadAllExperts()
        {
            List<IExpertAdvisor> currentExpertAdvisers;
            lock (_expertAdvisors)
            {
                currentExpertAdvisers = _expertAdvisors.ToList();
            }
            // Current advisors are split against the code manager's advisers using the name
            // comparer. Those with no match are only logged after all advisors are deinitialized.
            // Matched ones are rebuilt from the adviser found by Token.
            var eaTypes = _iCore.CodeManager.ExpertAdvisers.ToList();

            var comparer = ManageableObjectNameComparer.Instance;
            var expertsToRemove = currentExpertAdvisers.Where(p => !eaTypes.Contains(p, comparer)).ToList();
            var expertsToUpdate = currentExpertAdvisers.Where(p => eaTypes.Contains(p, comparer)).ToList();

            DeinitializeAllEas();
            foreach (var expert in expertsToRemove)
            {
                Logger.Warn(string.Format(@"Советник: {0} был удален. Перезапустите наблюдение", expert.Name));
            }
            foreach (var oldExpert in expertsToUpdate)
            {
                // Single throws unless exactly one adviser has this token, even though the split
                // above matched by name.
                Type type = eaTypes.Single(p => p.Token == oldExpert.Token).GetType();
                IExpertAdvisor ea;
                try
                {
                    // Needs a parameterless constructor. A failure is logged and that advisor is
                    // skipped, leaving it deinitialized and unlisted.
                    ea = (IExpertAdvisor) Activator.CreateInstance(type);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevel.Error, ex, string.Format("Не удалось начать наблюдение за советником. {0}. {1}", type.Name, ex.Message), new object[0]);
                    continue;
                }
                
                // The new instance takes the old advisor's settings before Init runs in
                // AddExpertAdvisor.
                ea.UpdateProperties(oldExpert);
                AddExpertAdvisor(ea);
            }
        }

        /// <summary>
        /// Returns false after logging any exception from BaseInit. AddExpertAdvisor uses this
        /// result to decide whether the advisor is kept.
        /// </summary>
        private static bool TryToCallInit(IExpertAdvisor ea)
        {
            try
            {
                ea.BaseInit();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, @"Ошибка при тестировании советника " + ea.Name, new object[0]);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Any exception from BaseStart is logged and swallowed, so a failing advisor does not stop
        /// the loops that start several.
        /// </summary>
        private static void TryToCallStart(IExpertAdvisor ea)
        {
            try
            {
                ea.BaseStart();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, @"Ошибка при запуске советника " + ea.Name, new object[0]);
            }
        }
        /// <summary>
        /// Passes the reason code through to BaseDeInit: 1 from deletion, 2 from editing.
        /// Exceptions are logged and swallowed so unlisting still completes.
        /// </summary>
        private static void TryToCallDeinit(IExpertAdvisor ea, int i)
        {
            try
            {
                ea.BaseDeInit(i);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, @"Ошибка при тестировании советника " + ea.Name, new object[0]);
            }
        }
        #endregion
    }
}
