/*
 * Declares per-database access to item data sources: the consumed ones, all of them, one found by
 * name (possibly null), and a delete that reports success.
 */
#nullable enable

namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using Sitecore.Data.ItemsTransfer.Reading;

  public interface IItemDataSourceProvider
  {
    ItemDataSource[] GetConsumedSources(string databaseName);

    ItemDataSource[] GetAllSources(string databaseName);

    ItemDataSource? FindSourceByName(string sourceName, string databaseName);

    bool TryDeleteSource(string sourceName, string databaseName);
  }
}
