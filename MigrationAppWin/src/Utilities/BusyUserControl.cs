using System.Windows.Controls;

namespace Migration.App.Win.Utilities;

/// <summary>
/// An indeterminate progress bar, shown while a step waits for a server.
/// </summary>
public class BusyUserControl : UserControl
{
    public BusyUserControl()
    {
        Content = new ProgressBar { IsIndeterminate = true, Height = 12, MinWidth = 200 };
    }
}
