/*
 * Extends an item definition with its collections of transferred fields and blobs.
 */
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System.Collections.Generic;

  public interface ITransferredItem : ITransferredItemDefinition
  {
    ICollection<ITransferredField> Fields { get; }

    ICollection<ITransferredBlob> Blobs { get; }
  }
}
