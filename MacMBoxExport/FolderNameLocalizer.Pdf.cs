using System;
using System.IO;
using System.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Words;
using Aspose.Words.Loading;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace MacMBoxExport
{
    /// <summary>The writers of the PDF, DOCX and TXT export types.</summary>
    public partial class FolderNameLocalizer
    {
        /// <summary>
        /// The PDF's path in the folder, and this folder's working place in the temp folder: the
        /// intermediate HTML file and the folder for the message's attachments (imagesFolder).
        /// </summary>
        public void GetPdfPaths(ref string imagesFolder, ref string htmlPath, string savingName, string dfp, string folder, ref string pdfPath, int index)
        {
            string work = Path.Combine(Path.GetTempPath(), "MacMBoxExport-" + Environment.ProcessId, index.ToString());
            imagesFolder = Path.Combine(work, "attachments");
            Directory.CreateDirectory(imagesFolder);
            htmlPath = Path.Combine(work, "message.html");
            pdfPath = UniquePath(dfp, folder, savingName, 0, ".pdf");
        }

        /// <summary>
        /// Saves the message's attachments into imagesFolder and names them in hi (empty when it
        /// has none); newBody is the HTML that the PDF is made from.
        /// </summary>
        public void SavePdfAttachments(string imagesFolder, MapiMessage mapiMessage, ref string hi, MailMessage message, string path, ref string newBody)
        {
            hi = string.Join(", ", message.Attachments.Select(a => Path.GetFileName(SaveAttachment(a, imagesFolder))));
            newBody = File.ReadAllText(path);
        }

        /// <summary>Adds each image of imagesFolder to the PDF on a page of its own.</summary>
        public void AddImagesToPdf(string pdfPath, string imagesFolder)
        {
            string[] images = Directory.GetFiles(imagesFolder).Where(f => new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }.Contains(Path.GetExtension(f).ToLowerInvariant())).ToArray();
            if (images.Length == 0)
                return;
            RewritePdf(pdfPath, (pdf, document) =>
            {
                foreach (string image in images)
                    document.Add(new Image(iText.IO.Image.ImageDataFactory.Create(image)));
            });
        }

        /// <summary>Marks every page of the demo edition's PDF.</summary>
        public void WaterMarkPdf(string pdfPath)
        {
            RewritePdf(pdfPath, (pdf, document) =>
            {
                for (int page = 1; page <= pdf.GetNumberOfPages(); page++)
                    document.ShowTextAligned(new Paragraph("Demo: " + ConstantsDll.PRODUCTNAMEDEMO), 297, 421, page, TextAlignment.CENTER, VerticalAlignment.MIDDLE, 0.785f);
            });
        }

        /// <summary>Opens the PDF, lets change change it, and writes it back in its place.</summary>
        static void RewritePdf(string pdfPath, Action<iText.Kernel.Pdf.PdfDocument, iText.Layout.Document> change)
        {
            string temp = pdfPath + ".tmp";
            var pdf = new iText.Kernel.Pdf.PdfDocument(new iText.Kernel.Pdf.PdfReader(pdfPath), new iText.Kernel.Pdf.PdfWriter(temp, new iText.Kernel.Pdf.WriterProperties()));
            var document = new iText.Layout.Document(pdf);
            change(pdf, document);
            document.Close();
            File.Delete(pdfPath);
            File.Move(temp, pdfPath);
        }

        public void GetDocxPath(ref string name, string path)
        {
            name = Path.ChangeExtension(path, ".docx");
        }

        /// <summary>The HTML file (htmlPath) as DOCX at name, its attachments into path1; 0 when it worked.</summary>
        public int SaveAsDocx(MapiMessage mapiMessage, string path1, MailMessage message, string htmlPath, string name)
        {
            return Convert(mapiMessage, path1, message, htmlPath, name, SaveFormat.Docx);
        }

        public void GetTxtPath(ref string name, string path)
        {
            name = Path.ChangeExtension(path, ".txt");
        }

        /// <summary>The HTML file (htmlPath) as text at name, its attachments into path1; 0 when it worked.</summary>
        public int SaveAsTxt(MapiMessage mapiMessage, string path1, MailMessage message, string htmlPath, string name)
        {
            return Convert(mapiMessage, path1, message, htmlPath, name, SaveFormat.Text);
        }

        int Convert(MapiMessage mapiMessage, string path1, MailMessage message, string htmlPath, string name, SaveFormat format)
        {
            try
            {
                using (var html = File.OpenRead(htmlPath))
                    new Document(html, new HtmlLoadOptions { ResourceLoadingCallback = new HTMLCallBack() }).Save(name, format);
                SaveHtmlAttachments(htmlPath, mapiMessage, message, path1);
                return 0;
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ex) + " in FNL.CV01");
                return 1;
            }
        }
    }
}
