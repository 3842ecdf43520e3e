// Stand-ins for the Dropbox.Api and Google Drive v3 clients: each stores what it receives under a
// local folder standing in for the cloud account, named by a setting (MBX_DROPBOX_DIR,
// MBX_GDRIVE_DIR; by default under the temp folder). The sign-in they would need is not asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Dropbox.Api
{
    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken) { }
        public Files.FilesUserRoutes Files { get; } = new Files.FilesUserRoutes();
        public void Dispose() { }
    }
}

namespace Dropbox.Api.Files
{
    public class FileMetadata
    {
        public string PathDisplay { get; internal set; }
    }

    public class FilesUserRoutes
    {
        static string Root => Environment.GetEnvironmentVariable("MBX_DROPBOX_DIR") ?? Path.Combine(Path.GetTempPath(), "dropbox");

        /// <summary>Stores the body at the Dropbox path ("/a/b.eml"), making its folders.</summary>
        public async Task<FileMetadata> UploadAsync(string path, Stream body)
        {
            string target = Path.Combine(Root, path.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            using (var file = File.Create(target))
                await body.CopyToAsync(file);
            return new FileMetadata { PathDisplay = path };
        }
    }
}

namespace Google.Apis.Services
{
    public class BaseClientService
    {
        public class Initializer
        {
            public string ApplicationName { get; set; }
        }
    }
}

namespace Google.Apis.Drive.v3.Data
{
    public class File
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MimeType { get; set; }
        public IList<string> Parents { get; set; }
    }
}

namespace Google.Apis.Drive.v3
{
    /// <summary>A drive whose file ids are their paths under the stand-in folder.</summary>
    public class DriveService : IDisposable
    {
        public DriveService(Services.BaseClientService.Initializer initializer) { }
        public FilesResource Files { get; } = new FilesResource();
        public void Dispose() { }

        public class FilesResource
        {
            internal static string Root => Environment.GetEnvironmentVariable("MBX_GDRIVE_DIR") ?? Path.Combine(Path.GetTempPath(), "gdrive");

            public CreateRequest Create(Data.File body) => new CreateRequest(body, null);
            public CreateRequest Create(Data.File body, Stream stream, string contentType) => new CreateRequest(body, stream);

            public class CreateRequest
            {
                readonly Data.File body;
                readonly Stream stream;
                internal CreateRequest(Data.File body, Stream stream) { this.body = body; this.stream = stream; }
                public Data.File ResponseBody { get; private set; }

                /// <summary>Makes the folder the body describes and gives it back with its id.</summary>
                public Data.File Execute()
                {
                    Upload();
                    return ResponseBody;
                }

                /// <summary>Stores the file (or makes the folder) in its first parent, or at the root.</summary>
                public void Upload()
                {
                    string id = Path.Combine(body.Parents?.Count > 0 ? body.Parents[0] : "", body.Name);
                    string target = Path.Combine(Root, id);
                    if (body.MimeType == "application/vnd.google-apps.folder")
                        Directory.CreateDirectory(target);
                    else
                        using (var file = System.IO.File.Create(target))
                            stream.CopyTo(file);
                    ResponseBody = new Data.File { Id = id, Name = body.Name, MimeType = body.MimeType, Parents = body.Parents };
                }
            }
        }
    }
}
