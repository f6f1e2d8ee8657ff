/*
 * Exercises the users migration wizard against shared HTTP stubs: logging in to the on-premises
 * source, counting and listing domain users, and sending invitations to the portal. Each test
 * builds its own service container the way the program does, points the wizard settings at the
 * stub address and then resolves UsersWizard from that same container. Invitations are kept in the
 * stub's shared state, so each test picks out its own by organization id.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Migration.App;
using Migration.Core;
using Migration.Users;
using Migration.Users.Source;
using Migration.Users.Target;

namespace Migration.Tests;

[Collection(StubCollection.Name)]
public class UsersTests(StubFixture stubs)
{
    [Fact]
    public async Task AWrongPasswordThrowsHttpRequestExceptionWith403()
    {
        var exception = await Assert.ThrowsAsync<HttpRequestException>(() => CreateUsersWizard().EstablishOnPremConnection(stubs.Address, "admin", "wrong"));

        Assert.Equal(HttpStatusCode.Forbidden, exception.StatusCode);
    }

    [Fact]
    public async Task DomainsCountOnlyTheirUsersWithAnEmail()
    {
        var usersWizard = CreateUsersWizard();
        var cookies = await usersWizard.EstablishOnPremConnection(stubs.Address, "admin", "b");

        var domains = await usersWizard.GetSourceDomainsAsync(stubs.Address, cookies);

        // The expected pairs are compared in order, so the domains must come back in this order
        // with these counts.
        Assert.Equal(new[] { ("sitecore", 2), ("extranet", 3) }, domains.Select(domain => (domain.Domain.Name, domain.UsersCount)));
    }

    [Fact]
    public async Task InvitingTheUsersOfOneDomainReachesThePortalWithTheirEmailsOnly()
    {
        var usersWizard = CreateUsersWizard();
        // A fresh id on every run keeps invitations left by other tests in the shared stub state
        // out of the filter below.
        var organizationId = Guid.NewGuid().ToString();
        var cookies = await usersWizard.EstablishOnPremConnection(stubs.Address, "admin", "b");
        var users = await usersWizard.GetSourceUsersAsync(stubs.Address, new List<string> { "extranet" }, cookies);

        var response = await usersWizard.InviteUsersToSitecorePortalAsync(users, organizationId, await usersWizard.GetAccessTokenAsync(), "env-1", "active");

        var expected = new[] { "alice@example.com", "carol@example.com", "dave@example.com" };
        Assert.Equal(expected, response.Accepted.Select(invitation => invitation.Email));
        var invited = stubs.State.Invitations.Where(invitation => invitation.OrganizationId == organizationId).ToList();
        Assert.Equal(expected, invited.Select(invitation => invitation.Email));
        Assert.All(invited, invitation => Assert.Equal(("env-1", "active"), (invitation.EnvironmentId, invitation.TenantState)));
    }

    [Fact]
    public void TheContainerAsTheProgramBuildsItResolvesUsersWizardAndWizard()
    {
        var services = BuildServices();

        Assert.NotNull(services.GetRequiredService<UsersWizard>());
        Assert.NotNull(services.GetRequiredService<Wizard>());
    }

    private UsersWizard CreateUsersWizard()
    {
        var services = BuildServices();
        // The settings are changed before UsersWizard is resolved, so the wizard is only built
        // once the stub address is in place.
        stubs.PointAtStubs(services.GetRequiredService<Wizard>().Settings);
        return services.GetRequiredService<UsersWizard>();
    }

    private static ServiceProvider BuildServices()
    {
        // Registers the program's services first, then adds the request clients and UsersWizard on
        // top of them.
        return AppServiceCollection
            .AddApp(new ServiceCollection(), new AppEnvironment())
            .AddSingleton<ISitecorePortalRequests, SitecorePortalRequests>()
            .AddScoped<ISitecoreOnPremiseRequests, SitecoreOnPremiseRequest>()
            .AddScoped<UsersWizard>()
            .BuildServiceProvider();
    }
}
