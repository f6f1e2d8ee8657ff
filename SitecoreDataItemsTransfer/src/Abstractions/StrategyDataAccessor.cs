/*
 * Gives read access to one source's item definitions, fields and item IDs. Each public method
 * passes its argument unchanged to a matching protected abstract Core method. Subclasses therefore
 * supply only the lookups: by item ID, by name, by template ID, or all IDs.
 */
#nullable enable
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;
  using System.Collections.Generic;
  using Sitecore.Data.ItemsTransfer.Reading;

  public abstract class StrategyDataAccessor
  {
    public abstract string SourceName { get; }

    /// <summary>
    /// Defaults to false; subclasses may override it to report the source as disabled.
    /// </summary>
    public virtual bool Disabled => false;

    /// <summary>
    /// No checks are made here; what happens for an unknown ID rests with the subclass's Core
    /// override.
    /// </summary>
    public IStrategyItemDefinition GetItemDefinition(Guid itemId) => this.GetItemDefinitionCore(itemId);

    public IEnumerable<ITransferredField> GetFields(Guid itemId) => this.GetFieldsCore(itemId);

    public IEnumerable<Guid> GetAllItemIds() => this.GetAllItemIdsCore();

    public IEnumerable<Guid> GetIdsByName(string name) => this.GetIdsByNameCore(name);

    public bool ContainsItem(Guid itemId) => this.ContainsItemCore(itemId);

    public IEnumerable<IStrategyItemDefinition> GetItemsByTemplateId(Guid templateId) => this.GetItemsByTemplateIdCore(templateId);

    protected abstract IEnumerable<Guid> GetAllItemIdsCore();

    protected abstract IEnumerable<Guid> GetIdsByNameCore(string name);

    protected abstract bool ContainsItemCore(Guid itemId);

    protected abstract IStrategyItemDefinition GetItemDefinitionCore(Guid itemId);

    protected abstract IEnumerable<ITransferredField> GetFieldsCore(Guid itemId);

    protected abstract IEnumerable<IStrategyItemDefinition> GetItemsByTemplateIdCore(Guid templateId);
  }
}
