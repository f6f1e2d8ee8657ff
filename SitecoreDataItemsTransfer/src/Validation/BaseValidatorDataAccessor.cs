namespace Sitecore.Data.ItemsTransfer.Validation
{
  /// <summary>
  /// The data a validator reads while a source is consumed; TransferredItemsManager creates it.
  /// </summary>
  public abstract class BaseValidatorDataAccessor
  {
  }
}
