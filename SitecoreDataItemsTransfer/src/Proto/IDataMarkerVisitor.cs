/*
 * Visitor with one Visit overload per marker type: item, blob and header.
 */
#nullable enable

namespace Sitecore.Data.ItemsTransfer.Proto
{
  internal interface IDataMarkerVisitor
  {
    void Visit(ItemDataMarker itemDataMarker);

    void Visit(BlobDataMarker blobDataMarker);

    void Visit(HeaderDataMarker headerDataMarker);
  }
}
