/*
 * Tests the legacy library directly, with no server: RaifStorage's batching rules and the logger
 * extension methods, using a logger that records every Log call.
 */
using Microsoft.Extensions.Logging;
using Sitecore.Data.ItemsTransfer.Logging;
using Sitecore.Migration.Legacy.Protobuf;
using Sitecore.Migration.Legacy.ProtobufChunk.Models;

namespace Migration.Tests;

public class LibraryTests
{
    [Fact]
    public void GetRaifListBatchesOrdinaryItemsByCountBeforeMediaBatchedBySizeAndCount()
    {
        var ordinary = Enumerable.Range(0, 5).Select(_ => new ItemDetails { Id = Guid.NewGuid() }).ToList();
        // Against a limit of 100, the two 60s total 120 and can't share a batch, and 150 exceeds
        // the limit alone and must stand by itself. The seven 10s need at least three batches of
        // at most three.
        var media = new long[] { 60, 60, 150, 10, 10, 10, 10, 10, 10, 10 }.Select(size => new ItemDetails { Id = Guid.NewGuid(), IsMediaItem = true, Size = size }).ToList();
        var sizes = media.ToDictionary(item => item.Id, item => item.Size);
        // Media and ordinary items are interleaved to show that ordinary ones are still batched
        // first, in input order.
        var input = media.Take(3).Concat(ordinary).Concat(media.Skip(3));

        var raifs = new RaifStorage().GetRaifList(input, "master", 3, 100).ToList();

        Assert.All(raifs, raif => Assert.Equal("master", raif.Database));
        var ordinaryRaifs = raifs.TakeWhile(raif => !raif.IsMedia).ToList();
        // Five ordinary items at three per batch give batches of 3 and 2.
        Assert.Equal(new[] { 3, 2 }, ordinaryRaifs.Select(raif => raif.ItemIds.Count()));
        Assert.Equal(ordinary.Select(item => item.Id), ordinaryRaifs.SelectMany(raif => raif.ItemIds));

        var mediaRaifs = raifs.Skip(ordinaryRaifs.Count).ToList();
        Assert.All(mediaRaifs, raif => Assert.True(raif.IsMedia));
        Assert.Equal(media.Select(item => item.Id), mediaRaifs.SelectMany(raif => raif.ItemIds));
        Assert.All(mediaRaifs, raif => Assert.InRange(raif.ItemIds.Count(), 1, 3));
        Assert.All(mediaRaifs.Where(raif => raif.ItemIds.Count() > 1), raif => Assert.InRange(raif.ItemIds.Sum(id => sizes[id]), 0, 100));
        Assert.Contains(mediaRaifs, raif => raif.ItemIds.SequenceEqual(new[] { media[2].Id }));
    }

    [Fact]
    public void LoggerExtensionsSkipLevelsThatAreOffAndPassErrorsExceptionAsTheException()
    {
        var logger = new RecordingLogger(LogLevel.Warning);
        Exception exception = new InvalidOperationException("boom");

        logger.Info("Item {Id} read", 1);
        logger.Debug("Debug {A} {B}", 1, 2);
        logger.Error("Item {Id} failed", 7, exception);

        // RecordingLogger.Log keeps every call, so a single entry shows that the Info and Debug
        // extensions checked IsEnabled below Warning and never called Log.
        var entry = Assert.Single(logger.Entries);
        Assert.Equal(LogLevel.Error, entry.Level);
        Assert.Same(exception, entry.Exception);
        // The trailing exception fills no placeholder: it becomes the entry's Exception, and only
        // 7 is formatted into the message.
        Assert.Equal("Item 7 failed", entry.Message);
    }

    private sealed class RecordingLogger(LogLevel minimumLevel) : ILogger
    {
        public List<(LogLevel Level, Exception? Exception, string Message)> Entries { get; } = new();

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel >= minimumLevel;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            => Entries.Add((logLevel, exception, formatter(state, exception)));
    }
}
