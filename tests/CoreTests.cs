/*
 * Checks settings persistence through appsettings.json, and HttpService's login and handler calls
 * against the stub server. Because it shares a collection with ContentMigrationTests, xUnit runs
 * them one at a time. That matters here, since the settings test rewrites a file every Wizard
 * reads.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Migration.Core;
using Migration.Core.Services;
using Migration.Core.Settings;
using Stubs;

namespace Migration.Tests;

[Collection(StubCollection.Name)]
public class CoreTests(StubFixture stubs)
{
    /// <summary>
    /// The stub looks this ID up among its items and returns the items whose parent path equals its
    /// path.
    /// </summary>
    private const string RootItemId = "11111111-1111-1111-1111-111111111111";

    [Fact]
    public void SettingsAreReadBackFromAppSettingsAndAMissingFileGivesTheDefaults()
    {
        var settingsFile = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        // With the file gone, the next Wizard falls back to defaults and writes them out.
        File.Delete(settingsFile);

        var defaults = new Wizard(new AppEnvironment(), new HttpService()).Settings;
        Assert.Equal(new MigrationSettingsSection().Content.ItemsPerRaif, defaults.Content.ItemsPerRaif);
        Assert.Empty(defaults.Content.ContentItems);
        Assert.True(File.Exists(settingsFile));

        var otherSections = JsonNode.Parse(File.ReadAllText(settingsFile))!.AsObject();
        // A section the settings don't own is added by hand, so the read-back shows SetSettings
        // keeps it when saving.
        otherSections["Logging"] = new JsonObject { ["Level"] = "Debug" };
        File.WriteAllText(settingsFile, otherSections.ToJsonString());
        defaults.Content.ContentItems.Add(new ContentItem { Name = "content.Home", Path = "/sitecore/content/Home" });
        new AppEnvironment().SetSettings(defaults);

        var readBack = new Wizard(new AppEnvironment(), new HttpService()).Settings;
        Assert.Equal("/sitecore/content/Home", Assert.Single(readBack.Content.ContentItems).Path);
        Assert.Equal("Debug", JsonNode.Parse(File.ReadAllText(settingsFile))!["Logging"]!["Level"]!.GetValue<string>());
    }

    [Fact]
    public async Task HttpServiceLogsInAndReadsTheRootsChildrenWithItsCookie()
    {
        var httpService = new HttpService();

        var login = await httpService.LoginSitecore(stubs.Address, "/sitecore/api/ssc/auth/login", "admin", "b", "sitecore");
        // Uses the same HttpService, so the handler call carries the session cookie the login set.
        var children = await GetSitecoreItems(httpService);

        Assert.True(login.IsSuccessStatusCode);
        Assert.NotEmpty(login.Content);
        Assert.True(children.IsSuccessStatusCode);
        var paths = JsonDocument.Parse(children.Content).RootElement.EnumerateArray().Select(item => item.GetProperty("Path").GetString());
        // The order follows the stub's data file, not a sort.
        Assert.Equal(new[] { "/sitecore/content", "/sitecore/templates", "/sitecore/media library" }, paths);
    }

    [Fact]
    public async Task HttpServiceGivesAnEmptyContentForAWrongPasswordAndTheHandlerRefuses()
    {
        var httpService = new HttpService();

        var login = await httpService.LoginSitecore(stubs.Address, "/sitecore/api/ssc/auth/login", "admin", "wrong", "sitecore");
        var children = await GetSitecoreItems(httpService);

        Assert.False(login.IsSuccessStatusCode);
        Assert.Empty(login.Content);
        // The stub refuses with 403; HttpService reports that through StatusDescription and leaves
        // Content empty.
        Assert.Contains("403", login.StatusDescription);
        // Without a session the handler answers 401, which shows the failed login left no usable
        // cookie.
        Assert.False(children.IsSuccessStatusCode);
        Assert.Empty(children.Content);
    }

    private Task<HttpService.StringResponse> GetSitecoreItems(HttpService httpService)
    {
        var handlerUrl = httpService.CombineUriToString(stubs.Address, new MigrationSettingsSection().Source.SitecoreCmMigrationHandlerFileRelativePath);
        return httpService.GetString(handlerUrl, new Dictionary<string, string> { { "Action", "GetSitecoreItems" }, { "ItemParentId", RootItemId } });
    }
}
