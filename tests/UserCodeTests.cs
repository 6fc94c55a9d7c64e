using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using Xunit;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// User code through Core's code tools: the wizard's settings become a source file in the code
    /// folder, the builder compiles the folder, the manager holds and creates the objects.
    /// </summary>
    public class UserCodeTests : FreshConfigHome
    {
        private readonly GALNOTIA.Core.Core _core;

        public UserCodeTests()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            _core = new GALNOTIA.Core.Core();
        }

        public override void Dispose()
        {
            _core.CodeManager.Cleanup();
            base.Dispose();
        }

        [Fact]
        public void GeneratedIndicatorComputesItsSeriesOverTheChartBars()
        {
            // A unique name per test, because the builder compiles the whole folder and the
            // lookups below expect a single match by name.
            string name = "Median" + Guid.NewGuid().ToString("N");
            var settings = new IndicatorCodeSettings
            {
                Name = name,
                Body = "protected override int Start() { for (int i = 0; i < Bars; i++) Series[0].Values[i] = (High[i] + Low[i]) / 2; return 0; }"
            };
            settings.Series.Add(new IndicatorSeries("Median"));
            Assert.False(Build(_core.FolderManager.IndicatorsDirectory, name, _core.CodeGenerator.GenerateIndicator(settings)).Errors.HasErrors);

            IIndicator indicator = _core.CodeManager.CreateIndicator(_core.CodeManager.CustomIndicators.Single(i => i.Name == name));
            indicator.SetCore(_core);
            indicator.SetChart(new TestChart(3).Chart);
            // The indicator's Start computes (High + Low) / 2, so bar i gives (12 + i + 10 + i) /
            // 2 = 11 + i.
            Assert.True(indicator.BaseInit());
            indicator.BaseStart();

            // Values run oldest first; bar i has High 12 + i and Low 10 + i.
            Assert.Equal(new[] { 11.0, 12.0, 13.0 }, indicator.Series[0].Values);
            Assert.Contains(_core.CodeManager.Indicators, i => i.Name == name);
        }

        [Fact]
        public void GeneratedExpertAdvisorRunsOnEveryNewQuote()
        {
            string name = "Follower" + Guid.NewGuid().ToString("N");
            var settings = new ExpertAdvisorCodeSettings
            {
                Name = name,
                Body = "protected override int Start() { Ticks++; LastClose = Close[0]; return 0; }"
            };
            settings.Properties.Add(new Property("Int32", "Ticks", "0"));
            settings.Properties.Add(new Property("double", "LastClose", "0.0"));
            Build(_core.FolderManager.EaDirectory, name, _core.CodeGenerator.GenerateExpertAdvisor(settings));

            IExpertAdvisor ea = _core.CodeManager.CreateExpertAdvisor(_core.CodeManager.ExpertAdvisers.Single(e => e.Name == name));
            var chart = new TestChart(2);
            ea.SetChart(chart.Chart);
            ea.BaseInit();
            ea.BaseStart();
            chart.Bars.Add(new Bar { BarTime = chart.Bars[1].BarTime.AddMinutes(1), High = 20, Low = 18, Close = 19.5m });
            // Start runs once from BaseStart and once here, so Ticks is 2; Close[0] is the newest
            // bar, the one just added, 19.5.
            ea.NewQuoteIncome();

            Assert.Equal(2, Read(ea, "Ticks"));
            Assert.Equal(19.5, Read(ea, "LastClose"));
        }

        [Fact]
        public void ScriptAlertIsKeptAndAnnouncedAndItsPrintReachesTheOutput()
        {
            string name = "Notify" + Guid.NewGuid().ToString("N");
            var settings = new ScriptCodeSettings { Name = name, Body = "protected override int Start() { Alert(\"Close \" + Close[0]); Print(\"done\"); return 0; }" };
            Build(_core.FolderManager.ScriptsDirectory, name, _core.CodeGenerator.GenerateScript(settings));
            var alerts = new List<string>();
            var lines = new List<string>();
            // Attached before the script runs, so the alert and the print are both caught.
            _core.AlertManager.NewAlert += alerts.Add;
            _core.OutputManager.Message += (s, e) => lines.Add(e.Message);

            IScript script = _core.CodeManager.CreateScript(_core.CodeManager.Scripts.Single(i => i.Name == name));
            script.SetCore(_core);
            script.SetChart(new TestChart(2).Chart);
            script.BaseInit();
            // Close[0] is the newer of the two bars, whose close is 12.
            script.BaseTick(new SourceData(), true);

            Assert.Equal(new[] { "Close 12" }, alerts);
            Assert.Equal("Close 12", _core.AlertManager.Alerts.Single().Message);
            Assert.Equal(new[] { "done" }, lines);
        }

        [Fact]
        public void RebuiltIndicatorTakesOverTheParametersOfTheOldOne()
        {
            string name = "Average" + Guid.NewGuid().ToString("N");
            var settings = new IndicatorCodeSettings { Name = name };
            settings.Properties.Add(new Property("Int32", "Period", "14"));
            settings.Series.Add(new IndicatorSeries("Main"));
            Build(_core.FolderManager.IndicatorsDirectory, name, _core.CodeGenerator.GenerateIndicator(settings));
            IIndicator old = _core.CodeManager.CreateIndicator(_core.CodeManager.CustomIndicators.Single(i => i.Name == name));
            // Generated properties are not on IIndicator, so they are set through reflection;
            // Int32 takes the boxed 20.
            old.GetType().GetProperty("Period").SetValue(old, 20);
            old.Series[0].Width = 3;

            bool updated = false;
            _core.CodeManager.CodeUpdated += () => updated = true;
            // Recompiling the unchanged folder still yields a new type, so the rebuilt indicator
            // is not the old one.
            _core.CodeBuilder.CompileCode();
            IIndicator rebuilt = _core.CodeManager.CreateIndicator(_core.CodeManager.CustomIndicators.Single(i => i.Name == name));
            // The old and new objects are of different types, so the values are carried over by
            // name.
            rebuilt.UpdateProperties(old);

            Assert.True(updated);
            Assert.NotEqual(old.GetType(), rebuilt.GetType());
            Assert.Equal(20, Read(rebuilt, "Period"));
            Assert.Equal(3, rebuilt.Series[0].Width);
        }

        [Fact]
        public void SyntaxErrorIsReportedWithItsLineAndLoadsNothing()
        {
            string name = "Broken" + Guid.NewGuid().ToString("N");
            var settings = new IndicatorCodeSettings { Name = name, Body = "protected override int Start() { return 0 }" };
            string code = _core.CodeGenerator.GenerateIndicator(settings);
            // Line endings are normalised before counting, and the index is made 1-based to match
            // the compiler's line numbers.
            int line = code.Replace("\r\n", "\n").Split('\n').ToList().FindIndex(l => l.Contains("return 0 }")) + 1;
            bool updated = false;
            _core.CodeManager.CodeUpdated += () => updated = true;

            CompilerResults results = Build(_core.FolderManager.IndicatorsDirectory, name, code);

            CompilerError error = results.Errors.Cast<CompilerError>().Single(e => !e.IsWarning);
            Assert.Equal(line, error.Line);
            Assert.Equal(name + _core.UserCodeFileExt, Path.GetFileName(error.FileName));
            // A failed build raises no CodeUpdated and leaves the broken indicator unlisted.
            Assert.False(updated);
            Assert.DoesNotContain(_core.CodeManager.CustomIndicators, i => i.Name == name);
        }

        [Fact]
        public void ArraySearchLooksFromStartToEnd()
        {
            var bars = new Array<int>(new[] { 1, 3, 5, 7, 9 });

            // The range 2 to 5 covers 5, 7, 9 and finds 7 at index 3. Read as index and count, 2
            // and 5 would run past the five elements.
            Assert.Equal(3, bars.BinarySearch(2, 5, 7, Comparer<int>.Default));
            // The 3 sits before the start index, so it is not found.
            Assert.True(bars.BinarySearch(2, 5, 3, Comparer<int>.Default) < 0);
        }

        private CompilerResults Build(string directory, string name, string code)
        {
            string file = Path.Combine(directory, name + _core.UserCodeFileExt);
            File.WriteAllText(file, code);
            CompilerResults results = null;
            Action<CompilerResults> handler = r => results = r;
            _core.CodeBuilder.CodeCompiled += handler;
            _core.CodeBuilder.CompileCode();
            // Detached so a later compile in the same test does not overwrite the result.
            _core.CodeBuilder.CodeCompiled -= handler;
            return results;
        }

        /// <summary>
        /// Generated members are not on the user-code interfaces, so they are read through
        /// reflection.
        /// </summary>
        private static object Read(object userCode, string property)
        {
            return userCode.GetType().GetProperty(property).GetValue(userCode);
        }

        /// <summary>
        /// A chart that answers the symbol and the bars, all that this user code reads of it.
        /// </summary>
        private class TestChart : RealProxy
        {
            public readonly List<Bar> Bars;

            /// <summary>
            /// Only Symbol and Bars are answered; any other chart call throws, so new chart use by
            /// user code shows at once.
            /// </summary>
            public TestChart(int count) : base(typeof(IChart))
            {
                // Bar i has Open 11 + i, High 12 + i, Low 10 + i and Close 11 + i, one minute
                // apart.
                Bars = Enumerable.Range(0, count)
                    .Select(i => new Bar { BarTime = new DateTime(2024, 1, 1).AddMinutes(i), Open = 11 + i, High = 12 + i, Low = 10 + i, Close = 11 + i })
                    .ToList();
            }

            public IChart Chart
            {
                get { return (IChart)GetTransparentProxy(); }
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = call.MethodName == "get_Symbol" ? "EURUSD" : call.MethodName == "get_Bars" ? (object)Bars : throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
