/*
 * Picks a data template by the item's view model interface. Code editor view models get
 * CodeEditorTemplate and errors view models get ErrorsViewTemplate. Anything else falls back to
 * the base selector, which returns null.
 */
using GALNOTIA.ViewModelInterfaces;
using System.Windows;
using System.Windows.Controls;


namespace GALNOTIA.Views.Selectors
{
    class CodeEditorAvalonTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// response backs ErrorsViewTemplate and evalResult backs CodeEditorTemplate; both stay
        /// null until set.
        /// </summary>
        private DataTemplate response;
        private DataTemplate evalResult;

        public DataTemplate ErrorsViewTemplate
        {
            get
            {
                return response;
            }
            set
            {
                response = value;
            }
        }

        public DataTemplate CodeEditorTemplate
        {
            get
            {
                return evalResult;
            }
            set
            {
                evalResult = value;
            }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The code editor check comes first, so an item implementing both interfaces gets
            // CodeEditorTemplate.
            if (item is ICodeEditorViewModel)
            {
                return CodeEditorTemplate;
            }
            else if (item is IErrorsViewModel)
            {
                return ErrorsViewTemplate;
            }
            else
            {
                return base.SelectTemplate(item, container);
            }
        }
    }
}
