using Migration.Users.Models;

namespace Migration.Users.Source;

/// <summary>
/// The source server's calls of the users step; a refused call throws HttpRequestException.
/// </summary>
public interface ISitecoreOnPremiseRequests
{
    /// <summary>
    /// Returns the login's cookie header for the later calls.
    /// </summary>
    Task<string> LoginAsync(string url, string userName, string password);

    Task<List<DomainUsersModel>> GetDomainsAsync(string handlerUrl, string cookies);

    Task<List<UserModel>> GetUsersAsync(string handlerUrl, IEnumerable<string> domains, string cookies);
}
