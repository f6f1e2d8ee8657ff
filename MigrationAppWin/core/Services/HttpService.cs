/*
 * Sends logins, GETs and form POSTs through a single HttpClient and turns every outcome into a
 * StringResponse. Each public method builds the URL and body and hands them to Send. Send asks the
 * legacy service to build query strings and to format failure text.
 */
using System.Net;
using System.Net.Http.Json;
using LegacyHttpService = Sitecore.Migration.Legacy.Protobuf.Services.HttpService;

namespace Migration.Core.Services;

/// <summary>
/// Calls through one client whose cookie container carries a login's cookie to the later calls.
/// A refused or failed call gives IsSuccessStatusCode false, an empty Content and a
/// StatusDescription instead of an exception.
/// </summary>
public class HttpService
{
    /// <summary>
    /// The cookie container lives as long as this instance, and the service is registered as a
    /// singleton, so a cookie set by one call is sent on every later call.
    /// </summary>
    private readonly HttpClient _httpClient = new(new HttpClientHandler { CookieContainer = new CookieContainer() });
    private readonly LegacyHttpService _legacyHttpService = new();

    public class StringResponse
    {
        public bool IsSuccessStatusCode { get; init; }

        public string Content { get; init; } = string.Empty;

        public string StatusDescription { get; init; } = string.Empty;
    }

    public string CombineUriToString(string baseUri, string relativePath)
    {
        return $"{baseUri.TrimEnd('/')}/{relativePath.TrimStart('/')}";
    }

    public Task<StringResponse> LoginSitecore(string baseUri, string relativePath, string userName, string password, string domain)
    {
        // The credentials go as a JSON body with the fields domain, username and password, and no
        // query string.
        return Send(HttpMethod.Post, CombineUriToString(baseUri, relativePath), null, JsonContent.Create(new { domain, username = userName, password }));
    }

    public Task<StringResponse> GetString(string url, IEnumerable<KeyValuePair<string, string>> queryPairs)
    {
        return Send(HttpMethod.Get, url, queryPairs, null);
    }

    public Task<StringResponse> PostForm(string url, IEnumerable<KeyValuePair<string, string>> formPairs)
    {
        return Send(HttpMethod.Post, url, null, new FormUrlEncodedContent(formPairs));
    }

    private async Task<StringResponse> Send(HttpMethod method, string url, IEnumerable<KeyValuePair<string, string>>? queryPairs, HttpContent? content)
    {
        try
        {
            // Only GetString passes query pairs. The legacy builder resolves an empty relative
            // path against the url and sets the pairs as its query.
            var requestUri = queryPairs is null ? url : _legacyHttpService.CreateRequestUri(url, string.Empty, queryPairs);
            using var response = await _httpClient.SendAsync(new HttpRequestMessage(method, requestUri) { Content = content });
            var body = await response.Content.ReadAsStringAsync();
            // A refused status is not thrown. Its code, reason phrase and body become the
            // description, e.g. "Request <uri> | Response 401 Unauthorized <body>".
            return response.IsSuccessStatusCode
                ? new StringResponse { IsSuccessStatusCode = true, Content = body }
                : new StringResponse { StatusDescription = _legacyHttpService.GetStatusDescription(requestUri, $"{(int)response.StatusCode} {response.ReasonPhrase} {body}") };
        }
        catch (Exception exception)
        {
            // Here the description names the url as given, since the built request URI may never
            // have been made.
            return new StringResponse { StatusDescription = _legacyHttpService.GetStatusDescription(url, exception.Message) };
        }
    }
}
