/*
 * Defines the abstract contract for managing consumed item data sources, checking for and
 * streaming blobs, and creating strategy and validator data accessors. Subclasses call
 * RaiseSourceAdded to notify SourceAdded subscribers. Handlers receive the same args object, so
 * flags they set can be read by the caller afterwards.
 */
#nullable enable

namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Sitecore.Data.ItemsTransfer.Reading;
  using Sitecore.Data.ItemsTransfer.Validation;

  public abstract class TransferredItemsManager
  {
    public event EventHandler<SourceAddedArgs>? SourceAdded;

    public abstract IReadOnlyCollection<ItemDataSource> ConsumedSources { get; }

    protected virtual void RaiseSourceAdded(SourceAddedArgs args)
    {
      // With no subscribers the event is null, and the call does nothing.
      this.SourceAdded?.Invoke(this, args);
    }

    public abstract bool BlobExists(string blobId);

    /// <summary>
    /// Marks source as consumed only if it exists within consumed sources
    /// </summary>
    /// <param name="source">Source to consume.</param>
    public abstract void ConsumeSource(ItemDataSource source);

    public abstract void ConsumeValidatedSource(ItemDataSource source, BaseValidatorDataAccessor validatorDataAccessor);

    public abstract Stream GetBlobStream(string blobId);

    public abstract StrategyDataAccessor GetStrategyDataAccessor(string sourceName);

    public abstract BaseValidatorDataAccessor CreateValidatorDataAccessor(ItemDataSource itemDataSource);
  }
}
