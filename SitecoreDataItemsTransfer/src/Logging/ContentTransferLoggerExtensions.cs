/*
 * Adds Error, Warn, Debug and Info shortcuts to ILogger from Microsoft.Extensions.Logging, each
 * taking a message template and zero to five values. Every shortcut fixes its LogLevel and
 * forwards to the LogMessage overload with the same number of values. That overload calls
 * ILogger.Log only after IsEnabled returns true. Because the check comes first, the object array
 * that Log needs for template arguments, and any boxing of value-type values, is made only when
 * the level is enabled. Only Error and Warn accept an exception.
 */
#nullable enable
namespace Sitecore.Data.ItemsTransfer.Logging
{
  using System;
  using Microsoft.Extensions.Logging;

  public static class ContentTransferLoggerExtensions
  {
    /// <summary>
    /// Base case with no values. The exception, null when omitted, is passed straight to Log, and
    /// the message is then recorded without one.
    /// </summary>
    public static void LogMessage(this ILogger log, string messageTemplate, LogLevel level, Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate);
      }
    }

    /// <summary>
    /// Values stay generically typed until the enabled check passes, and only then are placed into
    /// Log's object argument array. Example: with Warning disabled, Warn&lt;int&gt;("Skipped
    /// {Count}", 3) returns after IsEnabled without creating that array or boxing 3.
    /// </summary>
    public static void LogMessage<T>(this ILogger log, string messageTemplate, T value, LogLevel level, Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate, value);
      }
    }

    /// <summary>
    /// Values fill template placeholders by position, not by name. For "Item {Id} from {Source}"
    /// with value1 = id and value2 = name, Id takes value1. The level comes after the values so
    /// that the optional exception can be last.
    /// </summary>
    public static void LogMessage<T1, T2>(this ILogger log, string messageTemplate, T1 value1, T2 value2, LogLevel level, Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate, value1, value2);
      }
    }

    public static void LogMessage<T1, T2, T3>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, LogLevel level, Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate, value1, value2, value3);
      }
    }

    public static void LogMessage<T1, T2, T3, T4>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, LogLevel level, Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate, value1, value2, value3, value4);
      }
    }

    /// <summary>
    /// Five values is the most that any overload here accepts.
    /// </summary>
    public static void LogMessage<T1, T2, T3, T4, T5>(
      this ILogger log,
      string messageTemplate,
      T1 value1,
      T2 value2,
      T3 value3,
      T4 value4,
      T5 value5,
      LogLevel level,
      Exception? exception = null)
    {
      if (log.IsEnabled(level))
      {
        log.Log(level, exception, messageTemplate, value1, value2, value3, value4, value5);
      }
    }

    /// <summary>
    /// Error overloads fix LogLevel.Error. Because e defaults to null, a call without it logs just
    /// the rendered message at that level.
    /// </summary>
    public static void Error(this ILogger log, string messageTemplate, Exception? e = null) => log.LogMessage(messageTemplate, LogLevel.Error, e);

    public static void Error<T>(this ILogger log, string messageTemplate, T value, Exception? e = null) => log.LogMessage(messageTemplate, value, LogLevel.Error, e);

    public static void Error<T1, T2>(this ILogger log, string messageTemplate, T1 value1, T2 value2, Exception? e = null) => log.LogMessage(messageTemplate, value1, value2, LogLevel.Error, e);

    public static void Error<T1, T2, T3>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, LogLevel.Error, e);

    public static void Error<T1, T2, T3, T4>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, LogLevel.Error, e);

    public static void Error<T1, T2, T3, T4, T5>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, value5, LogLevel.Error, e);

    /// <summary>
    /// Warn overloads match Error but log at LogLevel.Warning.
    /// </summary>
    public static void Warn(this ILogger log, string messageTemplate, Exception? e = null) => log.LogMessage(messageTemplate, LogLevel.Warning, e);

    public static void Warn<T>(this ILogger log, string messageTemplate, T value, Exception? e = null) => log.LogMessage(messageTemplate, value, LogLevel.Warning, e);

    public static void Warn<T1, T2>(this ILogger log, string messageTemplate, T1 value1, T2 value2, Exception? e = null) => log.LogMessage(messageTemplate, value1, value2, LogLevel.Warning, e);

    public static void Warn<T1, T2, T3>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, LogLevel.Warning, e);

    public static void Warn<T1, T2, T3, T4>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, LogLevel.Warning, e);

    public static void Warn<T1, T2, T3, T4, T5>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, T5 value5, Exception? e = null)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, value5, LogLevel.Warning, e);

    /// <summary>
    /// Debug overloads have no exception parameter, so LogMessage always receives its default null
    /// exception.
    /// </summary>
    public static void Debug(this ILogger log, string messageTemplate) => log.LogMessage(messageTemplate, LogLevel.Debug);

    public static void Debug<T>(this ILogger log, string messageTemplate, T value) => log.LogMessage(messageTemplate, value, LogLevel.Debug);

    public static void Debug<T1, T2>(this ILogger log, string messageTemplate, T1 value1, T2 value2) => log.LogMessage(messageTemplate, value1, value2, LogLevel.Debug);

    public static void Debug<T1, T2, T3>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3)
      => log.LogMessage(messageTemplate, value1, value2, value3, LogLevel.Debug);

    public static void Debug<T1, T2, T3, T4>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, LogLevel.Debug);

    public static void Debug<T1, T2, T3, T4, T5>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, value5, LogLevel.Debug);

    /// <summary>
    /// Info overloads log at LogLevel.Information and, like Debug, never attach an exception.
    /// </summary>
    public static void Info(this ILogger log, string messageTemplate) => log.LogMessage(messageTemplate, LogLevel.Information);

    public static void Info<T>(this ILogger log, string messageTemplate, T value) => log.LogMessage(messageTemplate, value, LogLevel.Information);

    public static void Info<T1, T2>(this ILogger log, string messageTemplate, T1 value1, T2 value2) => log.LogMessage(messageTemplate, value1, value2, LogLevel.Information);

    public static void Info<T1, T2, T3>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3)
      => log.LogMessage(messageTemplate, value1, value2, value3, LogLevel.Information);

    public static void Info<T1, T2, T3, T4>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, LogLevel.Information);

    public static void Info<T1, T2, T3, T4, T5>(this ILogger log, string messageTemplate, T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
      => log.LogMessage(messageTemplate, value1, value2, value3, value4, value5, LogLevel.Information);
  }
}
