/*
 * Passes a text box's text only when it is an absolute http or https address.
 */
namespace Migration.App.Win.Validations;

public class UrlValidationRule : BaseValidationRule
{
    protected override string ErrorMessage => "Enter an absolute http or https address.";

    protected override bool IsValid(string text)
    {
        // Relative text fails TryCreate, and an ftp or file address fails the scheme check.
        return Uri.TryCreate(text, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
