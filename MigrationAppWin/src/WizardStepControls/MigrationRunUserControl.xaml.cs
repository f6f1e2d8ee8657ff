/*
 * Runs the migration when the step is shown and streams Console output into a text box while it
 * runs. It locks the wizard buttons and marks the session active in the persisted settings. A
 * background task then calls WizardBegin, the content-and-media migration and the user invitation
 * when their flags are set, and then WizardEnd. An exception in each of these phases is caught and
 * logged, and the task moves on to the next phase, so the session is marked inactive and the
 * buttons are restored at the end. Unloading restores the earlier Console writer and the Cancel
 * label.
 */
using Migration.App.Win.Utilities;
using Migration.App.Win.ViewModels;
using Migration.Core;
using Migration.Core.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Migration.App.Win.WizardStepControls
{
    /// <summary>
    /// Interaction logic for MigrationRunUserControl.xaml
    /// </summary>
    public partial class MigrationRunUserControl : UserControl
    {
        public WizardViewModel WizViewModel { get; set; }

        /// <summary>
        /// Holds the writer that was active before LoadState redirected Console, so SaveState can
        /// put it back.
        /// </summary>
        public TextWriter ConsolePreviousTextWriter { get; set; }

        public static string GetStepName()
        {
            return "MigrationRun";
        }

        public MigrationRunUserControl(WizardViewModel wizViewModel)
        {
            InitializeComponent();

            Name = GetStepName();

            WizViewModel = wizViewModel;

            // Captured here, before Loaded calls LoadState, so this is the writer in place before
            // the redirect.
            ConsolePreviousTextWriter = Console.Out;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadState();

            // LoadState must run first so that output written during the run lands in the text
            // box.
            MigrationRun();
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
            ConsoleTextBox.Text = string.Empty;
            // From here until SaveState, anything written to Console in the process appears in
            // this text box.
            Console.SetOut(new TextBoxControlWriter(ConsoleTextBox));
        }

        public void SaveState()
        {
            Console.SetOut(ConsolePreviousTextWriter);
            WizViewModel.CancelButtonContent = "Cancel";
        }

        private void ConsoleTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the newest output in view as lines are appended.
            ConsoleTextBox.ScrollToEnd();
        }

        public void MigrationRun()
        {
            // Both buttons stay locked while the run is going; the end of the background task
            // re-enables Back.
            WizViewModel.BackButtonIsEnabled = false;
            WizViewModel.NextButtonIsEnabled = false;
            WizViewModel.NextButtonContent = "Migrate";

            // Persisted before any background work starts, so the stored settings show a run in
            // progress until the end of the task sets the flag back to false.
            WizViewModel.Wiz.Settings.Session.IsActive = true;
            WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);

            // MigrationRun returns at once; Loaded does not wait for the migration.
            _ = Task.Run(async () =>
            {
                try
                {
                    await WizViewModel.Wiz.WizardBegin();
                }
                catch (Exception ex)
                {
                    // A failed begin is logged and the run goes on, so it still ends below.
                    Log.Error(ex.ToString());
                }

                // Check Time
                Stopwatch stopwatch = Stopwatch.StartNew();

                // Reads the flag that the introduction step stores in the same session settings.
                if (WizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia)
                {
                    // Run in Background
                    try
                    {
                        ProtobufWizard wizProtobuf = new ProtobufWizard(WizViewModel.Env, WizViewModel.Wiz);
                        // Any visibility change during this run, such as the window closing,
                        // cancels the content migration and waits one second for it to react.
                        DependencyPropertyChangedEventHandler cancelOnVisibleChanged = (sender, e) =>
                        {
                            wizProtobuf.MigrationCancellationTokenSource.Cancel();
                            Thread.Sleep(TimeSpan.FromSeconds(1));

                            Log.Info("EventHandler: System.Windows.UIElement.IsVisibleChanged (System.Windows.Window.Close method) event triggered.");
                        };
                        this.IsVisibleChanged += cancelOnVisibleChanged;
                        try
                        {
                            await wizProtobuf.Step_MigrateFromSource("1", false);
                        }
                        finally
                        {
                            // Removed in finally so that, once this run is over, a later
                            // visibility change no longer cancels it.
                            this.IsVisibleChanged -= cancelOnVisibleChanged;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.ToString());

                        // On failure the session is marked inactive and saved at once; the user
                        // phase below still runs.
                        WizViewModel.Wiz.Settings.Session.IsActive = false;
                        WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);
                    }
                }

                // Both conditions are needed: with CountUsersToInvite at 0, no token is requested
                // even when MigrateTypeUsers is true.
                if (WizViewModel.Wiz.Settings.Session.MigrateTypeUsers && WizViewModel.Wiz.Settings.Session.CountUsersToInvite > 0)
                {
                    try
                    {
                        // Access Token [Sitecore Identity Server]
                        string? sitecoreXmCloudManagementAccessToken = await WizViewModel.UserWiz.GetAccessTokenAsync().ConfigureAwait(false);

                        // Invite Sitecore Front-end Developers to Organization, Roles and Environment
                        if (!string.IsNullOrWhiteSpace(sitecoreXmCloudManagementAccessToken))
                        {
                            // Source users are fetched with the source CM base URI, the developer
                            // domains and the handler cookies; with a blank token this whole block
                            // is skipped without logging anything.
                            IEnumerable<Users.Models.UserModel> sourceUsers = await WizViewModel.UserWiz.GetSourceUsersAsync(WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri, WizViewModel.Wiz.Settings.Users.Developer.Domains, WizViewModel.Wiz.Settings.Users.Handler.Cookies).ConfigureAwait(false);
                            // Invites the fetched users into the configured organization and
                            // target environment, passing the active tenant state.
                            await WizViewModel.UserWiz.InviteUsersToSitecorePortalAsync(sourceUsers, WizViewModel.Wiz.Settings.Users.Developer.OrganizationId, sitecoreXmCloudManagementAccessToken, WizViewModel.Wiz.Settings.Target.SitecoreXmCloudEnvironmentId, WizViewModel.Wiz.Settings.Users.EnvironmentTenantState.Active).ConfigureAwait(false);

                            // Drops the token reference once the invitations are sent.
                            sitecoreXmCloudManagementAccessToken = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.ToString());

                        WizViewModel.Wiz.Settings.Session.IsActive = false;
                        WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);
                    }
                }

                // Reached after both phases whether they succeeded or failed, so the persisted
                // session ends up inactive.
                WizViewModel.Wiz.Settings.Session.IsActive = false;
                WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);

                stopwatch.Stop();
                Log.Info("");
                // The timing covers the two migration phases only, because the stopwatch starts
                // after WizardBegin.
                Log.Info($"Stopwatch:{stopwatch.ElapsedMilliseconds} ms");
                Log.Info("");

                try
                {
                    // WizardEnd runs even if earlier phases failed; its own errors are only
                    // logged.
                    await WizViewModel.Wiz.WizardEnd();
                }
                catch (Exception ex)
                {
                    Log.Error(ex.ToString());
                }

                Log.Info($"Log file path: {Log.FilePath}");

                // Back becomes available again, Next stays off, and Cancel now reads Close.
                WizViewModel.BackButtonIsEnabled = true;
                WizViewModel.NextButtonIsEnabled = false;
                WizViewModel.CancelButtonContent = "Close";
            });
        }
    }
}
