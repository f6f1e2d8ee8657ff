namespace Migration.Users.Models;

/// <summary>
/// A source user that has an e-mail.
/// </summary>
public class UserModel
{
    public string Name { get; set; } = string.Empty;

    public string Email { get; set; } = string.Empty;
}
