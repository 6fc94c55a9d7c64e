using System;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GALNOTIA.Chart.Properties;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;
using zaldeMex.Languages;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Dialog that edits any chart object; the view binds SelectedObject to a property grid.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        public SettingsViewModel([NotNull]object selectedObject)
        {
            if (selectedObject == null)
            {
                throw new ArgumentNullException("selectedObject");
            }

            this.SelectedObject = selectedObject;

            // Only indicators carry a display name, so other objects get the plain title.
            if (selectedObject is IIndicator)
            {
                // For example an indicator named "SMA" yields the title followed by ": SMA".
                ViewTitle = ViewNamesTitles.SETV_Title + ": " + ((IIndicator)SelectedObject).DisplayName;
            }
            else
            {
                ViewTitle = ViewNamesTitles.SETV_Title;
            }

            // Setting DialogResult is what closes the dialog; the object is edited in place, so
            // Cancel does not undo changes already made.
            OkCommand = new RelayCommand(() =>
            {
                this.DialogResult = true;
            });

            CancelCommand = new RelayCommand(() =>
            {
                this.DialogResult = false;
            });

        }

        #region Public Properties

        /// <summary>
        /// Gets the okay command.
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Localized placeholder text for the property grid's search box.
        /// </summary>
        public string FilterWatermark
        {
            get { return Messages.PropertyGridSearch; }
        }

        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public object SelectedObject { get; set; }

        /// <summary>
        /// Gets or sets the title of the view.
        /// </summary>
        /// <value>
        /// The title of the view.
        /// </value>
        public string ViewTitle { get; set; }

        #endregion
    }
}
