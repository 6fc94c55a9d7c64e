/*
 * Hosts a WebBrowser named browser that shows the page whose address is held in the SourceURL
 * dependency property, with buttons to copy the selection and to close the hosting window. A
 * change to SourceURL reaches OnPropertyChanged, which logs the address and navigates. After each
 * load, one element looked up by id is removed from the page. Copying temporarily overwrites two
 * values under a current-user registry key, runs the document's execCommand, then writes the saved
 * values back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using GALNOTIA.Views.UserControls;
using Xceed.Wpf.Toolkit;
using GALNOTIA.StockChartX;
using GALNOTIA.Interfaces;

namespace GALNOTIA.Views.UserControls {
	/// <summary>
	/// Interaction logic for WebContentUserControl.xaml
	/// </summary>
	public partial class WebContentUserControl : UserControl {
		/// <summary>
		/// Registered without metadata, so the default is null and there is no change callback; the
		/// OnPropertyChanged override below is what reacts to new values.
		/// </summary>
		public static readonly DependencyProperty SourceURLProperty = DependencyProperty.Register(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(27362), typeof(string), typeof(WebContentUserControl));

		public string SourceURL {
			get { return (string)GetValue(SourceURLProperty); }
			set { SetValue(SourceURLProperty, value); }
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
			base.OnPropertyChanged(e);
			// Every dependency property change on the control passes through here, and only
			// SourceURL changes lead to navigation.
			if (e.Property == SourceURLProperty)  {
				NavigateToSource();
			}
		}

		private void NavigateToSource() {
			// A null or empty address, including the default, is ignored, so clearing SourceURL
			// leaves the current page on screen.
			if (!string.IsNullOrEmpty(SourceURL)) {
				Common.Log.Logger.Log(NLog.LogLevel.Debug, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(27140) + SourceURL);
				browser.Navigate(SourceURL);
			}
		}

		public WebContentUserControl() {
			InitializeComponent();
		}
		
		private void btnCopy_Click(object sender, RoutedEventArgs e) {
			string l70jrHdDGY = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39270);
			string text = string.Empty;
			string text2 = string.Empty;
			// Opened writable; if the key does not exist, OpenSubKey returns null, both saved
			// strings stay empty, the copy runs with no registry change, and nothing is restored.
			using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(l70jrHdDGY, true)) 
			{
				if (registryKey != null) {
					// The string casts throw if a value has a non-string registry type, which
					// stops the handler before anything is written or copied.
					text = (string)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39366));
					text2 = (string)registryKey.GetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39382));
					registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39366), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39398));
					registryKey.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39382), btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(49020));
				}
			}
			// The finally block restores the saved values even when CopySelection throws.
			try {
				CopySelection();
			}
			finally {
				// When both saved values are empty or absent, no restore runs and the values
				// written before the copy remain in place.
				if (!string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(text2))  {
					using (Microsoft.Win32.RegistryKey registryKey2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(l70jrHdDGY, true)) 
					{
						if (registryKey2 != null) {
							registryKey2.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39366), text);
							registryKey2.SetValue(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39382), text2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies from the loaded HTML document; before any navigation the cast yields null and
		/// nothing is copied.
		/// </summary>
		private void CopySelection() {
			mshtml.IHTMLDocument2 iHTMLDocument = (browser.Document as mshtml.IHTMLDocument2);
			if (iHTMLDocument != null) {
				iHTMLDocument.execCommand(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39422), true, null);
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e) {
			Window window = Window.GetWindow(this);
			window.Close();
		}

		private void browser_LoadCompleted(object sender, NavigationEventArgs e) {
			// A document that is not an HTMLDocument, or a page with no element of that id, makes
			// these lines throw; the catch only logs it, and the page stays displayed.
			try {
				mshtml.IHTMLDocument3 iHTMLDocument = (mshtml.IHTMLDocument3)(browser.Document as mshtml.HTMLDocument);
				mshtml.IHTMLDOMNode iHTMLDOMNode = (object)iHTMLDocument.getElementById(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39436)) as mshtml.IHTMLDOMNode;
				iHTMLDOMNode.parentNode.removeChild(iHTMLDOMNode);
			}
			catch (Exception e2) {
				Common.Log.Logger.Log(NLog.LogLevel.Error, e2, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.l70jrHdDGY(39462), new object[0]);
			}
		}

		private void browser_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Handled set to true keeps the key from the browser. Only A, C, F, Page Down and Page
			// Up get through, and with any modifier held, so Ctrl+A, Ctrl+C and Ctrl+F reach the
			// page while keys such as the arrows, Tab and other letters are swallowed.
			if (e.Key != Key.A && e.Key != Key.C && e.Key != Key.F && e.Key != Key.Next && e.Key != Key.Prior) {
				e.Handled = true;
			}
			else {
				e.Handled = false;
			}
		}
	}
}
