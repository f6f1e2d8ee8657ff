/*
 * Holds immutable transfer settings: merge strategy, transfer type, timestamp and optional
 * description. Shorter constructors chain to the full one and fill in OverrideExistingItem, no
 * description, Transferable, and the current UTC time in ticks.
 */
#nullable enable
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;

  public class TransferOptions
  {
    public TransferOptions()
      : this(MergeStrategy.OverrideExistingItem)
    {
    }

    public TransferOptions(MergeStrategy mergeStrategy)
      : this(mergeStrategy, null)
    {
    }

    public TransferOptions(MergeStrategy mergeStrategy, string? description)
      : this(mergeStrategy, TransferType.Transferable, DateTime.UtcNow.Ticks, description)
    {
    }

    /// <summary>
    /// Every other constructor ends here; values are stored as given, without validation.
    /// </summary>
    public TransferOptions(MergeStrategy mergeStrategy, TransferType transferType, long timeStamp, string? description)
    {
      this.TransferType = transferType;
      this.MergeStrategy = mergeStrategy;
      this.TimeStamp = timeStamp;
      this.Description = description;
    }

    public MergeStrategy MergeStrategy { get; }

    public TransferType TransferType { get; }

    public long TimeStamp { get; }

    public string? Description { get; }
  }
}
