namespace Migration.Users.Models;

/// <summary>
/// An invitation of a user's e-mail to an organization and environment of the portal.
/// </summary>
public class InvitationModel
{
    public string Email { get; set; } = string.Empty;

    public string OrganizationId { get; set; } = string.Empty;

    public string EnvironmentId { get; set; } = string.Empty;

    public string TenantState { get; set; } = string.Empty;
}

/// <summary>
/// The invitations the portal accepted.
/// </summary>
public class InvitationResponseModel
{
    public List<InvitationModel> Accepted { get; set; } = new();
}
