/*
 * Splits item details into batches, each becoming a Raif record holding item ids, the database
 * name and a media flag. Media and non-media items are batched separately, with non-media batches
 * first. Non-media batches are cut by count alone, while media batches close on either a running
 * size total or a count, so large files spread over more batches.
 */
using Sitecore.Migration.Legacy.Protobuf.Models;
using Sitecore.Migration.Legacy.ProtobufChunk.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Migration.Legacy.Protobuf
{
    public class RaifStorage : IRaifStorage
    {
        public IEnumerable<Models.Raif> GetRaifList(
            IEnumerable<ItemDetails> items,
            string sitecoreDatabaseName,
            int itemsPerRaif,
            long chunkSizeLimit)
        {
            try
            {
                // false sorts before true, so non-media batches come first. ToList runs the whole
                // pipeline inside the try, so an error while batching, such as division by zero
                // when itemsPerRaif is 0, is printed and then rethrown.
                return items
                    .GroupBy(item => item.IsMediaItem)
                    .OrderBy(group => group.Key)
                    .SelectMany(group => group.Key
                        ? GetMediaItemList(group, sitecoreDatabaseName, chunkSizeLimit, itemsPerRaif)
                        : GetItemList(group, sitecoreDatabaseName, itemsPerRaif))
                    .ToList();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        private static IEnumerable<Models.Raif> GetItemList(
            IEnumerable<ItemDetails> items,
            string database,
            int itemsPerRaif)
        {
            // Position divided by itemsPerRaif numbers the batch: 7 items at 3 per batch give
            // 0,0,0,1,1,1,2, so the batch sizes are 3, 3 and 1.
            return items
                .Select((item, ind) => new { Index = ind, Value = item })
                .GroupBy(x => x.Index / itemsPerRaif)
                .Select(chunks => new Models.Raif
                {
                    ItemIds = chunks.Select(v => v.Value.Id),
                    Database = database,
                    IsMedia = false
                });
        }

        private static IEnumerable<Models.Raif> GetMediaItemList(
            IEnumerable<ItemDetails> items,
            string database,
            long chunkSizeLimit,
            int itemsPerRaif)
        {
            var chunkSize = 0L;
            var chunkIndex = 0;
            var chunks = new Dictionary<int, List<Guid>>();

            var itemCount = 0;

            foreach (var item in items)
            {
                itemCount++;
                // With limit 100 and sizes 40, 50, 30, the totals run 40, 90, 120, so the third
                // item opens a new batch whose total starts at 30. An item over the limit still
                // gets a batch of its own and is never split.
                chunkSize += item.Size;
                // A batch closes when adding this item would pass the size limit or the per-batch
                // number; the current item then starts the next batch.
                if (chunkSize > chunkSizeLimit || itemCount > itemsPerRaif)
                {
                    chunkIndex++;
                    chunkSize = item.Size;
                    // The count starts at one, for this item opens the new batch; with 3 per
                    // batch, sizes are 3, 3, 3.
                    itemCount = 1;
                }

                if (chunks.ContainsKey(chunkIndex))
                {
                    chunks[chunkIndex].Add(item.Id);
                }
                else
                {
                    chunks[chunkIndex] = new List<Guid> { item.Id };
                }
            }

            return chunks.Select(pair => new Models.Raif
            {
                Database = database,
                ItemIds = pair.Value,
                IsMedia = true
            });
        }
    }
}
