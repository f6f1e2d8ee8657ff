namespace Migration.Core.Settings;

/// <summary>
/// A content tree chosen for migration: a name made from its path, and the path.
/// </summary>
public class ContentItem
{
    public string Name { get; set; } = string.Empty;

    public string Path { get; set; } = string.Empty;
}
