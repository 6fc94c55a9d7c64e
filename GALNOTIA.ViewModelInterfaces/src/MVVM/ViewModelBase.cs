using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using GALNOTIA.MVVM.Properties;

namespace GALNOTIA.MVVM
{
    /// <summary>
    /// Base of the view models: change notification, the dialog state that the view factory
    /// follows (DialogResult, CloseDialog, Activated) and disposal.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private bool? _dialogResult;
        private bool _closeDialog;
        private bool _activated;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by a dialog to close its view with this result.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// Set to true to close the view, whatever way it was shown.
        /// </summary>
        public bool CloseDialog
        {
            get { return _closeDialog; }
            set
            {
                _closeDialog = value;
                OnPropertyChanged("CloseDialog");
            }
        }

        /// <summary>
        /// Set to true to bring the view to the front.
        /// </summary>
        public bool Activated
        {
            get { return _activated; }
            set
            {
                _activated = value;
                OnPropertyChanged("Activated");
            }
        }

        public void Activate()
        {
            Activated = true;
        }

        /// <summary>
        /// True when called on the UI thread (or when there is no application).
        /// </summary>
        public bool CheckAccess()
        {
            return Application.Current == null || Application.Current.Dispatcher.CheckAccess();
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
