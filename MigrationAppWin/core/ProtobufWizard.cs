/*
 * Runs the content migration: each configured path is read as a tree of item details from the
 * source's migration handler, the legacy RaifStorage groups them into batches, and each batch's
 * data is fetched, uploaded to the target as a blob and then consumed there.
 * Step_MigrateFromSource turns the settings and a target token into a GeneralConfiguration for
 * Migrate. Migrate logs in to the source before any handler call, because those calls reuse
 * _wizard.SvcHttp and its session. A dry run ends after logging the batch plan.
 */
using System.Text;
using System.Text.Json;
using Sitecore.Data.ItemsTransfer.Abstractions;
using Sitecore.Migration.Legacy.Protobuf;
using Sitecore.Migration.Legacy.Protobuf.Models;
using ItemDetails = Sitecore.Migration.Legacy.ProtobufChunk.Models.ItemDetails;
using LegacyHttpService = Sitecore.Migration.Legacy.Protobuf.Services.HttpService;

namespace Migration.Core;

/// <summary>
/// Content migration: joins the wizard's settings to the legacy library, which batches the items
/// (RAIF) and makes the target's calls.
/// </summary>
public class ProtobufWizard
{
    private const string SourceLoginRelativePath = "/sitecore/api/ssc/auth/login";
    private const string TransferDatabaseName = "master";

    private readonly AppEnvironment _environment;
    private readonly Wizard _wizard;
    private readonly IRaifStorage _raifStorage = new RaifStorage();
    private readonly LegacyHttpService _targetHttpService = new();

    public ProtobufWizard(AppEnvironment environment, Wizard wizard)
    {
        _environment = environment;
        _wizard = wizard;
    }

    /// <summary>
    /// A cancel stops the migration before its next batch.
    /// </summary>
    public CancellationTokenSource MigrationCancellationTokenSource { get; } = new();

    /// <summary>
    /// "OK" when the target answers with a token from the token service; a failure throws.
    /// </summary>
    public async Task<string> TestConnection()
    {
        var accessToken = await _wizard.GetAccessToken();
        // The token is fetched first, so a refused client fails before the target is asked;
        // Task.Run keeps the synchronous legacy call off the caller's thread.
        return await Task.Run(() => _targetHttpService.TestConnection(_wizard.Settings.Target.SitecoreXmCloudCmBaseUri, accessToken));
    }

    public async Task Step_MigrateFromSource(string transferId, bool dryRun)
    {
        var settings = _wizard.Settings;
        // Each path covers the item and all its descendants, and overwrites items that already
        // exist on the target.
        var dataTrees = settings.Content.ContentItems
            .Select(contentItem => new DataTree { ItemPath = contentItem.Path, Scope = ContentTransferScope.ItemAndDescendants, MergeStrategy = MergeStrategy.OverrideExistingItem })
            .ToList();
        // The token is fetched once here and reused for every upload and consume of the run.
        var configuration = new GeneralConfiguration(transferId, settings.Source.SitecoreCmBaseUri, settings.Source.SitecoreCmUserName, settings.Source.SitecoreCmPassword,
            await _wizard.GetAccessToken(), settings.Target.SitecoreXmCloudCmBaseUri, "blob", TransferDatabaseName, dataTrees,
            settings.Content.ItemsPerRaif, settings.Content.RaifMediaSizeLimit, _environment.TextPrefix, 0);

        await Migrate(configuration, dryRun);
    }

    private async Task Migrate(GeneralConfiguration configuration, bool dryRun)
    {
        var login = await _wizard.SvcHttp.LoginSitecore(configuration.SourceInstanceUrl, SourceLoginRelativePath, configuration.SourceSitecoreLogin, configuration.SourceSitecorePassword, "sitecore");
        Log.Info($"Login to {configuration.SourceInstanceUrl}: {(login.IsSuccessStatusCode ? "OK" : login.StatusDescription)}");
        if (!login.IsSuccessStatusCode)
        {
            throw new HttpRequestException(login.StatusDescription);
        }

        var items = new List<ItemDetails>();
        foreach (var dataTree in configuration.TransferDataTrees)
        {
            // A JSON null gives an empty list; default JsonSerializer options match the names Id,
            // Path and Size case-sensitively.
            var sourceItems = JsonSerializer.Deserialize<List<SourceItem>>(await GetFromHandler(configuration, "GetItemDetails", "ItemPath", dataTree.ItemPath)) ?? new();
            Log.Info($"{dataTree.ItemPath}: {sourceItems.Count} items");
            // IsMediaItem comes from the path prefix, ignoring case; Size lets media batches stay
            // within RaifMediaSizeLimit, as LibraryTests expects.
            items.AddRange(sourceItems.Select(sourceItem => new ItemDetails
            {
                Id = sourceItem.Id,
                Size = sourceItem.Size,
                IsMediaItem = sourceItem.Path.StartsWith(DataTree.MediaItemStartPath, StringComparison.OrdinalIgnoreCase),
            }));
        }

        // If two configured paths overlap, their shared items are in items twice.
        var raifs = _raifStorage.GetRaifList(items, configuration.TransferSitecoreDatabaseName, configuration.ItemsPerRaif, configuration.RaifMediaSizeLimit).ToList();
        for (var i = 0; i < raifs.Count; i++)
        {
            Log.Info($"Batch {i + 1} of {raifs.Count}: {raifs[i].ItemIds.Count()} {(raifs[i].IsMedia ? "media" : "content")} items");
        }

        if (dryRun)
        {
            return;
        }

        for (var i = 0; i < raifs.Count; i++)
        {
            // Checked only between batches, so a cancel lets the current upload and consume
            // finish; a cancel made before the run still lets login, reading and batching happen.
            if (MigrationCancellationTokenSource.IsCancellationRequested)
            {
                Log.Info("Migration cancelled.");
                return;
            }

            var raifData = await GetFromHandler(configuration, "GetRaif", "ItemIds", string.Join(",", raifs[i].ItemIds));
            // With JobNamePrefix "P" and TransferId "1", the second batch's blob is "P_1_2"; the
            // 1-based index keeps names apart within one transfer.
            var blobName = $"{configuration.JobNamePrefix}_{configuration.TransferId}_{i + 1}";
            using var raifStream = new MemoryStream(Encoding.UTF8.GetBytes(raifData));
            // ConsumeBlob finds the blob by the name just uploaded, so the order matters; both
            // answers are only logged, not checked.
            Log.Info($"UploadBlob {blobName}: {_targetHttpService.UploadBlob(configuration.TargetInstanceUrl, configuration.TargetAccessToken, raifStream, blobName)}");
            Log.Info($"ConsumeBlob {blobName}: {_targetHttpService.ConsumeBlob(configuration.TargetInstanceUrl, configuration.TargetAccessToken, blobName, raifs[i].Database)}");
        }
    }

    private async Task<string> GetFromHandler(GeneralConfiguration configuration, string action, string parameterName, string parameterValue)
    {
        // A failure status throws HttpRequestException with its description, which ends the
        // migration at that point.
        var handlerUrl = _wizard.SvcHttp.CombineUriToString(configuration.SourceInstanceUrl, _wizard.Settings.Source.SitecoreCmMigrationHandlerFileRelativePath);
        var response = await _wizard.SvcHttp.GetString(handlerUrl, new Dictionary<string, string> { { "Action", action }, { parameterName, parameterValue } });
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException(response.StatusDescription);
        }

        return response.Content;
    }

    private record SourceItem(Guid Id, string Path, long Size);
}
