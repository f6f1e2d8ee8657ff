// Stand-in, not a real server: the source CMS server's login and the migration handler's actions,
// over the items and users of data.json.
namespace Stubs;

public static class SourceStub
{
    public const string HandlerPath = "/sitecore/admin/MigrationHandler.ashx";
    private const string AuthCookie = "auth";

    public static void Map(WebApplication app)
    {
        app.MapPost("/sitecore/api/ssc/auth/login", (LoginRequest login, StubState state, HttpResponse response) =>
        {
            var expected = state.Data.Login;
            if (login.Domain != expected.Domain || login.UserName != expected.UserName || login.Password != expected.Password)
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            var session = Guid.NewGuid().ToString("N");
            state.SourceSessions[session] = true;
            response.Cookies.Append(AuthCookie, session);
            return Results.Json(new { Success = true });
        });

        app.MapGet(HandlerPath, (HttpRequest request, StubState state) =>
        {
            if (!state.SourceSessions.ContainsKey(request.Cookies[AuthCookie] ?? string.Empty))
            {
                return Results.StatusCode(StatusCodes.Status401Unauthorized);
            }

            var items = state.Data.Items;
            var query = request.Query;
            switch (query["Action"].ToString())
            {
                case "GetSitecoreItems":
                    var parent = items.FirstOrDefault(item => item.Id == Guid.Parse(query["ItemParentId"].ToString()));
                    return Results.Json(items.Where(item => parent is not null && item.ParentPath == parent.Path)
                        .Select(item => new { item.Id, item.Name, item.Path, HasChildren = items.Any(child => child.ParentPath == item.Path) }));
                case "GetItemDetails":
                    var path = query["ItemPath"].ToString();
                    return Results.Json(items.Where(item => item.Path.Equals(path, StringComparison.OrdinalIgnoreCase) || item.Path.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)));
                case "GetRaif":
                    var ids = query["ItemIds"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToHashSet();
                    return Results.Json(items.Where(item => ids.Contains(item.Id)));
                case "GetDomains":
                    return Results.Json(state.Data.Users.Where(user => !string.IsNullOrEmpty(user.Email)).GroupBy(user => user.Domain)
                        .Select(domain => new { Domain = new { Name = domain.Key }, UsersCount = domain.Count() }));
                case "GetUsers":
                    var domains = query["Domains"].ToString().Split(',');
                    return Results.Json(state.Data.Users.Where(user => !string.IsNullOrEmpty(user.Email) && domains.Contains(user.Domain)));
                default:
                    return Results.BadRequest("Unknown Action");
            }
        });
    }

    private record LoginRequest(string Domain, string UserName, string Password);
}
