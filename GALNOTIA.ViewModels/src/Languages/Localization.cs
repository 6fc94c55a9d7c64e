namespace GALNOTIA.ViewModels.Languages
{
    /// <summary>
    /// Texts of the code wizard pages; their table is not in the tree, so each text is its own name.
    /// </summary>
    public static class Localization
    {
        public const string Wizard_HeaderProperties = "Wizard_HeaderProperties";
        public const string Wizard_Property = "Wizard_Property";
        public const string WizardValidation_WrongName = "WizardValidation_WrongName";
        public const string Wizard_NameIsActive = "Wizard_NameIsActive {0}";
        public const string Wizard_NameIsNotValid = "Wizard_NameIsNotValid";
    }

    /// <summary>
    /// Texts of the workspace dialogs; SaveAsTemplate is their file filter.
    /// </summary>
    public static class Labels
    {
        public const string SaveAsTemplate = "SaveAsTemplate|*.workspace";
    }
}
