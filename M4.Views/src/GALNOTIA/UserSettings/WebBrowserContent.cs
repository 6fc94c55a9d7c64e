using System;
using System.Windows;
using System.Windows.Controls;
using System.Text;

namespace GALNOTIA.UserSettings
{
    public class WebBrowserContent
    {
        /// <summary>
        /// The HTML body to display in a web browser, as an attached property.
        /// </summary>
        public static readonly DependencyProperty BodyProperty = DependencyProperty.RegisterAttached(
            "Body", typeof(String), typeof(WebBrowserContent), new PropertyMetadata(BodyChanged));

        public static String GetBody(DependencyObject dependencyObject)
        {
            return (String)dependencyObject.GetValue(BodyProperty);
        }

        public static void SetBody(DependencyObject dependencyObject, String body)
        {
            dependencyObject.SetValue(BodyProperty, body);
        }

        /// <summary>
        /// Replaces every character above code point 127 with a numeric character reference, so "é"
        /// (233) becomes "&amp;#233;" and the page no longer depends on how the browser guesses the
        /// string's encoding.
        /// </summary>
        public static string ConvertExtendedASCII(string HTML)
        {
            StringBuilder builder = new StringBuilder();

            foreach (char c in HTML)
            {
                if (Convert.ToInt32(c) > 127)
                    builder.Append("&#" + Convert.ToInt32(c) + ";");
                else
                    builder.Append(c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// The attached property must only be set on a WebBrowser, because the cast throws for any
        /// other element.
        /// </summary>
        private static void BodyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = (WebBrowser) d;
            var body = (string) e.NewValue;
            // Each change of Body reloads the whole page from the new string; NavigateToString
            // refuses a null or empty string, so a missing body shows a blank page.
            webBrowser.NavigateToString(String.IsNullOrEmpty(body) ? "<html></html>" : ConvertExtendedASCII(body));
        }
    }
}
