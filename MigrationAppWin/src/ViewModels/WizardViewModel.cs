/*
 * Holds the objects every wizard step shares and the state of the window's Next, Back and Cancel
 * buttons; Next and Back start disabled.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Migration.Core;
using Migration.Users;

namespace Migration.App.Win.ViewModels;

/// <summary>
/// What the steps share: the wizard, the environment, the users wizard and the window's buttons.
/// </summary>
public class WizardViewModel : INotifyPropertyChanged
{
    private bool _nextButtonIsEnabled;
    private string _nextButtonContent = "Next >";
    private bool _backButtonIsEnabled;
    private string _cancelButtonContent = "Cancel";

    public WizardViewModel(Wizard wiz, AppEnvironment env, UsersWizard userWiz)
    {
        Wiz = wiz;
        Env = env;
        UserWiz = userWiz;
    }

    /// <summary>
    /// Null while nothing subscribes, hence the ?. in SetField.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    public Wizard Wiz { get; }

    public AppEnvironment Env { get; }

    public UsersWizard UserWiz { get; }

    public bool NextButtonIsEnabled { get => _nextButtonIsEnabled; set => SetField(ref _nextButtonIsEnabled, value); }

    public string NextButtonContent { get => _nextButtonContent; set => SetField(ref _nextButtonContent, value); }

    public bool BackButtonIsEnabled { get => _backButtonIsEnabled; set => SetField(ref _backButtonIsEnabled, value); }

    public string CancelButtonContent { get => _cancelButtonContent; set => SetField(ref _cancelButtonContent, value); }

    /// <summary>
    /// Always raises PropertyChanged, even when the value is unchanged; CallerMemberName supplies
    /// the calling property's name, so bindings to that property refresh.
    /// </summary>
    private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
