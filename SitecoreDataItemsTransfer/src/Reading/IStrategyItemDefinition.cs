namespace Sitecore.Data.ItemsTransfer.Reading
{
  using Sitecore.Data.ItemsTransfer.Abstractions;

  /// <summary>
  /// Adds where the definition came from and its resource and transfer state.
  /// </summary>
  public interface IStrategyItemDefinition : ITransferredItemDefinition
  {
    /// <summary> Is item readonly resource (eg. file, xml, css etc.)</summary>
    bool IsResource { get; }

    /// <summary>
    /// Is item transerred into Sitecore
    /// </summary>
    bool IsTransferred { get; }

    /// <summary>
    /// Name of the Source from which item definition came from.
    /// </summary>
    string SourceName { get; }
  }
}
