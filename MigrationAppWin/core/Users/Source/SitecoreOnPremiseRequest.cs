/*
 * Talks to the source server directly over one shared HttpClient. LoginAsync turns the login's
 * Set-Cookie headers into a Cookie string, and the handler calls send that string back with an
 * Action query and read the JSON answer. Callers must log in first and pass the returned cookies
 * along.
 */
using System.Net.Http.Json;
using Migration.Core.Services;
using Migration.Users.Models;
using LegacyHttpService = Sitecore.Migration.Legacy.Protobuf.Services.HttpService;

namespace Migration.Users.Source;

public class SitecoreOnPremiseRequest : ISitecoreOnPremiseRequests
{
    private const string LoginRelativePath = "/sitecore/api/ssc/auth/login";

    // The cookie header is sent by hand, so the client keeps none of its own.
    private static readonly HttpClient HttpClient = new(new HttpClientHandler { UseCookies = false });

    private readonly HttpService _httpService;
    private readonly LegacyHttpService _legacyHttpService = new();

    public SitecoreOnPremiseRequest(HttpService httpService)
    {
        _httpService = httpService;
    }

    public async Task<string> LoginAsync(string url, string userName, string password)
    {
        // The domain is always "sitecore"; only the user name and password come from the caller.
        using var response = await HttpClient.PostAsJsonAsync(_httpService.CombineUriToString(url, LoginRelativePath), new { domain = "sitecore", username = userName, password });
        response.EnsureSuccessStatusCode();
        var setCookies = response.Headers.TryGetValues("Set-Cookie", out var values) ? values : Enumerable.Empty<string>();
        // Each cookie keeps only its name=value part, so "auth=abc; path=/" and "x=1; HttpOnly"
        // give "auth=abc; x=1"; no Set-Cookie header gives an empty string.
        return string.Join("; ", setCookies.Select(setCookie => setCookie.Split(';')[0]));
    }

    public Task<List<DomainUsersModel>> GetDomainsAsync(string handlerUrl, string cookies)
    {
        return GetFromHandler<List<DomainUsersModel>>(handlerUrl, cookies, new Dictionary<string, string> { { "Action", "GetDomains" } });
    }

    public Task<List<UserModel>> GetUsersAsync(string handlerUrl, IEnumerable<string> domains, string cookies)
    {
        // Domains travel comma-joined in one value, e.g. "sitecore,extranet"; an empty list sends
        // an empty value.
        return GetFromHandler<List<UserModel>>(handlerUrl, cookies, new Dictionary<string, string> { { "Action", "GetUsers" }, { "Domains", string.Join(",", domains) } });
    }

    private async Task<T> GetFromHandler<T>(string handlerUrl, string cookies, Dictionary<string, string> query) where T : new()
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, _legacyHttpService.CreateRequestUri(handlerUrl, string.Empty, query));
        request.Headers.Add("Cookie", cookies);
        using var response = await HttpClient.SendAsync(request);
        response.EnsureSuccessStatusCode();
        // ReadFromJsonAsync uses web defaults, so names bind ignoring case; a JSON null body gives
        // an empty T.
        return await response.Content.ReadFromJsonAsync<T>() ?? new T();
    }
}
