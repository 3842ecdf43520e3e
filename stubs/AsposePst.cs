// Stand-in for Aspose.Email's Outlook PST store. No served package writes the PST format, so this is a
// plain container instead: a zip archive at the .pst path with one folder an Outlook folder, each
// message in it an .eml file, so that what was stored can be read back.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        readonly ZipArchive archive;

        PersonalStorage(ZipArchive archive)
        {
            this.archive = archive;
            RootFolder = new FolderInfo(archive, "");
        }

        /// <summary>A new store; an existing file is refused.</summary>
        public static PersonalStorage Create(string path, FileFormatVersion version) => new PersonalStorage(new ZipArchive(new FileStream(path, FileMode.CreateNew), ZipArchiveMode.Update));

        /// <summary>The existing store at path, to read and add to.</summary>
        public static PersonalStorage FromFile(string path) => new PersonalStorage(ZipFile.Open(path, ZipArchiveMode.Update));

        public FolderInfo RootFolder { get; }

        public void Dispose() => archive.Dispose();
    }

    public class FolderInfo
    {
        readonly ZipArchive archive;
        readonly string path;
        int count;

        internal FolderInfo(ZipArchive archive, string path)
        {
            this.archive = archive; this.path = path;
        }

        public FolderInfo AddSubFolder(string name)
        {
            var folder = new FolderInfo(archive, path + name + "/");
            lock (archive) archive.CreateEntry(folder.path);
            return folder;
        }

        /// <summary>The subfolder of that name, its messages counted, or null when there is none.</summary>
        public FolderInfo GetSubFolder(string name)
        {
            var folder = new FolderInfo(archive, path + name + "/");
            lock (archive)
            {
                if (archive.GetEntry(folder.path) == null)
                    return null;
                folder.count = archive.Entries.Count(e => e.FullName.StartsWith(folder.path) && e.FullName.EndsWith(".eml") && e.FullName.IndexOf('/', folder.path.Length) < 0);
            }
            return folder;
        }

        public void AddMessage(Mapi.MapiMessage message)
        {
            lock (archive)
            {
                using (var stream = archive.CreateEntry(path + (++count) + ".eml").Open())
                    message.Message.Save(stream, SaveOptions.DefaultEml);
            }
        }
    }
}
