namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;

  /// <summary>
  /// Name and ParentId are not transferred for resources, so they are not to be relied on for them.
  /// </summary>
  public interface ITransferredItemDefinition
  {
    Guid Id { get; }

    /// <summary>
    /// Structure/name will not be transferred for resources!
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Structure/name will not be transferred for resources!
    /// </summary>
    Guid ParentId { get; }

    Guid TemplateId { get; }

    Guid MasterId { get; }

    /// <summary>
    /// Used to compare against existing items under the LatestWin merge strategy.
    /// </summary>
    long TimeStamp { get; }
  }
}
