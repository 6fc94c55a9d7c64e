/*
 * Base for view models that are displayed through the core's view factory and can close themselves
 * after a countdown. The static helpers show a view, optionally recording it in a shared queue of
 * weak references that ActivateViews later walks to reactivate views still open. Each instance
 * carries the core, a lock shared by the timer callback and subclass close logic, and an optional
 * one-second timer started by StartCountdown that updates the CountDown text and calls the
 * overridable CloseView when time runs out or the data provider disconnects.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels;
using GALNOTIA.ViewModelInterfaces;

namespace GALNOTIA.ViewModels
{
    public abstract class mFViewModelBase : ViewModelBase
    {
        private static object ModelLocker = new object();
        /// <summary>
        /// Weak references let the queue point at shown view models without keeping them alive
        /// after their views are gone.
        /// </summary>
        private static Queue<WeakReference> _viewModelRef = new Queue<WeakReference>();

        private Timer _timer;

        protected static void QueueModel(ViewModelBase viewModelBase)
        {
            lock (ModelLocker)
                _viewModelRef.Enqueue(new WeakReference(viewModelBase));
        }

        private string _countDown;
        private int _countDownSeconds;

        protected readonly ICore _core;
        protected readonly Object _processingLock;

        /// <summary>
        /// Drains the queue under its lock and rebuilds it: references whose targets were
        /// collected, or whose view model has CloseDialog set, are dropped; the rest are activated
        /// and kept in their original order.
        /// </summary>
        public static void ActivateViews()
        {
            Queue<WeakReference> tempQueue = new Queue<WeakReference>();
            WeakReference wre;
            ViewModelBase vmb;

            lock (ModelLocker)
            {
                while (_viewModelRef.Count > 0)
                {
                    wre = _viewModelRef.Dequeue();

                    if (wre.IsAlive)
                    {
                        vmb = wre.Target as ViewModelBase;

                        if (!vmb.CloseDialog)
                        {
                            vmb.Activate();
                            tempQueue.Enqueue(wre);
                        }
                    }
                }

                _viewModelRef = tempQueue;
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one does not queue the view model, so ActivateViews
        /// will not reach it.
        /// </summary>
        public static void DisplayView(ICore core, ViewModelBase viewModelBase, Action action, string context = null)
        {
            core.ViewFactory.ShowView(viewModelBase, action, context);
        }

        public static void DisplayView(ICore core, ViewModelBase viewModelBase)
        {
            QueueModel(viewModelBase);
            core.ViewFactory.ShowView(viewModelBase);
        }

        public static bool DisplayViewAndWait(ICore core, ViewModelBase viewModelBase)
        {
            bool? dialogResult = null;
            QueueModel(viewModelBase);
            dialogResult = core.ViewFactory.ShowDialogView(viewModelBase);
            // A null or false dialog result both count as false.
            return dialogResult.HasValue && dialogResult.Value;
        }

        protected mFViewModelBase(ICore core, int countDownSecond = 0)
        {
            if (core == null)
                throw new ArgumentNullException("core");
            _core = core;
            // Any positive count enables the countdown; zero or negative leaves it disabled, so
            // StartCountdown then creates no timer.
            EnableCountDown = countDownSecond > 0;
            System.Threading.Thread.CurrentThread.CurrentCulture = _core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = _core.CurrentCluture;
            _countDownSeconds = countDownSecond;
            _processingLock = new Object();
        }

        protected void StartCountdown()
        {
            if (EnableCountDown)
            {
                _timer = new Timer();
                // With AutoReset off, each tick restarts the timer itself, so ticks never overlap
                // and stopping simply means not restarting.
                _timer.AutoReset = false;
                _timer.Elapsed += (sender, e) =>
                                      {
                                          lock (_processingLock)
                                          {
                                              // The post-decrement shows the value before counting
                                              // down: starting at 3 the ticks show 3, 2 and 1, and
                                              // the third tick leaves 0 and closes the view about
                                              // three seconds after starting.
                                              CountDown = string.Format(Strings.CloseWindowIn, _countDownSeconds--);
                                              try
                                              {
                                                  if ((EnableCountDown && _countDownSeconds <= 0) || !_core.DataProvider.IsConnected)
                                                  {
                                                      CloseView();
                                                  }
                                                  else
                                                  {
                                                      _timer.Start();
                                                  }
                                              }
                                              catch
                                              {
                                                  // An exception from the connection check or
                                                  // CloseView ends the countdown with no further tick.
                                                  return;
                                              }
                                          }
                                      };

                _timer.Interval = 1000;
                _timer.Start();
            }
        }

        public string CountDown
        {
            get { return _countDown; }
            private set
            {
                if (value.Equals(_countDown)) return;
                _countDown = value;
                OnPropertyChanged("CountDown");
            }
        }

        bool _enableCountDown = false;
        public bool EnableCountDown
        {
            get { return _enableCountDown; }
            set
            {
                _enableCountDown = value;
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _timer != null)
                _timer.Dispose();
        }

        protected virtual void CloseView()
        {
            DialogResult = false;
        }
    }
}
