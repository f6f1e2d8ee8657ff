/*
 * Holds one item's id, media flag and size, which RaifStorage uses to split items into media and
 * non-media batches.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Migration.Legacy.ProtobufChunk.Models
{
    [ExcludeFromCodeCoverage]
    [Obsolete("Use Protobuf Raif feature instead of Chunk one.")]
    public class ItemDetails
    {
        public Guid Id { get; set; }
        public bool IsMediaItem { get; set; }
        public long Size { get; set; }
    }
}
