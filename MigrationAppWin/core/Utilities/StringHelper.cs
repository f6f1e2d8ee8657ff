/*
 * Drops every whitespace character, so " a b\t" gives "ab"; null throws.
 */
namespace Migration.Core.Utilities;

public static class StringHelper
{
    public static string RemoveWhitespaces(string text)
    {
        return new string(text.Where(character => !char.IsWhiteSpace(character)).ToArray());
    }
}
