// Stand-in for the MailBee.NET IMAP client and MIME message: only the members the program calls,
// handing on to MailKit and MimeKit.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MailMessage(MimeKit.MimeMessage message) { Message = message; }
        internal MimeKit.MimeMessage Message { get; }
        public void SaveMessage(Stream stream) => Message.WriteTo(stream);
    }
}

namespace MailBee.ImapMail
{
    public class Folder
    {
        public string Name { get; internal set; }
    }

    public class Imap
    {
        readonly ImapClient client = new ImapClient();
        IMailFolder selected;

        public void Connect(string host, int port) => client.Connect(host, port, SecureSocketOptions.None);
        public void Login(string user, string password) => client.Authenticate(user, password);

        /// <summary>Every folder of the account that can hold messages, by full name.</summary>
        public List<Folder> DownloadFolders()
        {
            var folders = new List<Folder>();
            AddFolders(client.GetFolder(client.PersonalNamespaces[0]), folders);
            return folders;
        }

        static void AddFolders(IMailFolder parent, List<Folder> folders)
        {
            foreach (var folder in parent.GetSubfolders(false))
            {
                if (!folder.Attributes.HasFlag(FolderAttributes.NoSelect))
                    folders.Add(new Folder { Name = folder.FullName });
                AddFolders(folder, folders);
            }
        }

        public void SelectFolder(string name)
        {
            selected = client.GetFolder(name);
            selected.Open(FolderAccess.ReadWrite);
        }

        public int MessageCount => selected.Count;
        public long UidNext => selected.UidNext?.Id ?? 0;
        public long UidValidity => selected.UidValidity;

        /// <summary>The message at a 1-based sequence number; markAsRead sets its \Seen flag.</summary>
        public Mime.MailMessage DownloadEntireMessage(int index, bool markAsRead)
        {
            var message = selected.GetMessage(index - 1);
            if (markAsRead)
                selected.AddFlags(index - 1, MessageFlags.Seen, true);
            return new Mime.MailMessage(message);
        }

        public void Disconnect() => client.Disconnect(true);
    }
}
