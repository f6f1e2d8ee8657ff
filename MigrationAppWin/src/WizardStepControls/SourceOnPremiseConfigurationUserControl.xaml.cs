/*
 * Edits the source settings for a content-management instance and an identity server. Each time
 * the control loads, it copies eight values from the wizard's shared settings into its text boxes
 * and password box. Each time it unloads, it copies them back and persists the whole settings
 * object through the environment. The view model passed to the constructor supplies both the
 * settings (Wiz.Settings.Source) and the store (Env), so edits carry over between wizard steps.
 */
using System;
using Migration.App.Win.ViewModels;
using Migration.Core.Settings;
using System.Windows;
using System.Windows.Controls;

namespace Migration.App.Win.WizardStepControls
{
    [Obsolete("Not needed for Protobuf Chunk feature.")]
    public partial class SourceOnPremiseConfigurationUserControl : UserControl
    {
        /// <summary>
        /// Set by the constructor. LoadState and SaveState dereference it with no null check, so it
        /// must be non-null before the Loaded event fires.
        /// </summary>
        public WizardViewModel WizViewModel { get; set; }

        /// <summary>
        /// Static, so it can be called without an instance; the constructor copies the same string
        /// into Name.
        /// </summary>
        public static string GetStepName()
        {
            return "SourceOnPremiseConfiguration";
        }

        public SourceOnPremiseConfigurationUserControl(WizardViewModel wizViewModel)
        {
            // Must run first, because the named text boxes used by LoadState and SaveState exist
            // only after the XAML is loaded.
            this.InitializeComponent();

            this.Name = GetStepName();

            this.WizViewModel = wizViewModel;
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
            this.SitecoreCmIisApplicationPoolNameTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreCmIisApplicationPoolName;
            this.SitecoreCmIisSiteFolderPathTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreCmIisSiteFolderPath;
            this.SitecoreCmUserNameTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreCmUserName;
            // A PasswordBox exposes its content through Password rather than Text, so this value
            // is read and written separately from the text fields.
            this.SitecoreCmPasswordPasswordBox.Password = this.WizViewModel.Wiz.Settings.Source.SitecoreCmPassword;
            this.SitecoreIdentityServerBaseUriTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerBaseUri;
            this.SitecoreIdentityServerIisApplicationPoolNameTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerIisApplicationPoolName;
            this.SitecoreIdentityServerIisSiteFolderPathTextBox.Text = this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerIisSiteFolderPath;
        }

        public void SaveState()
        {
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri = this.SitecoreCmBaseUriTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmIisApplicationPoolName = this.SitecoreCmIisApplicationPoolNameTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmIisSiteFolderPath = this.SitecoreCmIisSiteFolderPathTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmUserName = this.SitecoreCmUserNameTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreCmPassword = this.SitecoreCmPasswordPasswordBox.Password;
            this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerBaseUri = this.SitecoreIdentityServerBaseUriTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerIisApplicationPoolName = this.SitecoreIdentityServerIisApplicationPoolNameTextBox.Text;
            this.WizViewModel.Wiz.Settings.Source.SitecoreIdentityServerIisSiteFolderPath = this.SitecoreIdentityServerIisSiteFolderPathTextBox.Text;

            // Runs after all eight assignments so the persisted section contains the edits. The
            // whole settings object is written, not just Source.
            this.WizViewModel.Env.SetSettings<MigrationSettingsSection>(this.WizViewModel.Wiz.Settings);
        }
    }
}
