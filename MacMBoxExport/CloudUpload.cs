using System;
using System.Collections.Generic;
using System.IO;
using Dropbox.Api;
using Google.Apis.Drive.v3;
using Google.Apis.Services;

namespace MacMBoxExport
{
    /// <summary>Uploads every file of the finished export to Dropbox, keeping its folder structure.</summary>
    public static class DropBoxImplDll
    {
        /// <summary>The export's folder; it goes to the Dropbox folder of its own name.</summary>
        public static string LocalFolder;
        /// <summary>The token the Dropbox sign-in gave.</summary>
        public static string AccessToken;

        public static void StartDropBoxSaving()
        {
            // A failure stops the remaining uploads, and files already sent stay in Dropbox. The
            // count is logged only when every file went up.
            try
            {
                int count = 0;
                // TrimEnd makes a trailing slash harmless: "/x/Export/" and "/x/Export" both give
                // the root "/Export".
                string root = "/" + Path.GetFileName(LocalFolder.TrimEnd('/'));
                using (var client = new DropboxClient(AccessToken))
                {
                    foreach (string file in Directory.EnumerateFiles(LocalFolder, "*", SearchOption.AllDirectories))
                    {
                        using (var stream = File.OpenRead(file))
                            client.Files.UploadAsync(root + "/" + Path.GetRelativePath(LocalFolder, file), body: stream).Wait();
                        count++;
                    }
                }
                LogDll.WriteLog("Uploaded to Dropbox : " + count + " file(s) to " + root);
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in DBI.SDS01");
                LogDll.WriteLog("Upload to Dropbox failed");
            }
        }
    }

    /// <summary>Uploads every file of the finished export to Google Drive, one Drive folder a folder.</summary>
    public static class GoogleDriveAPIV3Dll
    {
        /// <summary>The export's folder; it goes to the Drive folder of its own name.</summary>
        public static string LocalFolder;
        const string FolderType = "application/vnd.google-apps.folder";

        public static void upload()
        {
            try
            {
                using (var service = new DriveService(new BaseClientService.Initializer { ApplicationName = "MacMBoxExport" }))
                {
                    // A new root folder is created on every run. Drive allows several folders with
                    // one name, so a repeated export adds another folder rather than merging.
                    string rootId = service.Files.Create(new Google.Apis.Drive.v3.Data.File { Name = Path.GetFileName(LocalFolder.TrimEnd('/')), MimeType = FolderType }).Execute().Id;
                    int count = UploadFolder(service, LocalFolder, rootId);
                    LogDll.WriteLog("Uploaded to Google Drive : " + count + " file(s)");
                }
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in GDA.U01");
                LogDll.WriteLog("Upload to Google Drive failed");
            }
        }

        /// <summary>
        /// Sends this folder's files first, then creates each subfolder under folderId and fills
        /// it. Returns the number of files sent, subfolders included.
        /// </summary>
        static int UploadFolder(DriveService service, string folder, string folderId)
        {
            int count = 0;
            foreach (string file in Directory.GetFiles(folder))
            {
                var body = new Google.Apis.Drive.v3.Data.File { Name = Path.GetFileName(file), Parents = new List<string> { folderId } };
                using (var stream = File.OpenRead(file))
                    service.Files.Create(body, stream, "application/octet-stream").Upload();
                count++;
            }
            foreach (string sub in Directory.GetDirectories(folder))
            {
                var body = new Google.Apis.Drive.v3.Data.File { Name = Path.GetFileName(sub), MimeType = FolderType, Parents = new List<string> { folderId } };
                count += UploadFolder(service, sub, service.Files.Create(body).Execute().Id);
            }
            return count;
        }
    }
}
