using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Migration.Core.Settings;
using Stubs;

// The tests share appsettings.json beside them and one stand-in server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Migration.Tests;

/// <summary>
/// The stand-ins of stubs/, started in-process on 127.0.0.1.
/// </summary>
public sealed class StubFixture : IAsyncLifetime
{
    private WebApplication? _app;

    public string Address { get; private set; } = string.Empty;

    public StubState State => _app!.Services.GetRequiredService<StubState>();

    public async Task InitializeAsync()
    {
        _app = StubServer.Build(["--urls", "http://127.0.0.1:0"]);
        await _app.StartAsync();
        Address = _app.Urls.Single();
    }

    public Task DisposeAsync() => _app!.DisposeAsync().AsTask();

    /// <summary>
    /// Points the settings at the stand-ins, with the credentials they take.
    /// </summary>
    public void PointAtStubs(MigrationSettingsSection settings)
    {
        settings.Source.SitecoreCmBaseUri = Address;
        settings.Source.SitecoreCmUserName = State.Data.Login.UserName;
        settings.Source.SitecoreCmPassword = State.Data.Login.Password;
        settings.Target.SitecoreXmCloudCmBaseUri = Address;
        settings.Target.SitecoreCloudTokenUri = Address + CloudStubs.TokenPath;
        settings.Target.SitecoreCloudPortalBaseUri = Address;
        settings.Target.SitecoreXmCloudClientId = State.Data.Client.Id;
        settings.Target.SitecoreXmCloudClientSecret = State.Data.Client.Secret;
    }
}

[CollectionDefinition(Name)]
public class StubCollection : ICollectionFixture<StubFixture>
{
    public const string Name = "stubs";
}
