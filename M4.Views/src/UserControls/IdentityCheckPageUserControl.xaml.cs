/*
 * Shows the page named by SourceURL in an embedded browser and filters the browser's own
 * navigations. Setting SourceURL, in code or through a binding, reaches OnPropertyChanged, which
 * navigates and sets allowNextNavigation so that this one navigation passes the Navigating
 * handler. Other navigations whose address contains the identity path are cancelled. They then
 * either reload the current SourceURL or become the new SourceURL, which then loads through the
 * same route.
 */
using System;
using System.Windows;
using GALNOTIA.Common.Log;

namespace GALNOTIA.Views.UserControls
{
    /// <summary>
    /// Interaction logic for IdentityCheckPageUserControl.xaml
    /// </summary>
    public partial class IdentityCheckPageUserControl
    {
        public static readonly DependencyProperty SourceURLProperty = DependencyProperty.Register("SourceURL",
            typeof(string), typeof(IdentityCheckPageUserControl));

        /// <summary>
        /// Mirrors the last value, so the setter skips equal values. OnPropertyChanged refreshes it
        /// when a binding sets the property without going through the setter.
        /// </summary>
        private string internalSourceURL;

        private bool allowNextNavigation;

        public string SourceURL
        {
            get { return (string)GetValue(SourceURLProperty); }
            set
            {
                if (internalSourceURL == value)
                {
                    return;
                }

                internalSourceURL = value;
                SetValue(SourceURLProperty, value);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == SourceURLProperty)
            {
                internalSourceURL = (string)e.NewValue;
                NavigateToUrl();
            }
        }
        
        private void NavigateToUrl()
        {
            if (!String.IsNullOrEmpty(SourceURL))
            {
                Logger.Log(NLog.LogLevel.Debug, "Navigate to: " + SourceURL);
                // The flag is set before Navigate so that the Navigating event raised by this call
                // is let through once.
                allowNextNavigation = true;
                MitekBrowser.Navigate(SourceURL);
            }
        }

        public IdentityCheckPageUserControl()
        {
            InitializeComponent();
        }

        private void WebBrowserOnNavigating(object d, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            if (allowNextNavigation)
            {
                allowNextNavigation = false;
                return;
            }

            // Navigations to any other address are neither cancelled nor changed.
            if (e.Uri.ToString().Contains("identity.example/Identity"))
            {
                e.Cancel = true;

                if (e.Uri.ToString().Contains("/Identity/Opt/Reject/"))
                {
                    NavigateToUrl();
                }
                else
                {
                    // Assigning the same URL would be skipped by the setter as no change, so the
                    // page is reloaded directly.
                    if (e.Uri.ToString() == SourceURL)
                    {
                        NavigateToUrl();
                    }
                    else
                    {
                        // The new value raises OnPropertyChanged, which navigates with the flag
                        // set. For example, a link to a different identity page becomes SourceURL
                        // and is then loaded.
                        SourceURL = e.Uri.ToString();
                    }
                }
            }
        }
    }
}
