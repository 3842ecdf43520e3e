// Stand-in for Aspose.Email's Outlook PST store. No served package writes the PST format, so this is a
// plain container instead: a zip archive at the .pst path with one folder an Outlook folder, each
// message in it an .eml file, so that what was stored can be read back.
using System;
using System.IO;
using System.IO.Compression;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        readonly ZipArchive archive;

        PersonalStorage(string path)
        {
            archive = ZipFile.Open(path, ZipArchiveMode.Create);
            RootFolder = new FolderInfo(archive, "");
        }

        public static PersonalStorage Create(string path, FileFormatVersion version) => new PersonalStorage(path);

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
