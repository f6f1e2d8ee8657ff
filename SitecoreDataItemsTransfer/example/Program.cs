namespace Sitecore.Data.ItemsTransfer.Example
{
  using System;
  using Microsoft.Extensions.Logging;
  using Sitecore.Data.ItemsTransfer.Abstractions;
  using Sitecore.Data.ItemsTransfer.Logging;

  /// <summary>
  /// Logs through ContentTransferLoggerExtensions at a level the logger has on and at one it has
  /// off, then prints a default TransferOptions.
  /// </summary>
  public static class Program
  {
    public static void Main()
    {
      using (var factory = LoggerFactory.Create(builder => builder.AddSimpleConsole().SetMinimumLevel(LogLevel.Information)))
      {
        var log = factory.CreateLogger("Example");
        log.Info("Transfer of {Count} items from {Database} started", 3, "master");
        log.Debug("Never written: Debug is below the logger's minimum level");
      }

      var options = new TransferOptions();
      Console.WriteLine(
        $"Default TransferOptions: MergeStrategy={options.MergeStrategy}, TransferType={options.TransferType}, TimeStamp={options.TimeStamp}, Description={options.Description ?? "(none)"}");
    }
  }
}
