using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace Migration.App.Win.ViewModels;

/// <summary>
/// A node of the content tree as the source's migration handler gives it, and its tree state.
/// </summary>
public class ContentItemViewModel : INotifyPropertyChanged
{
    private bool? _isChecked = false;
    private bool _isExpanded;
    private bool _isEnable = true;

    public event PropertyChangedEventHandler PropertyChanged;

    public Guid Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string Path { get; set; } = string.Empty;

    public bool HasChildren { get; set; }

    public bool? IsChecked { get => _isChecked; set => SetField(ref _isChecked, value); }

    public bool IsExpanded { get => _isExpanded; set => SetField(ref _isExpanded, value); }

    public bool IsEnable { get => _isEnable; set => SetField(ref _isEnable, value); }

    /// <summary>
    /// Binds the target's dependency property to the named property of this model, both ways.
    /// </summary>
    public void SetBinding(string propertyName, DependencyObject target, DependencyProperty dependencyProperty)
    {
        BindingOperations.SetBinding(target, dependencyProperty, new Binding(propertyName) { Source = this, Mode = BindingMode.TwoWay });
    }

    private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
