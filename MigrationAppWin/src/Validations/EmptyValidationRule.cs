/*
 * Fails on null, empty or whitespace-only text such as "   ", which shows the required-field
 * message.
 */
namespace Migration.App.Win.Validations;

public class EmptyValidationRule : BaseValidationRule
{
    protected override string ErrorMessage => "This field is required.";

    protected override bool IsValid(string text)
    {
        return !string.IsNullOrWhiteSpace(text);
    }
}
