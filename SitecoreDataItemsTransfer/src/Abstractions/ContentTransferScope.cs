namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  /// <summary>
  /// Which items of a tree a transfer takes.
  /// </summary>
  public enum ContentTransferScope
  {
    /// <summary>
    /// The item and its whole subtree.
    /// </summary>
    ItemAndDescendants
  }
}
