/*
 * Holds the settings every wizard step shares, logs a run's start and end, and fetches the
 * client-credentials token for the target and the portal. Settings is one object read in the
 * constructor, so a change one step makes is seen by the others.
 */
using System.Text.Json.Nodes;
using Migration.Core.Services;
using Migration.Core.Settings;

namespace Migration.Core;

/// <summary>
/// The settings all steps share, read once when the wizard is created, and the source's HTTP
/// service.
/// </summary>
public class Wizard
{
    public Wizard(AppEnvironment environment, HttpService svcHttp)
    {
        // Read only here and not saved by this class, so edits to Settings reach the file only
        // through other code.
        Settings = environment.GetSettings<MigrationSettingsSection>();
        SvcHttp = svcHttp;
    }

    public MigrationSettingsSection Settings { get; }

    public HttpService SvcHttp { get; }

    public Task WizardBegin()
    {
        LogRun("started");
        return Task.CompletedTask;
    }

    public Task WizardEnd()
    {
        LogRun("ended");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The one client-credentials token request, for the target and the portal; a refusal throws.
    /// </summary>
    public async Task<string> GetAccessToken()
    {
        // The token request goes through the shared HttpService, so a failure arrives as a
        // StringResponse instead of an exception.
        var response = await SvcHttp.PostForm(Settings.Target.SitecoreCloudTokenUri, new Dictionary<string, string>
        {
            { "grant_type", "client_credentials" },
            { "client_id", Settings.Target.SitecoreXmCloudClientId },
            { "client_secret", Settings.Target.SitecoreXmCloudClientSecret },
        });
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException(response.StatusDescription);
        }

        // A JSON body without access_token throws and quotes the body; a body that is not JSON
        // throws from JsonNode.Parse.
        return JsonNode.Parse(response.Content)?["access_token"]?.GetValue<string>() ?? throw new HttpRequestException("No access_token in " + response.Content);
    }

    private void LogRun(string state)
    {
        // Values are read at call time, so the ended line shows any choices the steps changed
        // since the start.
        Log.Info($"Migration {state} at {DateTime.Now:yyyy-MM-dd HH:mm:ss}. Source: {Settings.Source.SitecoreCmBaseUri}. Target: {Settings.Target.SitecoreXmCloudCmBaseUri}. "
            + $"Content and media: {Settings.Session.MigrateTypeContentAndMedia}. Users: {Settings.Session.MigrateTypeUsers}.");
    }
}
