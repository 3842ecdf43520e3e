// Stand-in for iText (html2pdf, kernel, layout): only the members the program calls, handing on to
// PDFsharp. The HTML's text is laid out on pages; an existing PDF is rewritten with embedded files,
// text shown at a place, images on pages of their own, and its PDF version.
using System;
using System.Collections.Generic;
using System.IO;
using HtmlAgilityPack;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;

namespace iText.Html2pdf
{
    public class ConverterProperties { }

    public static class HtmlConverter
    {
        /// <summary>Writes the HTML's text as a PDF and closes the PDF stream, as iText does.</summary>
        public static void ConvertToPdf(Stream html, Stream pdf, ConverterProperties properties)
        {
            var document = new HtmlDocument();
            document.Load(html);
            using (pdf)
                Stubs.TextPdf.Write(Stubs.TextPdf.Paragraphs(document), pdf, false);
        }
    }
}

namespace iText.Kernel.Pdf
{
    public enum PdfVersion { PDF_2_0 }

    public class WriterProperties
    {
        internal int Version;
        public WriterProperties SetPdfVersion(PdfVersion version) { Version = 20; return this; }
    }

    public class PdfReader
    {
        internal readonly string Path;
        public PdfReader(string path) { Path = path; }
    }

    public class PdfWriter
    {
        internal readonly string Path;
        internal readonly WriterProperties Properties;
        public PdfWriter(string path, WriterProperties properties) { Path = path; Properties = properties; }
    }

    /// <summary>The reader's PDF, changed in memory and written to the writer's path on Close.</summary>
    public class PdfDocument
    {
        internal readonly PdfSharp.Pdf.PdfDocument Pdf;
        readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            Stubs.TextPdf.UseDejaVu();
            Pdf = PdfSharp.Pdf.IO.PdfReader.Open(reader.Path, PdfDocumentOpenMode.Modify);
            this.writer = writer;
        }

        public int GetNumberOfPages() => Pdf.PageCount;

        public void AddFileAttachment(string name, Filespec.PdfFileSpec spec) => Pdf.AddEmbeddedFile(name, new MemoryStream(spec.Bytes));

        public void Close()
        {
            if (writer.Properties.Version > 0)
                Pdf.Version = writer.Properties.Version;
            Pdf.Save(writer.Path);
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        internal byte[] Bytes;

        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument document, byte[] bytes, string description, string name, object mimeType, object parameters, object relationship)
            => new PdfFileSpec { Bytes = bytes };
    }
}

namespace iText.IO.Image
{
    public class ImageData
    {
        internal string Path;
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(string path) => new ImageData { Path = path };
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { CENTER }
    public enum VerticalAlignment { MIDDLE }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        public Paragraph(string text) { Text = text; }
    }

    public class Image
    {
        internal readonly IO.Image.ImageData Data;
        public Image(IO.Image.ImageData data) { Data = data; }
    }
}

namespace iText.Layout
{
    public class Document
    {
        readonly Kernel.Pdf.PdfDocument document;
        public Document(Kernel.Pdf.PdfDocument document) { this.document = document; }

        /// <summary>Shows the text centred at (x, y) of the page (1 is the first), turned by the angle in radians.</summary>
        public Document ShowTextAligned(Element.Paragraph paragraph, float x, float y, int pageNumber, Properties.TextAlignment alignment, Properties.VerticalAlignment verticalAlignment, float angle)
        {
            var page = document.Pdf.Pages[pageNumber - 1];
            using (var graphics = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                graphics.RotateAtTransform(-angle * 180 / Math.PI, new XPoint(x, page.Height.Point - y));
                graphics.DrawString(paragraph.Text, new XFont("DejaVu Sans", 36), new XSolidBrush(XColor.FromArgb(96, 200, 0, 0)),
                    new XPoint(x, page.Height.Point - y), XStringFormats.Center);
            }
            return this;
        }

        /// <summary>Adds the image on a page of its own, scaled to fit.</summary>
        public Document Add(Element.Image image)
        {
            var page = document.Pdf.AddPage();
            using (var picture = XImage.FromFile(image.Data.Path))
            using (var graphics = XGraphics.FromPdfPage(page))
            {
                double scale = Math.Min(1, Math.Min((page.Width.Point - 100) / picture.PointWidth, (page.Height.Point - 100) / picture.PointHeight));
                graphics.DrawImage(picture, 50, 50, picture.PointWidth * scale, picture.PointHeight * scale);
            }
            return this;
        }

        public void Close() => document.Close();
    }
}
