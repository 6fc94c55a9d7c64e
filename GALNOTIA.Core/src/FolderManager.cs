namespace GALNOTIA.Core
{
    using System;
    using System.IO;
    using GALNOTIA.Interfaces;

    /// <summary>
    /// The terminal's files and folders, all under the user's application data folder. The
    /// folders are created when missing.
    /// </summary>
    public class FolderManager : IFolderManager
    {
        public FolderManager()
        {
            // Per-user roaming application data, and every other path below is built on this one.
            MainDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "M4");
            SettingFile = Path.Combine(MainDirectory, "settings.dat");
            WatchListFile = Path.Combine(MainDirectory, "WatchList.xml");
            CodeDirectory = Path.Combine(MainDirectory, "Code");
            IndicatorsDirectory = Path.Combine(CodeDirectory, "Indicators");
            EaDirectory = Path.Combine(CodeDirectory, "Experts");
            ScriptsDirectory = Path.Combine(CodeDirectory, "Scripts");
            ChartTemplateDirectory = Path.Combine(MainDirectory, "ChartTemplates");
            ReportsDirectory = Path.Combine(MainDirectory, "Reports");
            SoundDirectory = Path.Combine(MainDirectory, "Sounds");
            WorkspaceDirectory = Path.Combine(MainDirectory, "Workspaces");
            ScreenshotDirectory = Path.Combine(MainDirectory, "Screenshots");

            // CreateDirectory also makes missing parents, so MainDirectory and CodeDirectory come
            // with their subfolders, and it does nothing for a folder already there. SettingFile
            // and WatchListFile are only paths, and no file is created. A failure to create, such
            // as denied access, leaves the constructor with an exception.
            foreach (var directory in new[] { IndicatorsDirectory, EaDirectory, ScriptsDirectory, ChartTemplateDirectory,
                                              ReportsDirectory, SoundDirectory, WorkspaceDirectory, ScreenshotDirectory })
            {
                Directory.CreateDirectory(directory);
            }
        }

        public string MainDirectory { get; private set; }

        public string SettingFile { get; private set; }

        public string WatchListFile { get; private set; }

        public string CodeDirectory { get; private set; }

        public string IndicatorsDirectory { get; private set; }

        public string EaDirectory { get; private set; }

        public string ScriptsDirectory { get; private set; }

        public string ChartTemplateDirectory { get; private set; }

        public string ReportsDirectory { get; private set; }

        public string SoundDirectory { get; private set; }

        public string WorkspaceDirectory { get; private set; }

        public string ScreenshotDirectory { get; private set; }
    }
}
