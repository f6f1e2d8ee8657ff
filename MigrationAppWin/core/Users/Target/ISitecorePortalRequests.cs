using Migration.Users.Models;

namespace Migration.Users.Target;

public interface ISitecorePortalRequests
{
    /// <summary>
    /// Whether the portal accepted the invitation, and its answer.
    /// </summary>
    Task<(bool Accepted, string Answer)> InviteUserAsync(string portalBaseUri, string accessToken, InvitationModel invitation);
}
