using System.Globalization;
using System.Windows.Controls;

namespace Migration.App.Win.Validations;

/// <summary>
/// A rule for the text of a text box, with the message shown when the text breaks it.
/// </summary>
public abstract class BaseValidationRule : ValidationRule
{
    protected abstract string ErrorMessage { get; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        return IsValid(value as string ?? string.Empty) ? ValidationResult.ValidResult : new ValidationResult(false, ErrorMessage);
    }

    protected abstract bool IsValid(string text);
}
