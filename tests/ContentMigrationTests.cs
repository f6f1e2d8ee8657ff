/*
 * Runs ProtobufWizard against the stub server through StubFixture, which points each wizard's
 * settings at it. Each test uses a fresh random TextPrefix so that its blobs and imports can be
 * picked out of the stub state the tests share.
 */
using Migration.Core;
using Migration.Core.Services;
using Migration.Core.Settings;

namespace Migration.Tests;

[Collection(StubCollection.Name)]
public class ContentMigrationTests(StubFixture stubs)
{
    [Fact]
    public async Task TestConnectionIsOkWithTheRightClientAndFailsWithAWrongSecret()
    {
        var (environment, wizard) = CreateWizard();

        Assert.Equal("OK", await new ProtobufWizard(environment, wizard).TestConnection());

        wizard.Settings.Target.SitecoreXmCloudClientSecret = "wrong";
        // The stub's token endpoint answers the wrong secret with 401, and the test requires that
        // to surface as HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => new ProtobufWizard(environment, wizard).TestConnection());
    }

    [Fact]
    public async Task MigrationOfAContentAndAMediaPathReachesTheTargetOrdinaryItemsFirst()
    {
        var (environment, wizard) = CreateWizard();
        var paths = new[] { "/sitecore/content/Home", "/sitecore/media library/Images" };
        wizard.Settings.Content.ContentItems.AddRange(paths.Select(path => new ContentItem { Path = path }));
        wizard.Settings.Content.ItemsPerRaif = 3;
        wizard.Settings.Content.RaifMediaSizeLimit = 100000;

        await new ProtobufWizard(environment, wizard).Step_MigrateFromSource("1", false);

        var imports = ImportsOf(environment);
        // Expected items come from the stub's own data and use the same path rule the handler
        // applies to a tree, matched here case-sensitively.
        var expected = stubs.State.Data.Items.Where(item => paths.Any(path => item.Path == path || item.Path.StartsWith(path + "/"))).ToList();
        Assert.Equal(expected.Select(item => item.Id).Order(), imports.SelectMany(import => import.Items).Select(item => item.Id).Order());
        Assert.All(imports, import => Assert.Equal("master", import.Database));
        // Distinct().Single() throws if one import mixes media and ordinary items; ordering the
        // flags puts false first, so equality means every ordinary import arrived before any media
        // one.
        var isMedia = imports.Select(import => import.Items.Select(item => item.Path.StartsWith("/sitecore/media library")).Distinct().Single()).ToList();
        Assert.Equal(isMedia.OrderBy(media => media), isMedia);
        Assert.Contains(true, isMedia);
        Assert.Contains(false, isMedia);
    }

    [Fact]
    public async Task ACancelBeforeTheRunUploadsNothing()
    {
        var (environment, wizard) = CreateWizard();
        wizard.Settings.Content.ContentItems.Add(new ContentItem { Path = "/sitecore/content" });
        var protobufWizard = new ProtobufWizard(environment, wizard);

        protobufWizard.MigrationCancellationTokenSource.Cancel();
        // Login, item reading and batching still run; the loop returns before its first upload.
        await protobufWizard.Step_MigrateFromSource("1", false);

        Assert.DoesNotContain(stubs.State.Blobs.Keys, blobName => blobName.StartsWith(environment.TextPrefix));
    }

    private (AppEnvironment Environment, Wizard Wizard) CreateWizard()
    {
        var environment = new AppEnvironment { TextPrefix = "T" + Guid.NewGuid().ToString("N") };
        var wizard = new Wizard(environment, new HttpService());
        // Clears any paths CoreTests saved to appsettings.json, which a new Wizard reads back.
        wizard.Settings.Content.ContentItems.Clear();
        stubs.PointAtStubs(wizard.Settings);
        return (environment, wizard);
    }

    private List<Stubs.ImportedBlob> ImportsOf(AppEnvironment environment)
    {
        return stubs.State.Imports.Where(import => import.BlobName.StartsWith(environment.TextPrefix)).ToList();
    }
}
