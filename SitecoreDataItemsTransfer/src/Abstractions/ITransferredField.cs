/*
 * Describes one transferred field value, keyed by field Guid, version and language.
 */
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;

  public interface ITransferredField
  {
    Guid Id { get; }

    string Value { get; }

    int Version { get; }

    string Language { get; }
  }
}
