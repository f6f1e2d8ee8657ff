// Stand-in, not a real server: one program that plays the source CMS server (login and migration
// handler), the token service, the target cloud CMS and the portal, with its state in memory and
// its items, users and credentials from data.json.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Stubs;

public static class StubServer
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
        builder.Services.AddSingleton(new StubState(JsonSerializer.Deserialize<StubData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!));
        var app = builder.Build();
        SourceStub.Map(app);
        CloudStubs.Map(app);
        return app;
    }
}

public record StubLogin(string Domain, string UserName, string Password);

public record StubClient(string Id, string Secret);

public record StubItem(Guid Id, string Path, long Size)
{
    [JsonIgnore]
    public string Name => Path[(Path.LastIndexOf('/') + 1)..];

    [JsonIgnore]
    public string ParentPath => Path[..Math.Max(Path.LastIndexOf('/'), 0)];
}

public record StubUser(string Name, string Domain, string? Email);

public record StubData(StubLogin Login, StubClient Client, List<StubItem> Items, List<StubUser> Users);

public record ImportedBlob(string BlobName, string Database, List<StubItem> Items);

public record Invitation(string Email, string OrganizationId, string EnvironmentId, string TenantState);

public class StubState(StubData data)
{
    public StubData Data { get; } = data;

    public ConcurrentDictionary<string, bool> SourceSessions { get; } = new();

    public ConcurrentDictionary<string, bool> AccessTokens { get; } = new();

    public ConcurrentDictionary<string, byte[]> Blobs { get; } = new();

    public ConcurrentQueue<ImportedBlob> Imports { get; } = new();

    public ConcurrentQueue<Invitation> Invitations { get; } = new();

    public bool HasAccessToken(HttpRequest request)
    {
        var authorization = request.Headers.Authorization.ToString();
        return authorization.StartsWith("Bearer ") && AccessTokens.ContainsKey(authorization["Bearer ".Length..]);
    }
}
