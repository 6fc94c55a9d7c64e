namespace GALNOTIA.ViewModels.Languages
{
    /// <summary>
    /// Texts of the code wizard pages.
    /// </summary>
    public static class Localization
    {
        public const string Wizard_HeaderProperties = "Properties";
        public const string Wizard_Property = "Property";
        public const string WizardValidation_WrongName = "Wrong name";
        public const string Wizard_NameIsActive = "A {0} with this name already exists";
        public const string Wizard_NameIsNotValid = "The name is not valid";
    }

    /// <summary>
    /// Texts of the workspace dialogs; SaveAsTemplate is their file filter.
    /// </summary>
    public static class Labels
    {
        public const string SaveAsTemplate = "Workspace|*.workspace";
    }
}
