namespace Migration.Users.Models;

/// <summary>
/// A source domain and the number of its users that have an e-mail.
/// </summary>
public class DomainUsersModel
{
    public DomainModel Domain { get; set; } = new();

    public int UsersCount { get; set; }
}

public class DomainModel
{
    public string Name { get; set; } = string.Empty;
}
