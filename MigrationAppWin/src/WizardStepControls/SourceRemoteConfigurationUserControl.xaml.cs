/*
 * Edits a smaller set of source settings (base URI, user name and password) with the same pattern:
 * it reads values from the wizard's shared Source settings on Loaded, then writes them back and
 * persists them on Unloaded. Other Source fields are left as they are, keeping whatever another
 * step stored in them.
 */
using System.Windows;
using System.Windows.Controls;
using Migration.App.Win.ViewModels;
using Migration.Core.Settings;
using Migration.App.Win.Validations;

namespace Migration.App.Win.WizardStepControls
{
    public partial class SourceRemoteConfigurationUserControl : UserControl
    {
        public WizardViewModel WizViewModel { get; set; }

        public static string GetStepName()
        {
            return "SourceOnPremiseConfiguration";
        }

        public SourceRemoteConfigurationUserControl(WizardViewModel wizViewModel)
        {
            this.InitializeComponent();

            this.Name = GetStepName();

            this.WizViewModel = wizViewModel;

            // Attaches a URL validation rule to the base URI box. It must come after
            // InitializeComponent, which creates the box.
            ValidationHelper.SetBinding(SitecoreCmBaseUriTextBox, new UrlValidationRule());
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadState();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SaveState();
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        public void LoadState()
        {
            this.SitecoreCmBaseUriTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri;
            this.SitecoreCmUserNameTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreCmUserName;
            this.SitecoreCmPasswordPasswordBox.Password = this.WizViewModel.Wiz.Settings.Source.SitecoreCmPassword;
        }

        public void SaveState()
        {
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri = this.SitecoreCmBaseUriTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmUserName = this.SitecoreCmUserNameTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmPassword = this.SitecoreCmPasswordPasswordBox.Password;

            // Persists the full settings object, so fields held by other steps are stored along
            // with these three.
            this.WizViewModel.Env.SetSettings<MigrationSettingsSection>(this.WizViewModel.Wiz.Settings);
        }
    }
}
