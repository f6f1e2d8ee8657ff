/*
 * Holds a transfer scope, a merge strategy and an item path, alongside a shared media path prefix;
 * it has no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using Sitecore.Data.ItemsTransfer.Abstractions;

namespace Sitecore.Migration.Legacy.Protobuf.Models
{
    [ExcludeFromCodeCoverage]
    public class DataTree
    {
        /// <summary>
        /// Path prefix under which items count as media.
        /// </summary>
        public static readonly string MediaItemStartPath = "/sitecore/media library";
        public ContentTransferScope Scope { get; set; }
        /// <summary>
        /// Starts non-null, so reads need no null check unless a caller assigns null.
        /// </summary>
        public string ItemPath { get; set; } = string.Empty;
        public MergeStrategy MergeStrategy { get; set; }
    }
}
