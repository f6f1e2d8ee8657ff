/*
 * A wizard step that edits four target connection values: environment id, CM base URI, client id
 * and client secret. The constructor attaches a validation rule to each text box. On Loaded,
 * LoadState fills the boxes from WizViewModel.Wiz.Settings.Target; on Unloaded, SaveState copies
 * the text back into that object and hands the whole settings object to WizViewModel.Env.
 */
using System.Windows;
using System.Windows.Controls;

using Migration.App.Win.ViewModels;
using Migration.App.Win.Validations;

using Migration.Core.Settings;

namespace Migration.App.Win.WizardStepControls
{
    public partial class TargetRemoteConfigurationUserControl : UserControl
    {
        public WizardViewModel WizViewModel { get; set; }

        public static string GetStepName()
        {
            return "TargetRemoteConfigurationUserControl";
        }
        public TargetRemoteConfigurationUserControl(WizardViewModel wizViewModel)
        {
            InitializeComponent();

            // The control's Name equals the string GetStepName returns, so the static call and the
            // instance name give the same identifier.
            this.Name = GetStepName();

            WizViewModel = wizViewModel;

            // The base URI box gets a URL rule; the other three boxes only get an empty-value
            // rule.
            ValidationHelper.SetBinding(SitecoreXmCloudEnvironmentIdTextBox, new BaseValidationRule[] { new EmptyValidationRule() });
            ValidationHelper.SetBinding(SitecoreXmCloudCmBaseUriTextBox, new BaseValidationRule[] { new UrlValidationRule() });
            ValidationHelper.SetBinding(SitecoreXmCloudClientIdTextBox, new BaseValidationRule[] { new EmptyValidationRule() });
            ValidationHelper.SetBinding(SitecoreXmCloudClientSecretTextBox, new BaseValidationRule[] { new EmptyValidationRule() });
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
            // Each load overwrites whatever the boxes hold with the stored target values.
            SitecoreXmCloudEnvironmentIdTextBox.Text = WizViewModel.Wiz.Settings.Target.SitecoreXmCloudEnvironmentId;
            SitecoreXmCloudCmBaseUriTextBox.Text = WizViewModel.Wiz.Settings.Target.SitecoreXmCloudCmBaseUri;
            SitecoreXmCloudClientIdTextBox.Text = WizViewModel.Wiz.Settings.Target.SitecoreXmCloudClientId;
            SitecoreXmCloudClientSecretTextBox.Text = WizViewModel.Wiz.Settings.Target.SitecoreXmCloudClientSecret;
        }

        public void SaveState()
        {
            // All four text values are written back before the single SetSettings call below.
            WizViewModel.Wiz.Settings.Target.SitecoreXmCloudEnvironmentId = SitecoreXmCloudEnvironmentIdTextBox.Text;
            WizViewModel.Wiz.Settings.Target.SitecoreXmCloudCmBaseUri = SitecoreXmCloudCmBaseUriTextBox.Text;
            WizViewModel.Wiz.Settings.Target.SitecoreXmCloudClientId = SitecoreXmCloudClientIdTextBox.Text;
            WizViewModel.Wiz.Settings.Target.SitecoreXmCloudClientSecret = SitecoreXmCloudClientSecretTextBox.Text;

            // The whole settings object is passed here, not just its Target part, each time the
            // control unloads.
            WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);
        }
    }
}
