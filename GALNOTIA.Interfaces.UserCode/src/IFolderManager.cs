namespace GALNOTIA.Interfaces
{
    /// <summary>
    /// The files and folders of the terminal.
    /// </summary>
    public interface IFolderManager
    {
        /// <summary>
        /// All members are read-only path strings; no folder can be relocated through this
        /// interface.
        /// </summary>
        string MainDirectory { get; }

        string SettingFile { get; }

        string WatchListFile { get; }

        string CodeDirectory { get; }

        string IndicatorsDirectory { get; }

        string EaDirectory { get; }

        string ScriptsDirectory { get; }

        string ChartTemplateDirectory { get; }

        string ReportsDirectory { get; }

        string SoundDirectory { get; }

        string WorkspaceDirectory { get; }

        string ScreenshotDirectory { get; }
    }
}
