using System;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Migration.Legacy.Protobuf.Models
{
    /// <summary>
    /// One batch of items of one database, read and uploaded together.
    /// </summary>
    public class Raif
    {
        public IEnumerable<Guid> ItemIds { get; set; } = Enumerable.Empty<Guid>();
        public string Database { get; set; } = string.Empty;
        public bool IsMedia { get; set; }
    }
}
