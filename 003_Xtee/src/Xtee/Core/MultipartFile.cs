/*
 * Represents attachment content either as a file on disk or as bytes in memory, behind one
 * abstract API. MultipartFileInfo forwards to a FileInfo, and the private MultipartInMemoryInfo
 * holds a MultipartMemoryStream. Create(FileInfo), Create(byte[]) and CreateTemporaryFile choose
 * between them; the last one chooses by Storage.TempInMemory. The internal Create() gives a
 * writable stream for new content, and OpenRead gives a stream for reading it. Implicit
 * conversions go to and from FileInfo, but only the file-backed variant converts back.
 */
using System;
using System.IO;
using Xtee.Core.Mime;

namespace Xtee.Core
{
    public abstract class MultipartFile
    {
        protected MultipartFile()
        {
            // These defaults are only visible in the in-memory variant, because MultipartFileInfo
            // overrides both getters to read from the file.
            MimeType = "application/octet-stream";
            CreationTime = DateTime.Now;
        }

        public class MultipartFileInfo : MultipartFile
        {
            private FileInfo file;

            public MultipartFileInfo(FileInfo file)
            {
                this.file = file;
            }

            internal override Stream Create()
            {
                // FileInfo.Create creates or truncates the file and returns a writable stream,
                // which the caller must dispose.
                return file.Create();
            }

            public override Stream OpenRead()
            {
                // Each call opens the file by path again, so every caller gets its own stream.
                return File.OpenRead(file.FullName);
            }

            public override string Name
            {
                get { return file.Name; }
            }

            public override long Length
            {
                get { return file.Length; }
            }

            public override string MimeType
            {
                // The MIME type is looked up from the path on every read, so the octet-stream
                // default is never used for files.
                get { return MimeTypes.GetMimeType(file.FullName); }
            }

            public override DateTime CreationTime
            {
                get { return file.CreationTime; }
            }

            public override byte[] AllBytes()
            {
                return File.ReadAllBytes(file.FullName);
            }

            internal override object Target
            {
                get { return file; }
            }

            public override bool Exists
            {
                get { return file.Exists; }
            }

            public override string FullName
            {
                get { return file.FullName; }
            }

            public override DirectoryInfo Directory
            {
                get { return file.Directory; }
            }
        }

        private class MultipartInMemoryInfo : MultipartFile
        {
            private MultipartMemoryStream stream;

            public MultipartInMemoryInfo(byte[] bytes)
            {
                stream = new MultipartMemoryStream(bytes);
            }

            /// <summary>
            /// Without bytes the stream stays null, so Exists is false. Length, OpenRead and
            /// AllBytes need Create() to have been called first.
            /// </summary>
            public MultipartInMemoryInfo()
            {
            }

            internal override Stream Create()
            {
                // Each call replaces the previous stream, so any content written before is
                // dropped.
                stream = new MultipartMemoryStream();
                return stream;
            }

            public override Stream OpenRead()
            {
                // The current bytes are copied into a new stream, so reading does not depend on
                // the write stream's position.
                return stream.OpenRead();
            }

            public override string Name
            {
                // Every in-memory attachment reports this same fixed name.
                get { return "InMemoryAttachment"; }
            }

            public override long Length
            {
                get { return stream.Length; }
            }

            internal override object Target
            {
                get { return stream; }
            }

            public override byte[] AllBytes()
            {
                return stream.ToArray();
            }

            public override bool Exists
            {
                // True once a stream has been set, either by the byte-array constructor or by
                // Create().
                get { return stream != null; }
            }

            public override string FullName
            {
                get { throw new NotSupportedException("MemoryStream has no name."); }
            }

            public override DirectoryInfo Directory
            {
                get { throw new NotSupportedException("MemoryStream has no directory."); }
            }
        }

        internal abstract Stream Create();

        public abstract Stream OpenRead();

        public abstract string Name { get; }

        public abstract long Length { get; }

        public virtual string MimeType { get; protected set; }

        public virtual DateTime CreationTime { get; protected set; }

        internal static MultipartFile CreateTemporaryFile(Storage storage)
        {
            if (!storage.TempInMemory)
            {
                // The name is a GUID with its hyphens removed, 32 hex characters, plus ".tmp",
                // placed under TempRoot. No file exists yet; it is only created when Create() is
                // called.
                var fileName = Path.Combine(storage.TempRoot, Guid.NewGuid().ToString().Replace("-", "") + ".tmp");
                var fileInfo = new FileInfo(fileName);
                return new MultipartFileInfo(fileInfo);
            }
            else
            {
                return new MultipartInMemoryInfo();
            }
        }

        internal abstract object Target { get; }

        public static MultipartFile Create(FileInfo fileinfo) { return new MultipartFileInfo(fileinfo); }

        public static MultipartFile Create(byte[] bytes) { return new MultipartInMemoryInfo(bytes); }

        public static implicit operator FileInfo(MultipartFile file)
        {
            if (file == null) return null;

            // Converting an in-memory instance throws InvalidCastException, because only
            // MultipartFileInfo wraps a FileInfo.
            return (FileInfo) ((MultipartFileInfo) file).Target;
        }

        public static implicit operator MultipartFile(FileInfo file)
        {
            // Null converts to null in both directions.
            if (file == null) return null;
            return Create(file);
        }

        public abstract byte[] AllBytes();

        public abstract bool Exists { get; }

        public abstract string FullName { get; }

        public abstract DirectoryInfo Directory { get; }
    }

    public class MultipartMemoryStream : MemoryStream
    {
        /// <summary>
        /// MemoryStream(byte[]) wraps the given array as a fixed-size stream, so writing cannot
        /// grow it beyond that length.
        /// </summary>
        public MultipartMemoryStream(byte[] bytes) : base(bytes) {}

        public MultipartMemoryStream()
        {
        }

        public Stream OpenRead()
        {
            // ToArray copies all content whatever the current Position, so the returned stream
            // starts at the beginning.
            return new MemoryStream(ToArray());
        }
    }
}
