/*
 * Base view model for a tab or layout element, holding its name, title, visibility, selection,
 * active state and update flag. Each setter returns early on an unchanged value, so notifications
 * fire only on real changes; LastActiveDateTime raises none at all. A change of IsActive goes
 * through OnPropertyChanged, which records the time of the last activation. Closing is done by a
 * message sent through MvvmLight's default Messenger, and SaveWorkspace and LoadWorkspace are
 * hooks that subclasses may override.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Common;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using GALNOTIA.ViewModelInterfaces;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace GALNOTIA.ViewModels
{
    public class LayoutElementViewModel : ViewModelBase, ILayoutElementViewModel
    {
        #region Fields

        private bool _isActive;
        private bool _isSelected;
        private bool _isVisible;
        private string _contentId;
        private string _name;
        private TabType _tabType;
        private string _title;
        private bool _hasUpdate;
        private ICommand _loadCommand;
        private ICommand _closeCommand;
        /// <summary>
        /// Written on activation by OnPropertyChanged, or directly through its property.
        /// </summary>
        private DateTime _LastActiveDateTime;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Public constructor.
        /// </summary>
        public LayoutElementViewModel()
        {
            // The "B" format writes the GUID as 32 hex digits with hyphens inside braces, giving
            // each instance a distinct id.
            ContentId = Guid.NewGuid().ToString("B");
            // CloseCommand is set here for every subclass; LoadCommand is not, and stays null
            // unless a subclass assigns it.
            CloseCommand = new RelayCommand(CloseCommandExecute);
        }

        #endregion //Constructor

        #region Properties
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value == _name)
                    return;

                _name = value;
                // Name raises its key through ExCodeStyleBreaker.C331Y9J, while Title and TabType
                // pass plain property names.
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("^\u0011@\f}\u0019\n\u001a\u0018\u0017U\u0016\n\n"));
            }
        }


        public DateTime LastActiveDateTime
        {
            get { return _LastActiveDateTime; }
            set
            {
                // No notification is raised here, so bindings do not see changes to this value.
                _LastActiveDateTime = value;
            }
        }


        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value.Equals(_isVisible))
                    return;
                _isVisible = value;
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("Io`?\\So@(\\Kvrp"));
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (value == _title)
                    return;

                _title = value;

                OnPropertyChanged("Title");
            }
        }

        public bool HasUpdate
        {
            get
            {
                return _hasUpdate;
            }
            set
            {
                if (value == _hasUpdate)
                    return;
                // Subclasses drive this flag; AnnouncementViewModel sets it on a new message and
                // clears it when it becomes active.
                _hasUpdate = value;
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("UXHN{Z}TLR\fKssH\\rr"));
            }
        }

        public string ContentId
        {
            get
            {
                return _contentId;
            }
            set
            {
                if (value == _contentId)
                    return;

                // Assigned once in the constructor; assigning the same string later does nothing.
                _contentId = value;
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("Hq<$\fr3=7Hz9e3T0qh"));
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value.Equals(_isSelected))
                    return;

                _isSelected = value;
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("XXM}O_E\b\u001e^[LU@"));

            }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {

                // The trace is written before the equality check, so even an assignment of the
                // current value is logged with its old and new values.
                Trace.WriteLine(ExCodeStyleBreaker.C331Y9J("[LYtURY~T\rrXaQN`\ru6?U") + Title + ExCodeStyleBreaker.C331Y9J("\u001f") + _isActive.ToString() + ExCodeStyleBreaker.C331Y9J("s") + value.ToString());
                if (value.Equals(_isActive))
                    return;

                _isActive = value;
                // Both OnPropertyChanged overrides compare against this key, built from the same
                // literal, to run their activation steps.
                OnPropertyChanged(ExCodeStyleBreaker.C331Y9J("Vb(8T73Js3;H0&<"));
            }
        }

        public TabType TabType
        {
            get
            {
                return _tabType;
            }
            set
            {
                if (value == _tabType)
                    return;

                _tabType = value;
                OnPropertyChanged("TabType");
            }
        }

        public ICommand LoadCommand
        {
            get { return _loadCommand; }
            // The protected setter lets a subclass supply its own load action.
            protected set
            {
                _loadCommand = value;
            }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
            protected set
            {
                _closeCommand = value;
            }
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Callers get an empty array, not null.
        /// </summary>
        public virtual byte[] SaveWorkspace()
        {
            // This method intentionally left blank. It may be overridden by children.
            return new byte[0];
        }

        public virtual void LoadWorkspace(byte[] data)
        {
            // This method intentionally left blank. It may be overriden by children.
        }
        /// <summary>
        /// Sends a CloseLayoutElementMessage carrying this instance; any recipient registered for
        /// that message type handles it. AnnouncementViewModel also calls this directly when its
        /// feature is off.
        /// </summary>
        protected void CloseCommandExecute()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new CloseLayoutElementMessage(this));
        }


        #endregion //Methods

        #region IClosableViewModel

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // propertyName must not be null, since Equals is called on it. Only a change of
            // IsActive to true stamps LastActiveDateTime with local DateTime.Now; a change to
            // false writes just the first trace line.
            if (propertyName.Equals(ExCodeStyleBreaker.C331Y9J("Vb(8T73Js3;H0&<")))
            {
                Trace.WriteLine(ExCodeStyleBreaker.C331Y9J("9<@k\rsx\u001b\n") + Title + ExCodeStyleBreaker.C331Y9J("Qx&'<v*\bS") + IsActive.ToString());
                if (IsActive)
                {
                    LastActiveDateTime = System.DateTime.Now;
                    Trace.WriteLine(ExCodeStyleBreaker.C331Y9J("9<@k\rsx\u001b\n") + Title + ExCodeStyleBreaker.C331Y9J("\tMf\u0002S|]~TR\u000b") + LastActiveDateTime.ToLongTimeString());
                }
            }
        }

        #endregion //IClosableViewModel
    }
}
