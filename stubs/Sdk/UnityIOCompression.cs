// Stand-in for Unity.IO.Compression (the GZip port for Unity; namespace Unity.IO.Compression):
// GZipStream and CompressionMode hand the work on to System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
	public enum CompressionMode
	{
		Compress
	}

	public class GZipStream : Stream
	{
		private readonly System.IO.Compression.GZipStream inner;

		public GZipStream(Stream stream, CompressionMode mode)
		{
			// The mode is ignored, so this stub only compresses; the library's GZipStream also
			// decompresses when given Decompress, which this stub's enum lacks.
			inner = new System.IO.Compression.GZipStream(stream, System.IO.Compression.CompressionMode.Compress);
		}

		public override bool CanRead
		{
			get { return inner.CanRead; }
		}

		public override bool CanSeek
		{
			get { return inner.CanSeek; }
		}

		public override bool CanWrite
		{
			get { return inner.CanWrite; }
		}

		public override long Length
		{
			get { return inner.Length; }
		}

		public override long Position
		{
			get { return inner.Position; }
			set { inner.Position = value; }
		}

		public override void Flush()
		{
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			inner.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			inner.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
