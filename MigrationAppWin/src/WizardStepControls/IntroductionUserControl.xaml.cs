/*
 * Lets the user choose which kinds of migration to run (content and media, users) and keeps those
 * choices in the shared session settings. On load, the checkboxes are filled from the settings,
 * and Next is enabled only if at least one kind is chosen. Clicking either checkbox recomputes
 * that and shows or hides an error message. When the control becomes disabled, the choices are
 * written back into the session and persisted through the environment.
 */
using Migration.App.Win.ViewModels;
using Migration.Core.Settings;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Migration.App.Win.WizardStepControls
{
    /// <summary>
    /// Interaction logic for IntroductionUserControl.xaml
    /// </summary>
    public partial class IntroductionUserControl : UserControl
    {
        /// <summary>
        /// Shared wizard view model: the checkbox choices live in Wiz.Settings.Session, and Next's
        /// enabled state is set through it.
        /// </summary>
        public WizardViewModel WizViewModel { get; set; }

        public static string GetStepName()
        {
            return "Introduction";
        }

        public IntroductionUserControl(WizardViewModel wizViewModel)
        {
            InitializeComponent();

            Name = GetStepName();

            WizViewModel = wizViewModel;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadState();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            // Saving happens only on the change to disabled; enabling again saves nothing, and the
            // checkboxes are refilled on Loaded.
            if (!isEnabled)
            {
                SaveState();
            }
        }

        public void LoadState()
        {
            MigrateTypeContentAndMediaCheckBox.IsChecked = WizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia;
            MigrateTypeUsersCheckBox.IsChecked = WizViewModel.Wiz.Settings.Session.MigrateTypeUsers;
            // Based on the stored settings, not the checkboxes; with both flags false, Next starts
            // disabled but the error text stays as it was until a click.
            WizViewModel.NextButtonIsEnabled = WizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia || WizViewModel.Wiz.Settings.Session.MigrateTypeUsers;
        }

        public void SaveState()
        {
            // An indeterminate (null) checkbox is stored as false.
            WizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia = MigrateTypeContentAndMediaCheckBox.IsChecked ?? false;
            WizViewModel.Wiz.Settings.Session.MigrateTypeUsers = MigrateTypeUsersCheckBox.IsChecked ?? false;

            WizViewModel.Env.SetSettings<MigrationSettingsSection>(WizViewModel.Wiz.Settings);
        }

        private void MigrateTypeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // A null checkbox counts as unchecked, so Next needs at least one box explicitly
            // checked.
            WizViewModel.NextButtonIsEnabled = (MigrateTypeContentAndMediaCheckBox.IsChecked ?? false) || (MigrateTypeUsersCheckBox.IsChecked ?? false);
            // Only both boxes being explicitly false shows the error; if one is null and the other
            // false, neither branch changes the visibility.
            if (MigrateTypeContentAndMediaCheckBox.IsChecked == false && MigrateTypeUsersCheckBox.IsChecked == false)
            {
                MigrateTypeErrorTextBlock.Visibility = Visibility.Visible;
            }
            else
            {
                if ((MigrateTypeContentAndMediaCheckBox.IsChecked ?? false) || (MigrateTypeUsersCheckBox.IsChecked ?? false))
                {
                    MigrateTypeErrorTextBlock.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
