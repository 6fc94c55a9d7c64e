using System;
using System.IO;
using Xunit;

// The tests share the stand-in servers' ports and the process's application data folder, which
// FreshConfigHome points at the running test's own folder: they run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALNOTIA.Tests
{
    /// <summary>
    /// Points the user's application data folder, where Core keeps its settings and the user's
    /// code, at a fresh temp folder for each test, so that no test sees the files of another test,
    /// of an earlier run or of a run beside it.
    /// </summary>
    public abstract class FreshConfigHome : IDisposable
    {
        private readonly string _configHome = Path.Combine(Path.GetTempPath(), "m4-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        protected FreshConfigHome()
        {
            Directory.CreateDirectory(_configHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            Directory.Delete(_configHome, true);
        }
    }
}
