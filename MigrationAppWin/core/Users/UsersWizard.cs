/*
 * Runs the users migration in the order its methods expect. It logs in to the source for a cookie
 * string, uses that string to list domains and then their users through the source's migration
 * handler, then gets a portal token and sends one invitation per user. The handler URL is the
 * source URL joined with the configured handler path, as in the content migration.
 */
using System.Text.Json;
using Migration.Core;
using Migration.Users.Models;
using Migration.Users.Source;
using Migration.Users.Target;

namespace Migration.Users;

/// <summary>
/// Users migration: reads the source's users that have an e-mail and invites them to the portal.
/// </summary>
public class UsersWizard
{
    private readonly ISitecoreOnPremiseRequests _sourceRequests;
    private readonly ISitecorePortalRequests _portalRequests;
    private readonly Wizard _wizard;

    public UsersWizard(ISitecoreOnPremiseRequests sourceRequests, ISitecorePortalRequests portalRequests, Wizard wizard)
    {
        _sourceRequests = sourceRequests;
        _portalRequests = portalRequests;
        _wizard = wizard;
    }

    /// <summary>
    /// Returns the cookie header for the later calls; a refused login throws HttpRequestException
    /// with its status code.
    /// </summary>
    public Task<string> EstablishOnPremConnection(string url, string userName, string password)
    {
        return _sourceRequests.LoginAsync(url, userName, password);
    }

    public async Task<IEnumerable<DomainUsersModel>> GetSourceDomainsAsync(string url, string cookies)
    {
        // Awaiting here turns a Task of List into a Task of IEnumerable, which Task's lack of
        // variance doesn't allow directly.
        return await _sourceRequests.GetDomainsAsync(GetHandlerUrl(url), cookies);
    }

    public async Task<IEnumerable<UserModel>> GetSourceUsersAsync(string url, IEnumerable<string> domains, string cookies)
    {
        return await _sourceRequests.GetUsersAsync(GetHandlerUrl(url), domains, cookies);
    }

    public Task<string> GetAccessTokenAsync()
    {
        return _wizard.GetAccessToken();
    }

    public async Task<InvitationResponseModel> InviteUsersToSitecorePortalAsync(IEnumerable<UserModel> users, string organizationId, string accessToken, string environmentId, string tenantState)
    {
        var responseModel = new InvitationResponseModel();
        // Users are invited one after another; a refused invitation is logged but not collected,
        // and the rest are still sent.
        foreach (var user in users)
        {
            var invitation = new InvitationModel { Email = user.Email, OrganizationId = organizationId, EnvironmentId = environmentId, TenantState = tenantState };
            var (accepted, answer) = await _portalRequests.InviteUserAsync(_wizard.Settings.Target.SitecoreCloudPortalBaseUri, accessToken, invitation);
            Log.Info($"Invitation of {user.Email}: {answer}");
            if (accepted)
            {
                // Web options read names ignoring case, so the answer binds in camel or Pascal
                // case; an accepted answer that isn't JSON throws and ends the loop, and earlier
                // invitations stay sent.
                responseModel.Accepted.Add(JsonSerializer.Deserialize<InvitationModel>(answer, JsonSerializerOptions.Web)!);
            }
        }

        return responseModel;
    }

    private string GetHandlerUrl(string url)
    {
        return _wizard.SvcHttp.CombineUriToString(url, _wizard.Settings.Source.SitecoreCmMigrationHandlerFileRelativePath);
    }
}
