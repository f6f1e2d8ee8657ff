/*
 * An empty internal class with no fields, methods or state.
 */
namespace Sitecore.Data.ItemsTransfer.Proto
{
  internal class ItemDataMarker
  {
  }
}
