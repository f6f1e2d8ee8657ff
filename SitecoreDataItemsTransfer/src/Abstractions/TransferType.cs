/*
 * Two transfer kinds; ReadOnly, listed first, is the enum's default value.
 */
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  public enum TransferType
  {
    ReadOnly,

    Transferable
  }
}
