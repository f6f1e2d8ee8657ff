using System.Windows;
using System.Windows.Controls;
using Migration.App.Win.ViewModels;
using Migration.App.Win.WizardStepControls;

namespace Migration.App.Win.Windows;

/// <summary>
/// Shows one step control at a time under Back, Next and Cancel. The content and users steps are
/// shown only when their type is chosen in the introduction.
/// </summary>
public partial class WizardWindow : Window
{
    private readonly WizardViewModel _wizViewModel;
    private readonly List<UserControl> _steps;

    public WizardWindow(WizardViewModel wizViewModel)
    {
        InitializeComponent();

        DataContext = _wizViewModel = wizViewModel;
        // Each step control is created once and reused when the wizard comes back to it.
        _steps = new List<UserControl>
        {
            new IntroductionUserControl(wizViewModel),
            new SourceRemoteConfigurationUserControl(wizViewModel),
            new TargetRemoteConfigurationUserControl(wizViewModel),
            new ContentAndMediaConfigurationUserControl(wizViewModel),
            new SourceUsersConfigurationUserControl(wizViewModel),
            new MigrationReadyUserControl(wizViewModel),
            new MigrationRunUserControl(wizViewModel),
        };
        StepContentControl.Content = _steps[0];
    }

    private void BackButton_Click(object sender, RoutedEventArgs e)
    {
        MoveBy(-1);
    }

    /// <summary>
    /// On the ready step this is "Migrate", which opens the run step.
    /// </summary>
    private void NextButton_Click(object sender, RoutedEventArgs e)
    {
        MoveBy(1);
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Disabling the step first lets the introduction save the chosen types before the flow is
    /// worked out; taking it out makes the other steps save on Unloaded. Steps that decide on Next
    /// themselves do so when they load.
    /// </summary>
    private void MoveBy(int offset)
    {
        var current = (UserControl)StepContentControl.Content;
        current.IsEnabled = false;
        StepContentControl.Content = null;

        var steps = _steps.Where(IsChosen).ToList();
        var next = steps[steps.IndexOf(current) + offset];
        next.IsEnabled = true;
        _wizViewModel.BackButtonIsEnabled = steps.IndexOf(next) > 0;
        _wizViewModel.NextButtonIsEnabled = true;
        StepContentControl.Content = next;
    }

    private bool IsChosen(UserControl step)
    {
        var session = _wizViewModel.Wiz.Settings.Session;
        return step switch
        {
            ContentAndMediaConfigurationUserControl => session.MigrateTypeContentAndMedia,
            SourceUsersConfigurationUserControl => session.MigrateTypeUsers,
            _ => true,
        };
    }
}
