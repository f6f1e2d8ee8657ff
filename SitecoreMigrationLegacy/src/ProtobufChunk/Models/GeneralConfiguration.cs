/*
 * Holds the settings for one chunked transfer from a source instance to a target instance: the
 * source address and login, the target address and token, the database and data trees to move,
 * chunk size limits, and job naming and lifetime. The constructor copies each argument as given.
 * Every value is read through a get-only property except the job lifetime, which callers may
 * change later.
 */
namespace Sitecore.Migration.Legacy.ProtobufChunk.Models
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Sitecore.Migration.Legacy.Protobuf.Models;

  /// <summary>
  /// Any use of this type raises a compiler warning that points callers to the other feature.
  /// </summary>
  [ExcludeFromCodeCoverage]
  [Obsolete("Use Protobuf Raif feature instead of Chunk one.")]
  public record GeneralConfiguration
  {
    private readonly Guid transferId;

    /// <summary>
    /// The constructor overwrites these empty defaults, so a null argument stays null and does not
    /// fall back to empty.
    /// </summary>
    private readonly string sourceInstanceUrl = string.Empty;
    private readonly string sourceSitecoreLogin = string.Empty;
    private readonly string sourceSitecorePassword = string.Empty;

    private readonly string targetAccessToken = string.Empty;
    private readonly string targetInstanceUrl = string.Empty;
    private readonly string transferSitecoreDatabaseName = string.Empty;
    /// <summary>
    /// Equality compares this sequence through its own Equals, so two separately built lists
    /// holding the same trees can make the records unequal.
    /// </summary>
    private readonly IEnumerable<DataTree> transferDataTrees = Enumerable.Empty<DataTree>();

    private readonly int itemsPerChunk;
    private readonly long chunkMediaSizeLimit;
    private readonly int chunksPerChunkSetCount;

    private readonly string jobNamePrefix = string.Empty;
    /// <summary>
    /// This is the only mutable field, so changing it after construction also changes equality and
    /// the hash code.
    /// </summary>
    private int jobLifetimeSeconds;

    public Guid TransferId => this.transferId;

    public string SourceInstanceUrl => this.sourceInstanceUrl;

    public string SourceSitecoreLogin => this.sourceSitecoreLogin;

    public string SourceSitecorePassword => this.sourceSitecorePassword;

    public string TargetAccessToken => this.targetAccessToken;

    public string TargetInstanceUrl => this.targetInstanceUrl;

    public string TransferSitecoreDatabaseName => this.transferSitecoreDatabaseName;

    public IEnumerable<DataTree> TransferDataTrees => this.transferDataTrees;

    public int ItemsPerChunk => this.itemsPerChunk;

    public long ChunkMediaSizeLimit => this.chunkMediaSizeLimit;

    public int ChunksPerChunkSetCount => this.chunksPerChunkSetCount;

    public string JobNamePrefix => this.jobNamePrefix;

    public int JobLifetimeSeconds { get => this.jobLifetimeSeconds; set => this.jobLifetimeSeconds = value; }

    public GeneralConfiguration(
      Guid transferId,
      string sourceInstanceUrl,
      string sourceSitecoreLogin,
      string sourceSitecorePassword,
      string targetAccessToken,
      string targetInstanceUrl,
      string transferSitecoreDatabaseName,
      IEnumerable<DataTree> transferDataTrees,
      int itemsPerChunk,
      long chunkMediaSizeLimit,
      int chunksPerChunkSetCount,
      string jobNamePrefix,
      int jobLifetimeInSeconds
    )
    {
      this.transferId = transferId;

      this.sourceInstanceUrl = sourceInstanceUrl;
      this.sourceSitecoreLogin = sourceSitecoreLogin;
      this.sourceSitecorePassword = sourceSitecorePassword;

      this.targetAccessToken = targetAccessToken;
      this.targetInstanceUrl = targetInstanceUrl;
      this.transferSitecoreDatabaseName = transferSitecoreDatabaseName;
      this.transferDataTrees = transferDataTrees;

      this.itemsPerChunk = itemsPerChunk;
      this.chunkMediaSizeLimit = chunkMediaSizeLimit;
      this.chunksPerChunkSetCount = chunksPerChunkSetCount;

      this.jobNamePrefix = jobNamePrefix;
      // This goes through the setter, which stores straight into the field.
      this.JobLifetimeSeconds = jobLifetimeInSeconds;
    }
  }
}
