/*
 * Exposes a source's item and blob counts, lookup of an item definition by Guid, and enumeration
 * of all item IDs.
 */
#nullable enable

namespace Sitecore.Data.ItemsTransfer.Reading
{
  using System.Collections.Generic;
  using Sitecore.Data.ItemsTransfer.Abstractions;

  public interface IContentTransferSourceInfo
  {
    int ItemsCount { get; }

    int BlobsCount { get; }

    IStrategyItemDefinition GetItemDefinition(System.Guid itemId);

    IEnumerable<System.Guid> GetAllItemIds();
  }
}
