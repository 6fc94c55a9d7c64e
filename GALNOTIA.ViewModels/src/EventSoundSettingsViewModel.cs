/*
 * Lets the user pick a .wav file for each alert event and saves the choice into the matching
 * property of core.Settings. The constructor sets the thread culture, wires the commands and loads
 * the event list. Selecting the first event pulls that event's stored file into SelectedSoundFile
 * through the OnPropertyChanged override. It then writes any missing bundled default sounds into
 * the sound directory and lists that directory's .wav files. Files are always referred to by bare
 * file name and resolved against core.FolderManager.SoundDirectory when played or copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GALNOTIA.Common;
using GALNOTIA.Common.Enums;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModels.Properties;
using GALNOTIA.ViewModelInterfaces.Classes;
using zaldeMex.Settings;

using NLog;

namespace GALNOTIA.ViewModels
{
    public class EventSoundSettingsViewModel : ViewModelBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly ICore core;

        private object lockObj = new object();

        /// <summary>
        /// Backing list for SoundFilesList; it holds file names relative to the sound directory,
        /// with a leading blank entry added by LoadSoundFiles.
        /// </summary>
        private List<string> soundNameList;

        private string errorMessage;
        private string selectedSoundFile;
        private string selectedEvent;
        /// <summary>
        /// Keys are compared against EventSoundEnum names in OkDialog and SelectSoundFileForEvent,
        /// so they must match those names exactly for a choice to be saved or shown.
        /// </summary>
        private ReadOnlyCollection<KeyValuePair<string, string>> eventSounds;

        private ICommand okCommand;
        private ICommand cancelCommand;
        private ICommand browseFileCommand;
        private ICommand playSoundCommand;

        public List<string> SoundFilesList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.soundNameList; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equals on a List compares references, so a change is raised only when a new list
                // instance is assigned, not when the current list is modified in place.
                if (Equals(value, this.soundNameList)) return;
                
                this.soundNameList = value; 
                this.OnPropertyChanged("SoundFilesList");
            }
        }
        
        public ReadOnlyCollection<KeyValuePair<string, string>> EventSounds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.eventSounds; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigned in the constructor; this setter raises no change notification.
                this.eventSounds = value;
            }
        }

        public ICommand OkCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.okCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.okCommand = value;
            }
        }

        public ICommand CancelCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.cancelCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.cancelCommand = value;
            }
        }

        public ICommand BrowseFileCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.browseFileCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.browseFileCommand = value;
            }
        }

        public ICommand PlaySoundCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.playSoundCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.playSoundCommand = value;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventSoundSettingsViewModel(ICore core)
        {
            this.core = core;

            // The culture is applied to the current thread before any resource or message lookup
            // in this view model runs.
            System.Threading.Thread.CurrentThread.CurrentCulture = this.core.CurrentCluture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = this.core.CurrentCluture;

            this.ErrorMessage = string.Empty;

            this.OkCommand = new RelayCommand(this.OkDialog);
            this.CancelCommand = new RelayCommand(() => this.DialogResult = false);
            this.PlaySoundCommand = new RelayCommand(this.PlayEventSound);
            this.BrowseFileCommand = new RelayCommand(this.BrowseFile);

            this.SoundFilesList = new List<string>();

            List<KeyValuePair<string, string>> eventSoundList = EnumConversionHelper.GetEventSoundList();
            this.EventSounds = new ReadOnlyCollection<KeyValuePair<string, string>>(eventSoundList);

            // Assigning the event raises SelectedEvent, and the OnPropertyChanged override then
            // loads that event's saved file into SelectedSoundFile.
            this.SelectedEvent = this.EventSounds.FirstOrDefault().Key;

            // Defaults are written before the directory is listed, so LoadSoundFiles also picks up
            // freshly created default files.
            this.CreateDefaultSoundFiles();
            this.LoadSoundFiles();
        }

        public string SelectedSoundFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selectedSoundFile; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == this.selectedSoundFile) return;

                this.selectedSoundFile = value;
                this.OnPropertyChanged("SelectedSoundFile");
            }
        }

        public string SelectedEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selectedEvent; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skips the notification, and so the reload of the event's saved sound, when the
                // same event is chosen again.
                if (value.Equals(this.selectedEvent)) return;
                this.selectedEvent = value;

                this.OnPropertyChanged("SelectedEvent");
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OkDialog()
        {
            Console.WriteLine(this.SelectedSoundFile + " - " + this.SelectedEvent);

            if (this.SelectedEvent == EventSoundEnum.DEAL_EVENT.ToString())
            {
                this.core.Settings.DealEventSound = this.SelectedSoundFile;
            }
            else if (this.SelectedEvent == EventSoundEnum.ORDER_EVENT.ToString())
            {
                this.core.Settings.OrderEventSound = this.SelectedSoundFile;
            }
            else if (this.SelectedEvent == EventSoundEnum.LOST_CONNECTION.ToString())
            {
                this.core.Settings.LostConnectionSound = this.SelectedSoundFile;
            }
            else if (this.SelectedEvent == EventSoundEnum.ASK_ALERT_EVENT.ToString())
            {
                this.core.Settings.AskAlertEventSound = this.SelectedSoundFile;
            }
            else if (this.SelectedEvent == EventSoundEnum.BID_ALERT_EVENT.ToString())
            {
                this.core.Settings.BidAlertEventSound = this.SelectedSoundFile;
            }

            this.DialogResult = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayEventSound()
        {
            // Nothing is played until a file has been chosen or loaded from settings.
            if (this.SelectedSoundFile == null) return;

            // The stored value is a bare file name, so it is joined to the sound directory to get
            // the full path for the alert manager.
            this.core.AlertManager.EventAlert(Path.Combine(this.core.FolderManager.SoundDirectory, this.SelectedSoundFile));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BrowseFile()
        {
            try
            {
                // Only .wav files are offered; a cancelled dialog yields null or empty and returns
                // without change.
                string filePath = this.core.ViewFactory.ShowOpenFileDialog("Audio File (*.wav)|*.wav", null);

                if (string.IsNullOrEmpty(filePath)) return;

                string fileName = Path.GetFileName(filePath);
                // The file keeps its original name inside the sound directory, so it can later be
                // stored and played by name alone.
                string path = Path.Combine(this.core.FolderManager.SoundDirectory, fileName);

                // An existing file with the same name is never overwritten; the user gets an error
                // message instead.
                if (!File.Exists(path))
                {
                    File.Copy(filePath, path);

                    // Builds a new list containing the added name so the setter sees a different
                    // instance and raises SoundFilesList.
                    this.SoundFilesList = new List<string>(this.SoundFilesList) { fileName };
                }
                else
                {
                    MessageDialogViewModel.DisplayMessage(this.core, zaldeMex.Languages.ViewNamesTitles.MSGBOX_ErrorMsg, "Sound file with that name already exists", MessageBoxButtonEnum.Ok);
                }

            }
            catch (Exception ex)
            {
                // Failures in the dialog, copy or message display are logged and swallowed,
                // leaving the list unchanged.
                logger.Log(LogLevel.Error, ex, "EventSoundSettingsViewModel - Browse File");
            }
        }

        public string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.errorMessage; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (value == this.errorMessage) return;
                this.errorMessage = value;
                this.OnPropertyChanged("ErrorMessage");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Each time the event selection changes, the sound file shown is reset to that event's
            // stored setting.
            if (propertyName == "SelectedEvent")
            {
                this.SelectSoundFileForEvent();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                Messenger.Default.Unregister<SetOTPMessage>(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectSoundFileForEvent()
        {
            if (this.selectedEvent == EventSoundEnum.DEAL_EVENT.ToString())
            {
                this.SelectedSoundFile = this.core.Settings.DealEventSound;
            }
            else if (this.selectedEvent == EventSoundEnum.ORDER_EVENT.ToString())
            {
                this.SelectedSoundFile = this.core.Settings.OrderEventSound;
            }
            else if (this.selectedEvent == EventSoundEnum.LOST_CONNECTION.ToString())
            {
                this.SelectedSoundFile = this.core.Settings.LostConnectionSound;
            }
            else if (this.selectedEvent == EventSoundEnum.BID_ALERT_EVENT.ToString())
            {
                this.SelectedSoundFile = this.core.Settings.BidAlertEventSound;
            }
            else if (this.selectedEvent == EventSoundEnum.ASK_ALERT_EVENT.ToString())
            {
                this.SelectedSoundFile = this.core.Settings.AskAlertEventSound;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateDefaultSoundFiles()
        {
            string path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_DEAL_EVENT_SOUND_FILE);
            
            if (!File.Exists(path)) 
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._1));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_ORDER_EVENT_SOUND_FILE);
            
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._2));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_LOST_CONNECTION_SOUND_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._3));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_ASK_ALERT_EVENT_SOUND_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._4));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_BID_ALERT_EVENT_SOUND_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._5));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_BID_ALERT_SOURCE_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._6));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_ASK_ALERT_SOURCE_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._7));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_ORDER_EVENT_SOURCE_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._8));
            }

            path = Path.Combine(this.core.FolderManager.SoundDirectory, Settings.DEFAULT_DEAL_EVENT_SOURCE_FILE);

            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, this.ToByteArray(Resources._9));
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] ToByteArray(UnmanagedMemoryStream stream)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
 
                return memoryStream.ToArray();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSoundFiles()
        {
            try
            {
                IEnumerable<string> files = Directory.EnumerateFiles(this.core.FolderManager.SoundDirectory, "*.wav", SearchOption.TopDirectoryOnly);
                this.SoundFilesList.Add("");
                foreach (string fileName in files)
                {
                    // Strips the directory and its separator: with directory "C:\S" (length 4) and
                    // file "C:\S\a.wav", Substring(5) gives "a.wav".
                    string name = fileName.Substring(this.core.FolderManager.SoundDirectory.Length + 1);
                    
                    this.SoundFilesList.Add(name);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                logger.Log(LogLevel.Error, ex);
            }
            catch (PathTooLongException ex)
            {
                logger.Log(LogLevel.Error, ex);
            }
        }
    }
}
