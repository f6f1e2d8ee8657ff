using System.Windows;
using System.Windows.Media;

namespace Migration.App.Win.Utilities;

public static class TreeHelper
{
    /// <summary>
    /// The nearest visual ancestor of type T, or null.
    /// </summary>
    public static T GetParentControl<T>(this DependencyObject child) where T : DependencyObject
    {
        var parent = VisualTreeHelper.GetParent(child);
        while (parent is not null and not T)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as T;
    }
}
