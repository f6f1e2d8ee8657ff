namespace Sitecore.Data.ItemsTransfer.Reading
{
  /// <summary>
  /// A named source of items in one database.
  /// </summary>
  public class ItemDataSource
  {
    public ItemDataSource(string name, string databaseName)
    {
      this.Name = name;
      this.DatabaseName = databaseName;
    }

    public string Name { get; }

    public string DatabaseName { get; }
  }
}
