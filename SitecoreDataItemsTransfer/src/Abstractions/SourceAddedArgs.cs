/*
 * Carries a source name and an optional database name to SourceAdded handlers; its two flags stay
 * settable after construction, so handlers can change them.
 */
#nullable enable

namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;

  public class SourceAddedArgs : EventArgs
  {
    public SourceAddedArgs(string? databaseName, string sourceName)
    {
      this.DatabaseName = databaseName;
      this.SourceName = sourceName;
    }

    public string? DatabaseName { get; }

    public string SourceName { get; }

    public bool SourceDisabled { get; set; }

    public bool SourceTransferred { get; set; }
  }
}
