/*
 * Final wizard step before migration: on load it writes a summary of what will be migrated,
 * relabels the Next button "Migrate" and disables it, then runs a connection test through
 * ProtobufWizard and enables Next only when the test answers "OK". All state is shared through the
 * WizardViewModel given to the constructor. LoadState has to run before the test, because the test
 * is what re-enables the button. Unloading restores the usual "Next >" label, and UI changes after
 * the awaited test go through Dispatcher.Invoke.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Migration.App.Win.Utilities;
using Migration.App.Win.ViewModels;
using Migration.Core;

namespace Migration.App.Win.WizardStepControls
{
    /// <summary>
    /// Interaction logic for MigrationReadyUserControl.xaml
    /// </summary>
    public partial class MigrationReadyUserControl : UserControl
    {
        /// <summary>
        /// Shown in the status text and written to the log; FailedMessage serves both the exception
        /// path and the non-OK response path.
        /// </summary>
        private const string SuccessMessage = "Test connection successful.";
        private const string FailedMessage = "Test connection failed.";

        public WizardViewModel WizViewModel { get; set; }

        public static string GetStepName()
        {
            // Also assigned to the control's Name in the constructor.
            return "MigrationReady";
        }

        /// <summary>
        /// Creates the step control.
        /// </summary>
        /// <param name="wizViewModel">The wizard view model.</param>
        public MigrationReadyUserControl(WizardViewModel wizViewModel)
        { 
            InitializeComponent();

            this.Name = GetStepName();
            this.WizViewModel = wizViewModel;
        }

        /// <summary>
        /// Loads the state and tests the connection.
        /// </summary>
        /// <param name="e">MigrationReadyUserControl_Loaded event.</param>
        /// <param name="sender">sender.</param>
        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters: LoadState disables Next, and the test may then enable it. Running
            // LoadState afterwards would disable Next again even after a successful test.
            LoadState();
            await TestConnectionOnLoad();
        }

        /// <summary>
        /// Any save code on exit goes here.
        /// </summary>
        /// <param name="e">MigrationReadyUserControl_Unloaded event.</param>
        /// <param name="sender">sender.</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SaveState();
        }

        /// <summary>
        /// This event is fired when the control's enable state is changed.
        /// </summary>
        /// <param name="e">MigrationReadyUserControl_IsEnabledChanged event.</param>
        /// <param name="sender">sender.</param>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Loading saved any previously specified answers into the UI.
        /// </summary>
        public void LoadState()
        {
            // SaveState puts the "Next >" label back when the control unloads.
            WizViewModel.NextButtonContent = "Migrate";

            SummaryParagraph1.Text = GetTextParagraph1();

            StatusTextBlock.Text = string.Empty;
            BusyUserControl.Visibility = Visibility.Hidden;
            // Next stays disabled until TestConnectionMessageDisplay receives "OK".
            WizViewModel.NextButtonIsEnabled = false;
        }

        private async Task TestConnectionOnLoad()
        {
            BusyUserControl.Visibility = Visibility.Visible;
            // The loading text is copied from the StatusLoadingTextBlock element in the XAML.
            StatusTextBlock.Text = this.StatusLoadingTextBlock.Text;

            try
            {
                var protobuf = new ProtobufWizard(WizViewModel.Env, WizViewModel.Wiz);

                // Any exception from building the wizard or from the test goes to HandleException,
                // which shows the failure and leaves Next disabled.
                var connect = await protobuf.TestConnection();

                TestConnectionMessageDisplay(connect);
            }
            catch (Exception ex)
            {
                HandleException(ex.Message);
            }

            // Sits after the try/catch, so the busy indicator is hidden on success, on a non-OK
            // answer and on an exception.
            Dispatcher.Invoke(() =>
            {
                BusyUserControl.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// Saving the state.
        /// </summary>
        public void SaveState()
        {
            WizViewModel.NextButtonContent = "Next >";
        }

        private string GetTextParagraph1()
        {
            string message = String.Empty;
            string domains = String.Empty;
            string usersToMigrateFormat = String.Empty;

            // Content-only sentence, also the fallback when users are selected but the domain list
            // joins to blank.
            string contentMsg = $"Content and Media will be migrated from the {WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri} instance.{Environment.NewLine}";

            // The domain list and the user sentence are built only when users are selected;
            // otherwise both stay empty.
            if (WizViewModel.Wiz.Settings.Session.MigrateTypeUsers == true)
            {
                domains = GetDomains();

                // For example, a count of 12 with domains "a" and "b" gives "The total users of
                // '12' from the selected domains (a, b) will receive ...".
                usersToMigrateFormat = "The total users of '" + WizViewModel.Wiz.Settings.Session.CountUsersToInvite + "' from the selected domains (" + domains + ") will receive invitation to the Sitecore Portal via emails.";
            }

            // When neither migration type is true, no branch matches and an empty string is
            // returned.
            if (WizViewModel.Wiz.Settings.Session?.MigrateTypeContentAndMedia == true && WizViewModel.Wiz.Settings.Session.MigrateTypeUsers == true)
            {
                message = string.IsNullOrWhiteSpace(domains) == false ? $"Content, Media and Users will be migrated from the {WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri} instance. {Environment.NewLine}{usersToMigrateFormat} {Environment.NewLine}" : contentMsg;
            }
            else if (WizViewModel.Wiz.Settings.Session?.MigrateTypeContentAndMedia == true && WizViewModel.Wiz.Settings.Session.MigrateTypeUsers == false)
            {
                message = contentMsg;
            }
            else if (WizViewModel.Wiz.Settings.Session?.MigrateTypeContentAndMedia == false && WizViewModel.Wiz.Settings.Session.MigrateTypeUsers == true)
            {
                message = $"Users will be migrated from the {WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri} instance. {Environment.NewLine}{usersToMigrateFormat} {Environment.NewLine}";
            }

            return message;
        }

        private string GetDomains()
        {
            // Domains are joined with ", ", so an empty collection yields an empty string.
            return string.Join(", ", WizViewModel.Wiz.Settings.Users.Developer.Domains);
        }

        private void HandleException(string message)
        {
            // Logs the target URI, the exception message and the failure text before showing the
            // failure in red.
            Log.Info($"Connect to XM cloud : Variable sitecoreXmCloudCmBaseUri:{WizViewModel.Wiz.Settings.Target.SitecoreXmCloudCmBaseUri}");
            Log.Info(message);
            Log.Info(FailedMessage);

            Dispatcher.Invoke(() =>
            {
                StatusTextBlock.Text = FailedMessage;
                StatusTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                StatusTextBlock.Visibility = Visibility.Visible;
            });
        }

        private void TestConnectionMessageDisplay(string connectionResponse)
        {
            Dispatcher.Invoke(() =>
            {
                // Only the exact, case-sensitive string "OK" counts as success; every other answer
                // takes the failure branch.
                if (connectionResponse.Equals("OK"))
                {
                    Log.Info($"Connect to XM cloud : Variable sitecoreXmCloudCmBaseUri:{WizViewModel.Wiz.Settings.Target.SitecoreXmCloudCmBaseUri}");
                    Log.Info(connectionResponse);
                    Log.Info(SuccessMessage);

                    StatusTextBlock.Text = SuccessMessage;
                    StatusTextBlock.Foreground = System.Windows.Media.Brushes.LimeGreen;
                    StatusTextBlock.Visibility = Visibility.Visible;
                    // This is the only place in the control where Next is enabled.
                    WizViewModel.NextButtonIsEnabled = true;
                }
                else
                {
                    Log.Info($"Connect to XM cloud : Variable sitecoreXmCloudCmBaseUri:{WizViewModel.Wiz.Settings.Target.SitecoreXmCloudCmBaseUri}");
                    Log.Info(connectionResponse);
                    Log.Info(FailedMessage);

                    StatusTextBlock.Text = FailedMessage;
                    StatusTextBlock.Foreground = System.Windows.Media.Brushes.Red;
                    StatusTextBlock.Visibility = Visibility.Visible;
                }
            });
        }
    }
}
