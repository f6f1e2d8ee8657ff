/*
 * Batches item details for one database by item count and chunkSizeLimit; LibraryTests checks
 * RaifStorage against it.
 */
using Sitecore.Migration.Legacy.ProtobufChunk.Models;
using System.Collections.Generic;

namespace Sitecore.Migration.Legacy.Protobuf
{
    public interface IRaifStorage
    {
        IEnumerable<Models.Raif> GetRaifList(IEnumerable<ItemDetails> items, string sitecoreDatabaseName, int itemsPerRaif, long chunkSizeLimit);
    }
}
