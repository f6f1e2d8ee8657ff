#nullable enable
namespace Sitecore.Data.ItemsTransfer.Abstractions
{
  using System;
  using System.IO;

  /// <summary>
  /// The internal constructor means only this assembly can subclass the writer.
  /// </summary>
  public abstract class DataWriter : IDisposable
  {
    internal DataWriter()
    {
    }

    /// <summary>
    /// Inner stream that allows inheritors to  write data in any format
    /// </summary>
    protected Stream InnerStream { get; } = new MemoryStream();

    /// <summary>
    /// Reports the length of the buffered data, not of any stream passed to Write.
    /// </summary>
    public virtual long Length => this.InnerStream.Length;

    /// <summary>
    /// Actual write data to the stream
    /// </summary>
    public abstract void Write(Stream stream);

    /// <summary>
    /// Disposing releases the buffered data, so Length and Write should not be used afterwards.
    /// </summary>
    public virtual void Dispose()
    {
      this.InnerStream.Dispose();
    }
  }
}
