namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  /// <summary>
  /// Defines the behavior for overriting already existing items
  /// </summary>
  public enum MergeStrategy
  {
    /// <summary>
    /// Any incoming transfered item will override an item already in the system (existing item is deleted).
    /// </summary>
    OverrideExistingItem,

    /// <summary>
    /// Incoming transfered items IDs that exist in the system will be skipped (only new items will be imported).
    /// </summary>
    KeepExistingItem,

    /// <summary>
    /// Transfered items will override an item already in the system only if thair timestamp is more recent.
    /// </summary>
    LatestWin,

    /// <summary>
    /// Has no documented rule; its behaviour is set by whoever applies the merge strategy.
    /// </summary>
    OverrideExistingTree
  }
}
