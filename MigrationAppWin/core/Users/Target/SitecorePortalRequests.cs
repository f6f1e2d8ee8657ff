/*
 * Posts one invitation as JSON to the portal with a bearer token. It returns whether the
 * invitation was accepted together with the raw answer, and does not throw on a refusal.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Migration.Core.Services;
using Migration.Users.Models;

namespace Migration.Users.Target;

public class SitecorePortalRequests : ISitecorePortalRequests
{
    private const string InvitationsRelativePath = "/api/invitations";

    private static readonly HttpClient HttpClient = new();

    private readonly HttpService _httpService;

    public SitecorePortalRequests(HttpService httpService)
    {
        _httpService = httpService;
    }

    public async Task<(bool Accepted, string Answer)> InviteUserAsync(string portalBaseUri, string accessToken, InvitationModel invitation)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, _httpService.CombineUriToString(portalBaseUri, InvitationsRelativePath))
        {
            Content = JsonContent.Create(invitation),
        };
        // The token goes on each request rather than on the shared static client, so calls made
        // with different tokens never mix.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        using var response = await HttpClient.SendAsync(request);
        return (response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
    }
}
