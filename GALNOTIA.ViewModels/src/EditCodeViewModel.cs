using System.Collections.Generic;
using System.Linq;
using GALNOTIA.Interfaces.UserCode;
using GALNOTIA.MVVM;

namespace GALNOTIA.ViewModels
{
    /// <summary>
    /// Picks the user code of one kind to open in the code editor; the view closes with OK or
    /// Cancel and the caller opens the file of SelectedItem.
    /// </summary>
    public class EditCodeViewModel : ViewModelBase
    {
        public EditCodeViewModel(ICore core, CodeType codeType)
        {
            CodeType = codeType;
            IEnumerable<string> names;
            switch (codeType)
            {
                case CodeType.Indicator:
                    names = core.CodeManager.CustomIndicators.Select(i => i.Name);
                    break;
                case CodeType.ExpertAdvisor:
                    names = core.CodeManager.ExpertAdvisers.Select(e => e.Name);
                    break;
                default:
                    names = core.CodeManager.Scripts.Select(s => s.Name);
                    break;
            }
            Items = names.Distinct().Select(n => new CodeItem(n)).ToList();
            SelectedItem = Items.FirstOrDefault();
        }

        public CodeType CodeType { get; private set; }

        public IList<CodeItem> Items { get; private set; }

        private CodeItem _selectedItem;

        public CodeItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// One user code of the chosen kind, by its name.
        /// </summary>
        public class CodeItem
        {
            public CodeItem(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
