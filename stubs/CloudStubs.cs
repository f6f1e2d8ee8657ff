// Stand-in, not a real server: the token service, the target cloud CMS's transfer calls and the
// portal's invitations. The target and the portal take only bearer tokens the token service issued.
using System.IO.Compression;
using System.Text.Json;

namespace Stubs;

public static class CloudStubs
{
    public const string TokenPath = "/oauth/token";

    public static void Map(WebApplication app)
    {
        app.MapPost(TokenPath, (HttpRequest request, StubState state) =>
        {
            var form = request.Form;
            if (form["grant_type"] != "client_credentials" || form["client_id"] != state.Data.Client.Id || form["client_secret"] != state.Data.Client.Secret)
            {
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            }

            var accessToken = Guid.NewGuid().ToString("N");
            state.AccessTokens[accessToken] = true;
            // Tokens here stay valid for the whole run despite expires_in, unlike a real OAuth 2.0
            // token service, whose tokens are refused once that time has passed.
            return Results.Json(new { access_token = accessToken, token_type = "Bearer", expires_in = 3600 });
        });

        // The target's answers are plain text with a Content-Length: the legacy client reads no
        // body without one.
        app.MapGet("/sitecore/shell/api/itemstransfer/getblobstate", (string? blobName, HttpRequest request, StubState state) =>
            !state.HasAccessToken(request) ? Results.StatusCode(StatusCodes.Status401Unauthorized)
            : Results.Text(state.Blobs.ContainsKey(blobName ?? string.Empty) ? "Uploaded" : "NotFound"));

        app.MapPost("/sitecore/shell/api/v2/ItemsTransfer/UploadBlob", async (string blobName, HttpRequest request, StubState state) =>
        {
            if (!state.HasAccessToken(request))
            {
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            }

            using var blob = new MemoryStream();
            await using (var gzip = new GZipStream(request.Body, CompressionMode.Decompress))
            {
                await gzip.CopyToAsync(blob);
            }

            state.Blobs[blobName] = blob.ToArray();
            return Results.Text($"Uploaded {blobName}: {blob.Length} bytes");
        });

        app.MapGet("/sitecore/shell/api/v2/ItemsTransfer/ConsumeFile", (string databaseName, string fileName, HttpRequest request, StubState state) =>
        {
            if (!state.HasAccessToken(request))
            {
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            }

            if (!fileName.StartsWith("blob://") || !state.Blobs.TryGetValue(fileName["blob://".Length..], out var blob))
            {
                return Results.Text($"No blob {fileName}", statusCode: StatusCodes.Status404NotFound);
            }

            var items = JsonSerializer.Deserialize<List<StubItem>>(blob)!;
            state.Imports.Enqueue(new ImportedBlob(fileName["blob://".Length..], databaseName, items));
            return Results.Text($"Imported {items.Count} items from {fileName} into {databaseName}");
        });

        app.MapPost("/api/invitations", (Invitation invitation, HttpRequest request, StubState state) =>
        {
            if (!state.HasAccessToken(request))
            {
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            }

            state.Invitations.Enqueue(invitation);
            return Results.Json(invitation);
        });
    }
}
