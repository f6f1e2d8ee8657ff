namespace Migration.Core.Settings;

/// <summary>
/// The section "MigrationSettingsSection" of appsettings.json: what the wizard's steps read and
/// write. Every address is a setting, so a run can point each server at a stand-in.
/// </summary>
public class MigrationSettingsSection
{
    public SourceSettings Source { get; set; } = new();

    public TargetSettings Target { get; set; } = new();

    public SessionSettings Session { get; set; } = new();

    public UsersSettings Users { get; set; } = new();

    public ContentSettings Content { get; set; } = new();

    public class SourceSettings
    {
        public string SitecoreCmBaseUri { get; set; } = string.Empty;
        public string SitecoreCmUserName { get; set; } = string.Empty;
        public string SitecoreCmPassword { get; set; } = string.Empty;
        public string SitecoreCmIisApplicationPoolName { get; set; } = string.Empty;
        public string SitecoreCmIisSiteFolderPath { get; set; } = string.Empty;
        public string SitecoreIdentityServerBaseUri { get; set; } = string.Empty;
        public string SitecoreIdentityServerIisApplicationPoolName { get; set; } = string.Empty;
        public string SitecoreIdentityServerIisSiteFolderPath { get; set; } = string.Empty;
        public string SitecoreCmMigrationHandlerFileRelativePath { get; set; } = "/sitecore/admin/MigrationHandler.ashx";
    }

    public class TargetSettings
    {
        public string SitecoreXmCloudEnvironmentId { get; set; } = string.Empty;
        public string SitecoreXmCloudCmBaseUri { get; set; } = string.Empty;
        public string SitecoreXmCloudClientId { get; set; } = string.Empty;
        public string SitecoreXmCloudClientSecret { get; set; } = string.Empty;
        public string SitecoreCloudTokenUri { get; set; } = string.Empty;
        public string SitecoreCloudPortalBaseUri { get; set; } = string.Empty;
    }

    public class SessionSettings
    {
        public bool MigrateTypeContentAndMedia { get; set; }
        public bool MigrateTypeUsers { get; set; }
        public int CountUsersToInvite { get; set; }
        public bool IsActive { get; set; }
    }

    public class UsersSettings
    {
        public HandlerSettings Handler { get; set; } = new();
        public DeveloperSettings Developer { get; set; } = new();
        public EnvironmentTenantStateSettings EnvironmentTenantState { get; set; } = new();
    }

    public class HandlerSettings
    {
        /// <summary>
        /// The cookie header of the users step's source login, sent with the handler's calls.
        /// </summary>
        public string Cookies { get; set; } = string.Empty;
    }

    public class DeveloperSettings
    {
        public List<string> Domains { get; set; } = new();
        public string OrganizationId { get; set; } = string.Empty;
    }

    public class EnvironmentTenantStateSettings
    {
        public string Active { get; set; } = "active";
    }

    public class ContentSettings
    {
        /// <summary>
        /// The chosen trees, templates first; each stands for its item and all its descendants.
        /// </summary>
        public List<ContentItem> ContentItems { get; set; } = new();
        public int ItemsPerRaif { get; set; } = 100;
        public long RaifMediaSizeLimit { get; set; } = 10 * 1024 * 1024;
    }
}
