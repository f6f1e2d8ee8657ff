using Microsoft.Extensions.DependencyInjection;
using Migration.Core;
using Migration.Core.Services;

namespace Migration.App;

public static class AppServiceCollection
{
    /// <summary>
    /// Registers the environment, the HTTP service and the wizard, and returns the collection.
    /// </summary>
    public static IServiceCollection AddApp(IServiceCollection services, AppEnvironment environment)
    {
        return services
            .AddSingleton(environment)
            .AddSingleton<HttpService>()
            .AddSingleton<Wizard>();
    }
}
