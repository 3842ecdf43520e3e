// Stand-ins for the outside libraries whose work later issues deliver: Aspose.Words and iText. Until then their members throw.
using System;
using System.Collections.Generic;
using System.IO;

namespace Aspose.Words
{
    public enum SaveFormat { Pdf, Docx, Text }

    public class Document
    {
        public Document(Stream stream, Loading.HtmlLoadOptions options) => throw new NotImplementedException();
        public Loading.IResourceLoadingCallback ResourceLoadingCallback { get; set; }
        public void Save(string path, SaveFormat format) => throw new NotImplementedException();
    }
}

namespace Aspose.Words.Loading
{
    public interface IResourceLoadingCallback { }

    public class HtmlLoadOptions
    {
        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }
    }
}

namespace iText.Html2pdf
{
    public class ConverterProperties { }

    public static class HtmlConverter
    {
        public static void ConvertToPdf(Stream html, Stream pdf, ConverterProperties properties) => throw new NotImplementedException();
    }
}

namespace iText.Kernel.Pdf
{
    public enum PdfVersion { PDF_2_0 }

    public class WriterProperties
    {
        public WriterProperties SetPdfVersion(PdfVersion version) => this;
    }

    public class PdfReader
    {
        public PdfReader(string path) => throw new NotImplementedException();
    }

    public class PdfWriter
    {
        public PdfWriter(string path, WriterProperties properties) => throw new NotImplementedException();
    }

    public class PdfDocument
    {
        public PdfDocument(PdfReader reader, PdfWriter writer) => throw new NotImplementedException();
        public void AddFileAttachment(string name, Filespec.PdfFileSpec spec) => throw new NotImplementedException();
        public void Close() => throw new NotImplementedException();
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument document, byte[] bytes, string description, string name, object mimeType, object parameters, object relationship)
            => throw new NotImplementedException();
    }
}

namespace iText.Layout
{
    public class Document
    {
        public Document(Kernel.Pdf.PdfDocument document) { }
    }
}
