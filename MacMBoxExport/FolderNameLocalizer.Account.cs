using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailBee.ImapMail;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    /// <summary>
    /// The export's helpers on the one shared object (Constants.class1Obj): the per-folder lists of
    /// the account being exported, the edition, the source login and the file names.
    /// </summary>
    public partial class FolderNameLocalizer
    {
        // One entry per folder of the account, at the folder's index.
        public List<string> inputListFin = new List<string>();
        public List<int> TotEMailsPerFolderCountList = new List<int>();
        public List<int> ConvertedEMailsPerFolderCountList = new List<int>();
        public List<int> FailedEMailsPerFolderCountList = new List<int>();
        public List<string> ExportedStatusList = new List<string>();
        public List<object> inputListFinMBOXFileInfo = new List<object>();
        public List<object> inputListFinTBFileInfo = new List<object>();
        public List<FolderInfo> inputListFinPSTFolderInfo = new List<FolderInfo>();
        public List<string> inputListFinCSVFolderInfo = new List<string>();
        public List<string> inputListFinCSVAttFolderInfo = new List<string>();
        public List<string> inputListFinOLMFolderInfo = new List<string>();

        /// <summary>Sets the lists for a new account: its folders, each with zero counts and no outputs.</summary>
        public void StartAccount(List<string> folders)
        {
            inputListFin = folders;
            TotEMailsPerFolderCountList = folders.Select(f => 0).ToList();
            ConvertedEMailsPerFolderCountList = folders.Select(f => 0).ToList();
            FailedEMailsPerFolderCountList = folders.Select(f => 0).ToList();
            ExportedStatusList = folders.Select(f => "").ToList();
            inputListFinMBOXFileInfo = folders.Select(f => (object)null).ToList();
            inputListFinTBFileInfo = folders.Select(f => (object)null).ToList();
            inputListFinPSTFolderInfo = folders.Select(f => (FolderInfo)null).ToList();
            inputListFinCSVFolderInfo = folders.Select(f => "").ToList();
            inputListFinCSVAttFolderInfo = folders.Select(f => "").ToList();
            inputListFinOLMFolderInfo = folders.Select(f => "").ToList();
        }

        /// <summary>
        /// The product type that activation writes into the program's config file as
        /// "ProductType=..."; with no file or no entry, the demo (ConstantsDll.TWOFIVE).
        /// </summary>
        public string ReadEntryFromConfigFile()
        {
            string path = Path.Combine(Constants.AppFolder, "MacMBoxExport.config");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                    if (line.StartsWith("ProductType="))
                        return line.Substring("ProductType=".Length).Trim();
            }
            return ConstantsDll.TWOFIVE;
        }

        /// <summary>Logs in to the source server; throws when it can't connect or the account is refused.</summary>
        public void Tab1NextThread_LoginForLib2(ref Imap imap, string email, string password, string host, int port, int source)
        {
            imap = new Imap();
            imap.Connect(host, port);
            imap.Login(email, password);
        }

        /// <summary>The naming conventions, at their SelectedNamingCon.</summary>
        public static readonly string[] NamingConventions = { "Subject", "Date + Subject", "From + Subject", "Date + From + Subject" };

        /// <summary>
        /// A file name for the message by the naming convention (NamingConventions), its parts
        /// joined by ConstantsDll.NINE; the count stands for a missing subject. Characters a file
        /// name can't hold become "_".
        /// </summary>
        public string GetSavingName(Aspose.Email.Mapi.MapiMessage mapiMessage, Aspose.Email.MailMessage mailMessage, int count, int namingConvention)
        {
            string name = string.IsNullOrWhiteSpace(mailMessage.Subject) ? count.ToString() : mailMessage.Subject;
            if (namingConvention == 2 || namingConvention == 3)
                name = mailMessage.From.Address + ConstantsDll.NINE + name;
            if (namingConvention == 1 || namingConvention == 3)
                name = mailMessage.Date.ToString("yyyy-MM-dd") + ConstantsDll.NINE + name;
            foreach (char bad in Path.GetInvalidFileNameChars().Concat(new[] { ':', '\\', '*', '?', '"', '<', '>', '|' }))
                name = name.Replace(bad, '_');
            return name.Trim();
        }

        /// <summary>Whether the IMAP destinations take the message: at most 25 MB.</summary>
        public bool FitsImapSizeLimit(Aspose.Email.MailMessage message)
        {
            return MessageSize(message) <= 25 * 1024 * 1024;
        }
    }
}
