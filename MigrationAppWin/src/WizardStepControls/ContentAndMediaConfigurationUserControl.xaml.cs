/*
 * Lets the user pick Sitecore item paths from a lazily loaded tree and stores the picks in the
 * wizard's content settings. LoadState copies the connection settings and puts a null entry in
 * ContentItemViewModels for each saved path. GetAndSetTreeViewChildren fetches one level of
 * children per request, builds tree items bound to their view models, and turns a null entry into
 * a checked item when its path arrives. Check-box clicks cascade to tracked descendants, and
 * SetSelectedItemsRichTextBox redraws the selection list and flags overlapping paths. SaveState
 * writes the checked and still-unloaded paths back on unload, while StatusTextBlock.Tag holds the
 * current StatusCode, which decides whether the overlap warning may replace the shown message.
 */
using System.Text.Json;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Migration.App.Win.Utilities;
using Migration.App.Win.ViewModels;
using Migration.Core;
using Migration.Core.Services;
using Migration.Core.Settings;
using Migration.Core.Utilities;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using RichTextBox = System.Windows.Controls.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace Migration.App.Win.WizardStepControls;

/// <summary>
/// Interaction logic for ContentAndMediaConfigurationUserControl.xaml
/// </summary>
public partial class ContentAndMediaConfigurationUserControl : UserControl
{
    /// <summary>
    /// Each value does two jobs: its name, through ToString, looks up the matching message in
    /// StatusTexts, and the value itself is stored in StatusTextBlock.Tag as the current status.
    /// </summary>
    public enum StatusCode
    {
        Default,
        Installing,
        Loading,
        InstallingException,
        HttpRequestException,
        JsonException,
        Duplicates,
    }

    /// <summary>
    ///   For storing selected items.
    /// </summary>
    public Dictionary<string, ContentItemViewModel> ContentItemViewModels { get; set; } =
        new (StringComparer.OrdinalIgnoreCase);

    /// <summary>
    ///   For notifying the user.
    /// </summary>
    public Dictionary<string, string> StatusTexts { get; set; }

    /// <summary>
    ///   For setting a request to Sitecore.
    /// </summary>
    public string TreeViewRequestBaseUri { get; set; } = string.Empty;

    /// <summary>
    /// Copied from the source settings in LoadState; when both username and password are non-blank,
    /// GetAndSetTreeViewChildren logs in before every children request.
    /// </summary>
    public string TreeViewRequestUsername { get; set; } = string.Empty;

    public string TreeViewRequestPassword { get; set; } = string.Empty;

    /// <summary>
    /// Joined to TreeViewRequestBaseUri to form the URL of each children request.
    /// </summary>
    public string TreeViewRequestRelativePath { get; set; } = string.Empty;

    /// <summary>
    /// Sent as the "Action" parameter of every children request.
    /// </summary>
    public string TreeViewRequestAction { get; set; } = "GetSitecoreItems";

    /// <summary>
    /// Parsed with new Guid in ContentTreeView_Loaded, so it must be a valid GUID string; the
    /// braces are accepted there and dropped when the Guid is turned back into text, so
    /// ItemParentId is sent as 11111111-1111-1111-1111-111111111111.
    /// </summary>
    public string TreeViewRootItemId { get; set; } = "{11111111-1111-1111-1111-111111111111}";

    /// <summary>
    /// Placeholder child added to items that report children so they can be expanded;
    /// ContentTreeViewItem_Expanded treats a lone string child as this marker and swaps it for the
    /// real children.
    /// </summary>
    public string TreeViewDummyItem { get; set; } = "Loading";

    public ContentAndMediaConfigurationUserControl(WizardViewModel wizViewModel)
    {
        InitializeComponent();

        Name = GetStepName();
        WizViewModel = wizViewModel;

        // Filled from the Text of the status TextBlocks, which only exist once InitializeComponent
        // has run; keys ignore case, like the StatusCode names used to read them.
        StatusTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { StatusCode.Duplicates.ToString(), StatusDuplicatesTextBlock.Text },
            { StatusCode.JsonException.ToString(), StatusJsonExceptionTextBlock.Text },
            { StatusCode.HttpRequestException.ToString(), StatusHttpRequestExceptionTextBlock.Text },
            { StatusCode.InstallingException.ToString(), StatusInstallingExceptionTextBlock.Text },
            { StatusCode.Loading.ToString(), StatusLoadingTextBlock.Text },
            { StatusCode.Installing.ToString(), StatusInstallingTextBlock.Text },
            { StatusCode.Default.ToString(), StatusDefaultTextBlock.Text },
        };
    }

    public static string GetStepName()
    {
        return "ContentAndMediaConfiguration";
    }

    public WizardViewModel WizViewModel { get; set; }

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

    /// <summary>
    /// A null value means "selected but not loaded in the tree yet": SetSelectedItemsRichTextBox
    /// lists it, SaveState keeps it, and GetAndSetTreeViewChildren checks the matching item when it
    /// arrives.
    /// </summary>
    public void LoadState()
    {
        TreeViewRequestBaseUri = WizViewModel.Wiz.Settings.Source.SitecoreCmBaseUri;
        TreeViewRequestRelativePath = WizViewModel.Wiz.Settings.Source.SitecoreCmMigrationHandlerFileRelativePath;
        TreeViewRequestUsername = WizViewModel.Wiz.Settings.Source.SitecoreCmUserName;
        TreeViewRequestPassword = WizViewModel.Wiz.Settings.Source.SitecoreCmPassword;

        List<ContentItem> contentItems = WizViewModel.Wiz.Settings.Content.ContentItems;
        for (var i = 0; i < contentItems.Count; ++i)
        {
            // Indexer assignment, so paths that differ only in case collapse into one entry
            // instead of throwing.
            ContentItemViewModels[contentItems[i].Path] = null;
        }
    }

    public void SaveState()
    {
        List<KeyValuePair<string, ContentItemViewModel>> sortedContentItemViewModels = SortSelectedItems(ContentItemViewModels);
        List<ContentItem> contentItems = WizViewModel.Wiz.Settings.Content.ContentItems;
        // With no tracked entries the saved list is left as it is; otherwise it is rebuilt from
        // scratch in SortSelectedItems order.
        if (sortedContentItemViewModels.Count > 0)
        {
            contentItems.Clear();
            for (var i = 0; i < sortedContentItemViewModels.Count; ++i)
            {
                KeyValuePair<string, ContentItemViewModel> contentItemViewModel = sortedContentItemViewModels[i];
                // Skips loaded but unchecked items; null entries are kept because they are saved
                // selections whose tree nodes were never loaded.
                if (contentItemViewModel.Value is not null && contentItemViewModel.Value.IsChecked is not true)
                    continue;

                var path = contentItemViewModel.Key;
                const string prefix = "/sitecore/";
                // Example: "/sitecore/content/Home" loses the case-sensitive "/sitecore/" prefix,
                // becomes "content.Home", and then goes through StringHelper.RemoveWhitespaces;
                // "/Sitecore/..." keeps its prefix.
                var name = StringHelper.RemoveWhitespaces((path.StartsWith(prefix) ? path.Remove(0, prefix.Length) : path).Replace("/", "."));
                contentItems.Add(new ContentItem { Name = name, Path = path });
            }

            // Persists the whole settings object only after the list has been rebuilt.
            WizViewModel.Env.SetSettings(WizViewModel.Wiz.Settings);
        }
    }

    /// <summary>
    /// Null entries are dropped, so saved but unloaded selections are forgotten; loaded entries
    /// stay tracked and are only unchecked.
    /// </summary>
    private void ClearMenuItem_Click(object sender, RoutedEventArgs e)
    {
        foreach (var keyPair in ContentItemViewModels)
        {
            ContentItemViewModel viewModel = ContentItemViewModels[keyPair.Key];
            if (viewModel == null)
            {
                ContentItemViewModels.Remove(keyPair.Key);
                continue;
            }

            if (viewModel.IsChecked is true)
                viewModel.IsChecked = false;
        }

        SetSelectedItemsRichTextBox();
    }

    private async void ContentTreeView_Loaded(object sender, RoutedEventArgs e)
    {
        var contentRootTreeView = (TreeView)sender;
        // Throws FormatException if TreeViewRootItemId is not a valid GUID string.
        Guid parentItemId = new(TreeViewRootItemId);

        StatusTextBlock.Text = StatusTexts[StatusCode.Loading.ToString()];
        StatusTextBlock.Tag = StatusCode.Loading;

        // Clearing first means a repeated Loaded event does not append a second copy of the root
        // children.
        contentRootTreeView.Items.Clear();
        await GetAndSetTreeViewChildren(contentRootTreeView, null, parentItemId);

        // Runs after the await so that saved paths restored by the fetch appear in the list.
        SetSelectedItemsRichTextBox();
    }

    /// <summary>
    /// The tree never keeps a selection: each selected item is deselected at once, and setting
    /// IsSelected to false raises this event again with a null SelectedItem, which both null checks
    /// let through.
    /// </summary>
    private void ContentTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        var contentTreeViewItem = (TreeViewItem)((TreeView)sender).SelectedItem;
        if (contentTreeViewItem is not null && contentTreeViewItem.IsEnabled == false)
        {
            contentTreeViewItem.IsSelected = false;
            var contentItemViewModel = (ContentItemViewModel)contentTreeViewItem.Tag;
            // Selecting a disabled item flips its view model's IsChecked between true and false; a
            // null state stays null.
            contentItemViewModel.IsChecked = contentItemViewModel.IsChecked == null ? null : !contentItemViewModel.IsChecked;

            SetSelectedItemsRichTextBox();
            return;
        }

        if (contentTreeViewItem is not null)
        {
            contentTreeViewItem.IsSelected = false;

            SetSelectedItemsRichTextBox();
        }
    }

    private async void ContentTreeViewItem_Expanded(object sender, RoutedEventArgs e)
    {
        var contentTreeViewItem = (TreeViewItem)sender;
        // Expanded bubbles up from nested items, so this handler also runs for their ancestors;
        // the lone-string test fetches only once, for an item whose sole child is still
        // TreeViewDummyItem.
        if (contentTreeViewItem.Items.Count == 1 && contentTreeViewItem.Items[0] is string)
        {
            contentTreeViewItem.Items.Clear();
            var contentItemViewModel = (ContentItemViewModel)contentTreeViewItem.Tag;
            // Set before the fetch because GetAndSetTreeViewChildren disables new children of a
            // parent that is both checked and expanded.
            contentItemViewModel.IsExpanded = true;
            await GetAndSetTreeViewChildren(null, contentTreeViewItem, contentItemViewModel.Id);
        }
    }

    /// <summary>
    /// Checking an item disables and unchecks every tracked descendant, so a checked ancestor
    /// stands for its whole subtree; unchecking it re-enables and unchecks them. Null entries are
    /// never returned by the lookup, so saved but unloaded descendants are left untouched.
    /// </summary>
    private void ContentTreeViewItemCheckBox_Click(object sender, RoutedEventArgs e)
    {
        // The check box sits in the StackPanel used as the item header, so the owning TreeViewItem
        // is found by going up from the box through TreeHelper.
        TreeViewItem? contentTreeViewItem = TreeHelper.GetParentControl<StackPanel>((CheckBox)sender)?.GetParentControl<TreeViewItem>();
        var contentItemViewModel = (ContentItemViewModel)contentTreeViewItem.Tag;
        var indeterminateContentItemViewModels = new List<ContentItemViewModel>();
        // Returns the clicked item and every tracked item under its path, so "/a/b" matches
        // "/a/b/c" but not "/a/b2" or "/x/a/b/c".
        List<ContentItemViewModel> subContentItemViewModels = GetContentItemViewModels(contentItemViewModel, indeterminateContentItemViewModels);

        if (contentItemViewModel.IsChecked == false)
        {
            foreach (ContentItemViewModel childContentItemViewModel in subContentItemViewModels)
            {
                if (childContentItemViewModel.Path == contentItemViewModel.Path)
                {
                    childContentItemViewModel.IsEnable = true;
                }
                else if (childContentItemViewModel.Path.Contains(contentItemViewModel.Path, StringComparison.OrdinalIgnoreCase))
                {
                    childContentItemViewModel.IsEnable = true;
                    childContentItemViewModel.IsChecked = false;
                }

                ContentItemViewModels[childContentItemViewModel.Path] = childContentItemViewModel;
            }
        }

        if (contentItemViewModel.IsChecked == true)
        {
            foreach (ContentItemViewModel childContentItemViewModel in subContentItemViewModels)
            {
                if (childContentItemViewModel.Path == contentItemViewModel.Path)
                {
                    childContentItemViewModel.IsEnable = true;
                    childContentItemViewModel.IsChecked = true;
                }
                else if (childContentItemViewModel.Path.Contains(contentItemViewModel.Path, StringComparison.OrdinalIgnoreCase))
                {
                    childContentItemViewModel.IsEnable = false;
                    childContentItemViewModel.IsChecked = false;
                }

                ContentItemViewModels[childContentItemViewModel.Path] = childContentItemViewModel;
            }
        }

        if (contentTreeViewItem is not null)
        {
            SetSelectedItemsRichTextBox();
        }
    }

    /// <summary>
    /// Adds the matches to the list it is given and returns that same list; nothing is added when
    /// the clicked path is not a key. Null entries are skipped.
    /// </summary>
    private List<ContentItemViewModel> GetContentItemViewModels(ContentItemViewModel contentItemViewModel, List<ContentItemViewModel> contentItemViewModels)
    {
        if (ContentItemViewModels.ContainsKey(contentItemViewModel.Path))
        {
            foreach (var key in ContentItemViewModels.Keys)
            {
                ContentItemViewModel childContentItemViewModel = ContentItemViewModels[key];
                if (childContentItemViewModel is not null &&
                    (childContentItemViewModel.Path + "/").StartsWith(contentItemViewModel.Path + "/", StringComparison.OrdinalIgnoreCase))
                {
                    contentItemViewModels.Add(childContentItemViewModel);
                }
            }
        }

        return contentItemViewModels;
    }

    private void SelectedItemsRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        SelectedItemsRichTextBox.ScrollToEnd();
    }

    /// <summary>
    /// Puts template paths first, each group ordered by key; for example "/sitecore/content/Home",
    /// "/sitecore/templates/B", "/sitecore/templates/A" come out as templates/A, templates/B,
    /// content/Home.
    /// </summary>
    public List<KeyValuePair<string, ContentItemViewModel>> SortSelectedItems(Dictionary<string, ContentItemViewModel> items)
    {
        List<KeyValuePair<string, ContentItemViewModel>> sortedItems =
            items
                .Where(kvp => kvp.Key.StartsWith("/sitecore/templates", StringComparison.OrdinalIgnoreCase))
                .OrderBy(kvp => kvp.Key)
                .ToList();

        List<KeyValuePair<string, ContentItemViewModel>> restItems =
            items
                .Where(kvp => !kvp.Key.StartsWith("/sitecore/templates", StringComparison.OrdinalIgnoreCase))
                .OrderBy(kvp => kvp.Key)
                .ToList();

        sortedItems.AddRange(restItems);

        return sortedItems;
    }

    /// <summary>
    /// Rebuilds the whole document on every call, one paragraph per checked item or null entry, in
    /// SortSelectedItems order.
    /// </summary>
    public void SetSelectedItemsRichTextBox()
    {
        var flowDocument = new FlowDocument();
        var invalidStatus = false;
        foreach (KeyValuePair<string, ContentItemViewModel> contentItemViewModel in SortSelectedItems(ContentItemViewModels))
        {
            if (contentItemViewModel.Value is not null && contentItemViewModel.Value.IsChecked is not true)
                continue;

            var paragraph = new Paragraph();
            paragraph.Inlines.Add(new Run(contentItemViewModel.Key));
            flowDocument.Blocks.Add(paragraph);
        }

        // This is an O(n²) pass. Both entries of any pair where one path lies under the other,
        // ignoring case, turn red.
        foreach (var paragraph in flowDocument.Blocks.Cast<Paragraph>())
        {
            // Example: a saved "/sitecore/content/Home" that is still a null entry and a newly
            // checked "/sitecore/content" are both listed and both turn red, because the check-box
            // cascade ignores null entries.
            var paragraphText = ((Run)paragraph.Inlines.First()).Text;
            foreach (Paragraph para in flowDocument.Blocks.Cast<Paragraph>())
            {
                var paraText = ((Run)para.Inlines.First()).Text;
                if (!string.Equals(paragraphText, paraText, StringComparison.OrdinalIgnoreCase) &&
                    paragraphText.StartsWith(paraText + "/", StringComparison.OrdinalIgnoreCase))
                {
                    paragraph.Foreground = Brushes.Red;
                    para.Foreground = Brushes.Red;
                    invalidStatus = true;
                }
            }
        }

        // The overlap warning can only replace the Default message, so Loading and error texts
        // stay visible.
        if (StatusTextBlock.Tag is StatusCode.Default && invalidStatus is true)
        {
            StatusTextBlock.Text = StatusTexts[StatusCode.Duplicates.ToString()];
            StatusTextBlock.Tag = StatusCode.Duplicates;
        }
        else if (StatusTextBlock.Tag is StatusCode.Duplicates)
        {
            StatusTextBlock.Text = StatusTexts[StatusCode.Default.ToString()];
            StatusTextBlock.Tag = StatusCode.Default;
        }

        SelectedItemsRichTextBox.Document = flowDocument;
    }

    /// <summary>
    /// Fetches one level of children under parentItemId (Guid.Empty by default) and adds them to
    /// rootTreeView or, if that is null, to parentTreeViewItem; with both null the items are only
    /// tracked in ContentItemViewModels. Any failure sets an error status, logs it and returns
    /// before any item is added.
    /// </summary>
    public async Task GetAndSetTreeViewChildren(
        TreeView rootTreeView = null,
        TreeViewItem parentTreeViewItem = null,
        Guid parentItemId = new())
    {
        if (!string.IsNullOrWhiteSpace(TreeViewRequestUsername) &&
            !string.IsNullOrWhiteSpace(TreeViewRequestPassword))
        {
            HttpService.StringResponse loginResponse = await WizViewModel.Wiz.SvcHttp.LoginSitecore(
                TreeViewRequestBaseUri,
                "/sitecore/api/ssc/auth/login",
                TreeViewRequestUsername,
                TreeViewRequestPassword,
                "sitecore");

            // An empty login response body counts as a failed login.
            if (string.IsNullOrWhiteSpace(loginResponse.Content))
            {
                StatusTextBlock.Text = StatusTexts[StatusCode.HttpRequestException.ToString()];
                StatusTextBlock.Tag = StatusCode.HttpRequestException;
                Log.Error(loginResponse.StatusDescription);
                return;
            }
        }

        string url = WizViewModel.Wiz.SvcHttp.CombineUriToString(TreeViewRequestBaseUri, TreeViewRequestRelativePath);
        // The parent id is sent in the Guid's default hyphenated form, without braces.
        IEnumerable<KeyValuePair<string, string>> keyValuePairs =
            new Dictionary<string, string>
            {
                { "Action", TreeViewRequestAction },
                { "ItemParentId", parentItemId.ToString() },
            };
        HttpService.StringResponse response = await WizViewModel.Wiz.SvcHttp.GetString(url, keyValuePairs);
        if (!response.IsSuccessStatusCode)
        {
            StatusTextBlock.Text = StatusTexts[StatusCode.HttpRequestException.ToString()];
            StatusTextBlock.Tag = StatusCode.HttpRequestException;
            Log.Error(response.StatusDescription);
            return;
        }

        var contentTreeViewItems = new List<ContentItemViewModel>();
        try
        {
            // A null result is handled by the loop below, which treats it as no children.
            contentTreeViewItems = JsonSerializer.Deserialize<List<ContentItemViewModel>>(response.Content);
        }
        catch (JsonException exc)
        {
            StatusTextBlock.Text = StatusTexts[StatusCode.JsonException.ToString()];
            StatusTextBlock.Tag = StatusCode.JsonException;
            Log.Error(exc.ToString());
            return;
        }

        foreach (ContentItemViewModel contentItemViewModel in contentTreeViewItems ??
                                                              Enumerable.Empty<ContentItemViewModel>())
        {
            // Items are built in code, so the check-box Click and item Expanded handlers are
            // attached here rather than in XAML.
            var childContentTreeViewItem = new TreeViewItem();
            childContentTreeViewItem.Tag = contentItemViewModel;

            var childItemsStackPanel = new StackPanel();
            childItemsStackPanel.Orientation = Orientation.Horizontal;

            var checkBox = new CheckBox();
            checkBox.Name = "TreeViewItemCheckBox";
            checkBox.Focusable = false;
            checkBox.Click += ContentTreeViewItemCheckBox_Click;
            checkBox.VerticalAlignment = VerticalAlignment.Center;
            var label = new Label();
            label.Content = contentItemViewModel.Name;

            childItemsStackPanel.Children.Add(checkBox);
            childItemsStackPanel.Children.Add(label);

            childContentTreeViewItem.Header = childItemsStackPanel;
            // Only items that report children get the placeholder, so leaf items show no expander.
            if (contentItemViewModel.HasChildren)
            {
                childContentTreeViewItem.Items.Add(TreeViewDummyItem);
            }

            childContentTreeViewItem.Expanded += ContentTreeViewItem_Expanded;
            // Links the view model's IsExpanded, IsChecked and IsEnable to the item's expanded
            // state, the check box and the item's enabled state.
            contentItemViewModel.SetBinding(
                nameof(contentItemViewModel.IsExpanded),
                childContentTreeViewItem,
                TreeViewItem.IsExpandedProperty);
            contentItemViewModel.SetBinding(
                nameof(contentItemViewModel.IsChecked),
                checkBox,
                ToggleButton.IsCheckedProperty);
            contentItemViewModel.SetBinding(
                nameof(contentItemViewModel.IsEnable),
                childContentTreeViewItem,
                IsEnabledProperty);

            if (rootTreeView is not null)
            {
                rootTreeView.Items.Add(childContentTreeViewItem);
            }
            else if (parentTreeViewItem is not null)
            {
                parentTreeViewItem.Items.Add(childContentTreeViewItem);
            }

            // Disable checkbox if parent is checked and parent is expanded.
            if (parentTreeViewItem is not null)
            {
                var parentContentItemViewModel = (ContentItemViewModel)parentTreeViewItem.Tag;
                if (parentContentItemViewModel.IsChecked is true && parentContentItemViewModel.IsExpanded)
                {
                    contentItemViewModel.IsEnable = false;
                }
            }

            // A null entry for this path is a saved selection, so the new item starts checked;
            // TryGetValue ignores case, like the dictionary.
            if (ContentItemViewModels.TryGetValue(contentItemViewModel.Path, out ContentItemViewModel viewModel) &&
                viewModel is null)
            {
                contentItemViewModel.IsChecked = true;
            }

            // Replaces the null entry, or an earlier view model for the same path, so the
            // dictionary always holds the newest one.
            ContentItemViewModels[contentItemViewModel.Path] = contentItemViewModel;
        }

        // Success resets the status to Default, replacing Loading or any earlier error or overlap
        // message.
        StatusTextBlock.Text = StatusTexts[StatusCode.Default.ToString()];
        StatusTextBlock.Tag = StatusCode.Default;
    }
}
