/*
 * Exposes a single member: the source name of a transferred stream.
 */
namespace Sitecore.Data.ItemsTransfer.Reading
{
  public interface ITransferredStream
  {
    string SourceName { get; }
  }
}
