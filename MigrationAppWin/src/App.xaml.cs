/*
 * Sets up and opens the migration wizard at startup by stamping the environment with a start-time
 * prefix, registering services in a DI container and resolving the wizard window from it.
 */
using System.Globalization;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Migration.App.Win.Windows;
using Migration.App.Win.ViewModels;
using Migration.App;
using Migration.Core;
using Migration.Users;
using Migration.Users.Source;
using Migration.Users.Target;

namespace Migration.App.Win;

public partial class App : Application
{
    private void Application_Startup(object sender, StartupEventArgs e)
    {
        var environment = new AppEnvironment();
        // The prefix is "T" plus twelve digits (year, month, day, hour, minute); invariant culture
        // keeps those digits the same under any user locale.
        environment.TextPrefix = "T" + environment.ApplicationDateStarted.ToString("yyyyMMddHHmm", CultureInfo.InvariantCulture);

        // The window is resolved from the built provider, so every dependency it needs must be
        // registered above; the order of registration calls does not matter.
        var wizardWindow = 
        AppServiceCollection
        .AddApp(new ServiceCollection(), environment)
        .AddSingleton(typeof(WizardViewModel))
        .AddSingleton<WizardWindow>()
        .AddSingleton<ISitecorePortalRequests, SitecorePortalRequests>()
        .AddScoped<ISitecoreOnPremiseRequests, SitecoreOnPremiseRequest>()
        .AddScoped<UsersWizard>()
        .BuildServiceProvider()
        .GetRequiredService<WizardWindow>();

        wizardWindow.Show();
    }
}
