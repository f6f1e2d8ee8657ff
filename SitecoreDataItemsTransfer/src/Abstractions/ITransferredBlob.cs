/*
 * Describes a transferred binary payload: a string identifier and its content stream.
 */
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System.IO;

  public interface ITransferredBlob
  {
    string Id { get; }

    Stream Blob { get; }
  }
}
