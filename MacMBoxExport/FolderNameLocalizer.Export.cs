using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    /// <summary>
    /// The writers of the file export types: MSG, HTML, MHT, CSV and OLM, with the filters that
    /// decide which messages are exported.
    /// </summary>
    public partial class FolderNameLocalizer
    {
        /// <summary>The header row of a folder's CSV file.</summary>
        public string strContentsDll = "\"Subject\",\"From\",\"To\",\"Cc\",\"Date\",\"Body\",\"Attachments\"";

        /// <summary>
        /// DFP/folder/name + extension; when taken, the count and then a number are added after
        /// ConstantsDll.NINE. A path over 250 characters is cut before its extension.
        /// </summary>
        static string UniquePath(string dfp, string folder, string name, int count, string extension)
        {
            string stem = dfp + ConstantsDll.TEN + folder + ConstantsDll.TEN + name;
            if (stem.Length + extension.Length > 250)
                stem = stem.Substring(0, 250 - extension.Length);
            string path = stem + extension;
            for (int n = 0; File.Exists(path); n++)
                path = stem + ConstantsDll.NINE + (n == 0 ? count.ToString() : count + ConstantsDll.NINE + n) + extension;
            return path;
        }

        /// <summary>The message's size in bytes, as EML.</summary>
        static long MessageSize(MailMessage message)
        {
            using (var stream = new MemoryStream())
            {
                message.Save(stream, SaveOptions.DefaultEml);
                return stream.Length;
            }
        }

        /// <summary>A free file name in the folder, for an attachment saved beside a message.</summary>
        static string SaveAttachment(Attachment attachment, string folder)
        {
            Directory.CreateDirectory(folder);
            string name = string.IsNullOrWhiteSpace(attachment.Name) ? "attachment" : Path.GetFileName(attachment.Name);
            string path = Path.Combine(folder, name);
            for (int n = 1; File.Exists(path); n++)
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + ConstantsDll.NINE + n + Path.GetExtension(name));
            attachment.ContentStream.Position = 0;
            using (var file = File.Create(path))
                attachment.ContentStream.CopyTo(file);
            return path;
        }

        public void GetMsgPath(ref string path, string dfp, string folder, string savingName, int count)
        {
            path = UniquePath(dfp, folder, savingName, count, ".msg");
        }

        public void SaveAsMsg(ref MailMessage message, string path)
        {
            message.Save(path, SaveOptions.DefaultMsg);
        }

        public void GetMhtPath(ref string path, string dfp, string savingName, string folder, int count)
        {
            path = UniquePath(dfp, folder, savingName, count, ".mht");
        }

        public void SaveAsMht(MailMessage message, string path)
        {
            message.Save(path, SaveOptions.DefaultMhtml);
        }

        /// <summary>The HTML file's path, and beside it (path1) the folder for its attachments.</summary>
        public void GetHtmlPaths(ref string path1, ref string path, string dfp, string savingName, string folder, int count)
        {
            path = UniquePath(dfp, folder, savingName, count, ".html");
            path1 = path.Substring(0, path.Length - ".html".Length) + "_attachments";
        }

        public void SaveAsHtml(MailMessage message, string path)
        {
            message.Save(path, SaveOptions.DefaultHtml);
        }

        /// <summary>Saves the message's attachments into the folder beside its HTML file (path1).</summary>
        public void SaveHtmlAttachments(string htmlPath, MapiMessage mapiMessage, MailMessage message, string path1)
        {
            foreach (Attachment attachment in message.Attachments)
                SaveAttachment(attachment, path1);
        }

        /// <summary>One CSV row of the message in the columns of strContentsDll; its attachments go into the folder.</summary>
        public string GetCSVStringFromEmail(MapiMessage mapiMessage, MailMessage message, string attachmentFolder)
        {
            string attachments = string.Join(";", message.Attachments.Select(a => Path.GetFileName(SaveAttachment(a, attachmentFolder))));
            string body = message.Body.Length > 0 ? message.Body : message.HtmlBody;
            return string.Join(",", new[] { message.Subject, message.From.ToString(), message.To, message.CC, message.Date.ToString("yyyy-MM-dd HH:mm:ss"), body, attachments }
                .Select(field => "\"" + field.Replace("\"", "\"\"") + "\""));
        }

        /// <summary>
        /// Writes the message as an Outlook for Mac archive item (XML) to file; its attachments go
        /// into the folder's com.microsoft.__Attachments, named by their place in the archive.
        /// </summary>
        public void CreateXMLFile(MailMessage message, MapiMessage mapiMessage, string file, string folder, string dfp)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var xml = XmlWriter.Create(file, settings))
            {
                xml.WriteStartElement("emails");
                xml.WriteStartElement("email");
                xml.WriteElementString("OPFMessageCopySubject", message.Subject);
                xml.WriteStartElement("OPFMessageCopySenderAddress");
                xml.WriteStartElement("emailAddress");
                xml.WriteAttributeString("OPFContactEmailAddressAddress", message.From.Address);
                xml.WriteAttributeString("OPFContactEmailAddressName", message.From.DisplayName ?? "");
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteElementString("OPFMessageCopyToAddresses", message.To);
                xml.WriteElementString("OPFMessageCopyCCAddresses", message.CC);
                xml.WriteElementString("OPFMessageCopySentTime", message.Date.ToString("yyyy-MM-ddTHH:mm:ss"));
                xml.WriteElementString("OPFMessageCopyBody", message.Body);
                xml.WriteElementString("OPFMessageCopyHTMLBody", message.HtmlBody);
                xml.WriteStartElement("OPFMessageCopyAttachmentList");
                foreach (Attachment attachment in message.Attachments)
                {
                    string saved = SaveAttachment(attachment, Path.Combine(folder, "com.microsoft.__Attachments"));
                    xml.WriteStartElement("messageAttachment");
                    xml.WriteAttributeString("OPFAttachmentName", attachment.Name);
                    xml.WriteAttributeString("OPFAttachmentContentType", attachment.ContentType);
                    xml.WriteAttributeString("OPFAttachmentURL", saved.Substring(saved.IndexOf(ConstantsDll.TEN + "Local" + ConstantsDll.TEN) + 1));
                    xml.WriteEndElement();
                }
                xml.WriteEndDocument();
            }
        }

        /// <summary>Zips the folder's "Local" tree into the .olm archive.</summary>
        public void CreateOLMFile(string folder, string olmPath)
        {
            ZipFile.CreateFromDirectory(Path.Combine(folder, "Local"), olmPath, CompressionLevel.Optimal, true);
        }

        /// <summary>
        /// Whether the message passes the filters that are on, each named with its window check box:
        /// byDate (T3C11) sent between the two dates, whole days; bySender (T3C12) the sender holds
        /// the text; bySubject (T3C13) the subject holds the subject text; byMinSize (T3C14) at
        /// least the size, byMaxSize (T3C15) at most the size (sizeUnit 0 KB, 1 MB); byAttachments
        /// (T3C16) has attachments; notBySender (T3C17) the sender does not hold the text;
        /// notBySubject (T3C18) the subject does not hold the subject text. Texts are compared
        /// ignoring case. A message left out is counted in FilteredCount.
        /// </summary>
        public bool CheckMessageSave(MailMessage message, bool byDate, DateTime from, DateTime to, bool bySender, string sender, bool bySubject, bool byMinSize, bool byMaxSize, bool byAttachments, bool notBySender, bool notBySubject, string subject, double size, int sizeUnit)
        {
            bool senderHas = message.From.ToString().IndexOf(sender, StringComparison.OrdinalIgnoreCase) >= 0;
            bool subjectHas = message.Subject.IndexOf(subject, StringComparison.OrdinalIgnoreCase) >= 0;
            long bytes = byMinSize || byMaxSize ? MessageSize(message) : 0;
            double limit = size * (sizeUnit == 1 ? 1024 * 1024 : 1024);
            bool save = (!byDate || (message.Date.Date >= from.Date && message.Date.Date <= to.Date))
                && (!bySender || senderHas) && (!notBySender || !senderHas)
                && (!bySubject || subjectHas) && (!notBySubject || !subjectHas)
                && (!byMinSize || bytes >= limit) && (!byMaxSize || bytes <= limit)
                && (!byAttachments || message.Attachments.Count > 0);
            if (!save)
                FilteredCount++;
            return save;
        }

        /// <summary>The messages that CheckMessageSave left out since the caller last reset it.</summary>
        public int FilteredCount;
    }
}
