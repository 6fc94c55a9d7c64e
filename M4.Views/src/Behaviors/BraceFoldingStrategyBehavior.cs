/*
 * Adds C# indentation and brace-based code folding to the attached CodeEditor. On attach it
 * installs a FoldingManager in the text area, computes the foldings once, and then starts a timer
 * that recomputes them every two seconds. Detaching stops the timer, removes its handler and
 * uninstalls the manager, in that order.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using GALNOTIA.Views.CodeEditor;

namespace GALNOTIA.Views.Behaviors
{
    public class BraceFoldingStrategyBehavior : Behavior<GALNOTIA.Views.CodeEditor.CodeEditor>
    {
        #region Internal Properties

        private readonly DispatcherTimer foldingUpdateTimer;
        FoldingManager foldingManager;
        AbstractFoldingStrategy foldingStrategy;

        #endregion

        #region Constructor

        public BraceFoldingStrategyBehavior()
        {
            // The timer is created here, before any attach, so that OnDetaching always has one to
            // stop.
            foldingUpdateTimer = new DispatcherTimer();        
        }

        #endregion

        #region Protected Functions

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.TextArea.IndentationStrategy = new CSharpIndentationStrategy(AssociatedObject.Options);
            foldingManager = FoldingManager.Install(AssociatedObject.TextArea);
            foldingStrategy = new BraceFoldingStrategy();
            // The initial pass makes the folds appear at once instead of after the first
            // two-second tick.
            foldingStrategy.UpdateFoldings(foldingManager, AssociatedObject.Document);

            // Foldings are refreshed by polling, not on each edit, so a change made to the braces
            // can take up to two seconds to show as a fold.
            foldingUpdateTimer.Interval = TimeSpan.FromSeconds(2);
            foldingUpdateTimer.Tick += foldingUpdateTimer_Tick;
            foldingUpdateTimer.Start();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            foldingUpdateTimer.Stop();
            foldingUpdateTimer.Tick -= foldingUpdateTimer_Tick;
            // The timer is stopped first, so no tick can reach the manager after it has been
            // uninstalled.
            FoldingManager.Uninstall(foldingManager);
        }

        #endregion

        #region Event Handlers

        void foldingUpdateTimer_Tick(object sender, EventArgs e)
        {
            // The strategy is set only in OnAttached, so this guard covers a tick that arrives
            // before it exists.
            if (foldingStrategy == null)
                return;

            foldingStrategy.UpdateFoldings(foldingManager, AssociatedObject.Document);
        }

        #endregion
    }
}
