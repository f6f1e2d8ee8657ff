using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Migration.App.Win.Validations;

public static class ValidationHelper
{
    /// <summary>
    /// Binds the text box's Text two-way to its own Tag through the rules, so every change of the
    /// text, typed or set by a step, is validated.
    /// </summary>
    public static void SetBinding(TextBox textBox, params BaseValidationRule[] rules)
    {
        var binding = new Binding(nameof(TextBox.Tag))
        {
            RelativeSource = RelativeSource.Self,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
        };
        foreach (var rule in rules)
        {
            binding.ValidationRules.Add(rule);
        }

        textBox.SetBinding(TextBox.TextProperty, binding);
    }

    /// <summary>
    /// False while a text box under the control breaks its rule.
    /// </summary>
    public static bool IsValid(DependencyObject control)
    {
        return !Validation.GetHasError(control) && LogicalTreeHelper.GetChildren(control).OfType<DependencyObject>().All(IsValid);
    }
}
