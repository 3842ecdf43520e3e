// Stand-in for Aspose.Words: an HTML document read with HtmlAgilityPack, the resource callback asked
// for each resource it references, and saved as PDF (as the iText stand-in lays it out), DOCX
// (DocumentFormat.OpenXml) or plain text.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using HtmlAgilityPack;

namespace Aspose.Words
{
    public enum SaveFormat { Pdf, Docx, Text }

    public class Document
    {
        readonly List<string> paragraphs;

        public Document(Stream stream, Loading.HtmlLoadOptions options)
        {
            var html = new HtmlDocument();
            html.Load(stream);
            ResourceLoadingCallback = options.ResourceLoadingCallback;
            foreach (var node in html.DocumentNode.Descendants().Where(n => n.Name == "img" || n.Name == "link"))
            {
                string uri = node.GetAttributeValue(node.Name == "img" ? "src" : "href", "");
                if (uri.Length > 0)
                    ResourceLoadingCallback?.ResourceLoading(new Loading.ResourceLoadingArgs(uri, node.Name == "img" ? Loading.ResourceType.Image : Loading.ResourceType.CssStyleSheet));
            }
            paragraphs = Stubs.TextPdf.Paragraphs(html);
        }

        public Loading.IResourceLoadingCallback ResourceLoadingCallback { get; set; }

        public void Save(string path, SaveFormat format)
        {
            if (format == SaveFormat.Text)
                File.WriteAllLines(path, paragraphs);
            else if (format == SaveFormat.Pdf)
                using (var pdf = File.Create(path))
                    Stubs.TextPdf.Write(paragraphs, pdf, true);
            else
                using (var docx = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    docx.AddMainDocumentPart().Document = new DocumentFormat.OpenXml.Wordprocessing.Document(
                        new Body(paragraphs.Select(p => new Paragraph(new Run(new Text(p) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })))));
                }
        }
    }
}

namespace Aspose.Words.Loading
{
    public enum ResourceType { Image, CssStyleSheet }
    public enum ResourceLoadingAction { Default, Skip, UserProvided }

    public class ResourceLoadingArgs
    {
        internal ResourceLoadingArgs(string uri, ResourceType type) { OriginalUri = uri; ResourceType = type; }
        public string OriginalUri { get; }
        public ResourceType ResourceType { get; }
    }

    public interface IResourceLoadingCallback
    {
        ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args);
    }

    public class HtmlLoadOptions
    {
        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }
    }
}
