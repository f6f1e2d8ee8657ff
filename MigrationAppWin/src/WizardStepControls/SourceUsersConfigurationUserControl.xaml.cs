/*
 * Provides the wizard step where the user enters the source instance's URL, application pool, site
 * folder and credentials, checks the connection, and picks which user domains to invite. LoadState
 * copies saved settings into the form and SaveState writes them back, including the cookies
 * captured by the connection check. The connection check logs in through the view model, fetches
 * the domains and builds a checkbox per domain. Checking or unchecking a box rewrites the selected
 * domains and the invite count in the settings. Every change re-evaluates whether the wizard's
 * Next button is enabled.
 */
namespace Migration.App.Win.WizardStepControls;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Migration.App.Win.ViewModels;
using Migration.App.Win.Validations;
using Migration.Core;
using Migration.Core.Settings;

// ReSharper disable InconsistentNaming
public partial class SourceUsersConfigurationUserControl : UserControl
{
    /// <summary>
    /// Shared wizard state: settings are read and written through Wiz.Settings and persisted with
    /// Env.SetSettings.
    /// </summary>
    private readonly WizardViewModel _wizViewModel;
    private Label _totalCheckedUsersLabel;
    /// <summary>
    /// Session cookies returned by a successful login; they stay empty until a connection check
    /// succeeds and are handed to the users handler in SaveState.
    /// </summary>
    private string _cookies;
    /// <summary>
    /// Set only by the connection check (true) or HandleException (false); read by
    /// IsNextButtonActive.
    /// </summary>
    private bool _isConnectionOk;
    private int _totalCheckedUsersCount;

    public static string GetStepName()
        => "SourceUsersConfiguration";

    /// <summary>
    /// Holds the domain checkboxes followed by the total label; replaced with a new panel on each
    /// successful connection check.
    /// </summary>
    private StackPanel _innerStackAvailableDomains = new StackPanel();

    public SourceUsersConfigurationUserControl(WizardViewModel wizViewModel)
    {
        this.InitializeComponent();

        this.Name = GetStepName();
        _wizViewModel = wizViewModel;
        // Attaches URL validation to the base URI box; the click handler runs
        // ValidationHelper.IsValid before doing any network work.
        ValidationHelper.SetBinding(this.SitecoreCmBaseUriTextBox, new BaseValidationRule[] { new UrlValidationRule() });
        _cookies = string.Empty;
    }

    // ReSharper disable once UnusedParameter.Local
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
        => this.LoadState();

    // ReSharper disable once UnusedParameter.Local
    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        => this.SaveState();

    // ReSharper disable once UnusedParameter.Local
    private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// The status text is cleared and the busy indicator hidden, so a revisited step shows no stale
    /// result, but the domain list and connection flag are left as they were.
    /// </summary>
    public void LoadState()
    {
        this.SitecoreCmBaseUriTextBox.Text = _wizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri;
        this.SitecoreCmIisApplicationPoolNameTextBox.Text = _wizViewModel.Wiz.Settings.Source.SitecoreCmIisApplicationPoolName;
        this.SitecoreCmIisSiteFolderPathTextBox.Text = _wizViewModel.Wiz.Settings.Source.SitecoreCmIisSiteFolderPath;
        this.SitecoreCmUserNameTextBox.Text = _wizViewModel.Wiz.Settings.Source.SitecoreCmUserName;
        this.SitecoreCmPasswordPasswordBox.Password = _wizViewModel.Wiz.Settings.Source.SitecoreCmPassword;
        this.StatusTextBlock.Text = string.Empty;
        this.BusyUserControl.Visibility = Visibility.Hidden;
        _wizViewModel.NextButtonIsEnabled = IsNextButtonActive();
    }

    /// <summary>
    /// Also recomputes the Next button state, so leaving the step reflects the latest connection
    /// and selection.
    /// </summary>
    public void SaveState()
    {
        _wizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri = this.SitecoreCmBaseUriTextBox.Text;
        _wizViewModel.Wiz.Settings.Source.SitecoreCmIisApplicationPoolName = this.SitecoreCmIisApplicationPoolNameTextBox.Text;
        _wizViewModel.Wiz.Settings.Source.SitecoreCmIisSiteFolderPath = this.SitecoreCmIisSiteFolderPathTextBox.Text;
        _wizViewModel.Wiz.Settings.Source.SitecoreCmUserName = this.SitecoreCmUserNameTextBox.Text;
        _wizViewModel.Wiz.Settings.Source.SitecoreCmPassword = this.SitecoreCmPasswordPasswordBox.Password;
        _wizViewModel.Wiz.Settings.Users.Handler.Cookies = _cookies;
        _wizViewModel.Env.SetSettings(_wizViewModel.Wiz.Settings);
        _wizViewModel.NextButtonIsEnabled = IsNextButtonActive();
    }

    // ReSharper disable once AsyncVoidEventHandlerMethod
    // ReSharper disable once UnusedParameter.Local
    private async void btnCheckConnection_Click(object? sender, RoutedEventArgs? e)
    {
        // Returns quietly when validation fails; the invalid fields show their own errors through
        // the binding.
        if (!ValidationHelper.IsValid(this))
        {
            return;
        }

        this.BusyUserControl.Visibility = Visibility.Visible;
        this.StatusTextBlock.Text = this.StatusLoadingTextBlock.Text;

        try
        {
            var sitecoreUrl = this.SitecoreCmBaseUriTextBox.Text;

            // ConfigureAwait(false) means the code after these awaits may run off the UI thread,
            // which is why all control updates below go through Dispatcher.Invoke.
            _cookies = await _wizViewModel.UserWiz.EstablishOnPremConnection(
              sitecoreUrl,
              this.SitecoreCmUserNameTextBox.Text,
              this.SitecoreCmPasswordPasswordBox.Password).ConfigureAwait(false);

            // The cookies from the login are reused here, so the domain query runs within the
            // session just opened.
            var domainUsers = await _wizViewModel.UserWiz.GetSourceDomainsAsync(sitecoreUrl, _cookies).ConfigureAwait(false);

            // ensure any changes to the UI are done on the UI thread
            this.Dispatcher.Invoke(() =>
            {
                var result = domainUsers.Select(du => new { du.Domain.Name, du.UsersCount }).ToList();
                _innerStackAvailableDomains = new StackPanel { Orientation = Orientation.Vertical };

                foreach (var row in result)
                {
                    // IsChecked restores earlier selections from the saved domain list; handlers
                    // are attached only after the initializer, so restoring the state does not
                    // fire cbDomains_CheckedChanged.
                    var cb = new CheckBox
                    {
                        Name = row.Name,
                        Content = $"{row.Name} ({row.UsersCount} users)",
                        Tag = row.UsersCount,
                        IsChecked = _wizViewModel.Wiz.Settings.Users.Developer.Domains.Contains(row.Name)
                    };

                    cb.Checked += this.cbDomains_CheckedChanged;
                    cb.Unchecked += this.cbDomains_CheckedChanged;
                    _ = _innerStackAvailableDomains.Children.Add(cb);
                }

                _totalCheckedUsersLabel = new Label() { FontStyle = FontStyles.Italic, Margin = new Thickness(0, 10, 0, 0) };
                // Computes the starting total from the restored selections before the label is
                // added, so the panel holds only domain checkboxes at this point.
                var checkedCheckboxes = _innerStackAvailableDomains.Children.OfType<CheckBox>().Where(x => x.IsChecked.GetValueOrDefault()).ToList();
                this.SetupTotalCheckedUsersLabel(checkedCheckboxes);
                _ = _innerStackAvailableDomains.Children.Add(_totalCheckedUsersLabel);

                Grid.SetColumn(_innerStackAvailableDomains, 0);
                Grid.SetRow(_innerStackAvailableDomains, 0);
                Grid.SetColumnSpan(_innerStackAvailableDomains, 1);
                Grid.SetRowSpan(_innerStackAvailableDomains, 1);

                this.DomainsStackPanel.Children.Clear();
                _ = this.DomainsStackPanel.Children.Add(_innerStackAvailableDomains);

                this.DomainsGroupBox.Visibility = Visibility.Visible;
                this.StatusTextBlock.Visibility = Visibility.Hidden;
                // Collapses the eighth form row after a successful check; HandleException sets it
                // back to Auto.
                this.FormGrid.RowDefinitions[7].Height = new GridLength(0);

                _isConnectionOk = true;
                _wizViewModel.NextButtonIsEnabled = IsNextButtonActive();

            });
        }
        catch (HttpRequestException exception)
        {
            // A 403 response is reported as bad credentials; any other HTTP failure shows its own
            // message.
            this.HandleException(exception.StatusCode == HttpStatusCode.Forbidden ? "* User credentials are invalid" : $"* {exception.Message}");
        }
        catch (Exception)
        {
            this.HandleException("Connection failed.");
        }

        // Runs after success and after either caught failure, since every exception is caught
        // above, so the busy indicator is always hidden.
        this.Dispatcher.Invoke(() => this.BusyUserControl.Visibility = Visibility.Hidden);
    }

    /// <summary>
    /// Logs the message, then on the UI thread shows it in red, hides and clears the domain list,
    /// and marks the connection as failed.
    /// </summary>
    private void HandleException(string message)
    {
        Log.Info(message);
        this.Dispatcher.Invoke(() =>
        {
            this.StatusTextBlock.Text = message;
            this.StatusTextBlock.Foreground = Brushes.Red;
            this.StatusTextBlock.Visibility = Visibility.Visible;
            this.DomainsGroupBox.Visibility = Visibility.Hidden;

            // An empty user name or password overrides the message with the invalid-credentials
            // text.
            if (string.IsNullOrEmpty(this.SitecoreCmPasswordPasswordBox.Password) || string.IsNullOrEmpty(this.SitecoreCmUserNameTextBox.Text))
            {
                this.StatusTextBlock.Text = this.StatusInvalidcredentialsTextBlock.Text;
            }

            this.FormGrid.RowDefinitions[7].Height = GridLength.Auto;
            _isConnectionOk = false;
            _wizViewModel.NextButtonIsEnabled = IsNextButtonActive();

            this.DomainsStackPanel.Children.Clear();
        });
    }

    // ReSharper disable once UnusedParameter.Local
    private void cbDomains_CheckedChanged(object sender, EventArgs e)
    {
        // Rebuilds the whole selection from the checkboxes rather than adding or removing the one
        // that changed, so the stored list always matches what is on screen.
        try
        {
            var checkedDomains = new List<string>();
            var checkedCheckboxes = _innerStackAvailableDomains.Children.OfType<CheckBox>().Where(x => x.IsChecked.GetValueOrDefault()).ToList();
            foreach (var item in checkedCheckboxes)
            {
                checkedDomains.Add(item.Name);
            }

            this.SetupTotalCheckedUsersLabel(checkedCheckboxes);
            _wizViewModel.NextButtonIsEnabled = IsNextButtonActive();
            // Assigned after IsNextButtonActive runs; the Next state depends only on the count
            // that SetupTotalCheckedUsersLabel has just set.
            _wizViewModel.Wiz.Settings.Users.Developer.Domains = checkedDomains;
            _wizViewModel.Env.SetSettings(_wizViewModel.Wiz.Settings);
        }
        catch (Exception exception)
        {
            Log.Info(exception.Message);
        }
    }

    private void SetupTotalCheckedUsersLabel(IEnumerable<CheckBox> checkedCheckboxes)
    {
        // Each checkbox Tag holds its domain's user count; with two domains checked holding 3 and
        // 5 users the total is 8, the label reads "Total users for invitation: 8" and
        // CountUsersToInvite becomes 8.
        _totalCheckedUsersCount = checkedCheckboxes.Sum(x => (int)x.Tag);
        this.Tag = _totalCheckedUsersCount;

        if (_totalCheckedUsersLabel is not null)
        {
            // With no children (no domains returned) the label reports no users, and the saved
            // domain list and invite count are reset to empty and 0.
            if (_innerStackAvailableDomains.Children.Count > 0)
            {
                _totalCheckedUsersLabel.Content = $"Total users for invitation: {_totalCheckedUsersCount}";
                _wizViewModel.Wiz.Settings.Session.CountUsersToInvite = _totalCheckedUsersCount;
                _wizViewModel.Env.SetSettings(_wizViewModel.Wiz.Settings);
            }
            else
            {
                _totalCheckedUsersLabel.Content = "The instance doesn't have any users with email";
                _wizViewModel.Wiz.Settings.Users.Developer.Domains = new();
                _wizViewModel.Wiz.Settings.Session.CountUsersToInvite = 0;
                _wizViewModel.Env.SetSettings(_wizViewModel.Wiz.Settings);
            }
        }
    }

    /// <summary>
    /// With both content-and-media and users migration selected, a working connection is enough;
    /// with users only, at least one user must also be selected (total above 0); every other
    /// combination keeps Next disabled.
    /// </summary>
    private bool IsNextButtonActive()
    {
        if (_wizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia && _wizViewModel.Wiz.Settings.Session.MigrateTypeUsers)
        {
            return _isConnectionOk;
        }
        else if (!_wizViewModel.Wiz.Settings.Session.MigrateTypeContentAndMedia
              && _wizViewModel.Wiz.Settings.Session.MigrateTypeUsers)
        {
            return _isConnectionOk && _totalCheckedUsersCount > 0;
        }
        else
        {
            return false;
        }
    }
}
