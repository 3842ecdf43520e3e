/*
 * Exports user1 and the long-link account to PDF, DOCX and TXT in one program session shared by
 * the class. PdfPig reads the PDFs, and Open XML reads the DOCX. The error log shows that a
 * message the first PDF converter rejects still gets a PDF. For DOCX and TXT, the tests check the
 * text and that no HTML file is left beside the output.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>One program session that exports user1 and the long-link account to PDF, DOCX and TXT.</summary>
    public class PdfDocxTxtFixture
    {
        public readonly string Home = ProgramRun.NewHome();
        public readonly string Output;

        public PdfDocxTxtFixture()
        {
            System.IO.File.WriteAllText(Path.Combine(Home, "accounts.csv"), "user1@example.com,pass1\nlong@example.com,pass5\n");
            // The jobs run in order PDF, DOCX, TXT, each into a folder named after its type.
            Output = ProgramRun.Run(Home, new[] { "set Tab1Host 127.0.0.1", "set Tab1Port 10143" }.Concat(ProgramRun.Job(Home, "PDF", "PDF"))
                .Concat(ProgramRun.Job(Home, "DOCX", "DOCX")).Concat(ProgramRun.Job(Home, "TXT", "TXT")).Append("quit").ToArray());
        }

        public string File(string type, string account, string name) => Path.Combine(Home, type, account, "INBOX", name);
    }

    public class PdfDocxTxtTests : IClassFixture<PdfDocxTxtFixture>
    {
        readonly PdfDocxTxtFixture run;
        public PdfDocxTxtTests(PdfDocxTxtFixture run) { this.run = run; }

        [Fact]
        public void APdfShowsTheMessageCarriesItsAttachmentsAndTheDemoWatermark()
        {
            using (var pdf = PdfDocument.Open(run.File("PDF", "user1@example.com", "Notes attached.pdf")))
            {
                string text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
                Assert.Contains("Carol <carol@example.net>", text);
                Assert.Contains("The notes from Friday are attached.", text);
                Assert.Contains("Demo: " + ConstantsDll.PRODUCTNAMEDEMO, text);
                // The attachment must be embedded in the PDF with its name and bytes unchanged.
                Assert.True(pdf.Advanced.TryGetEmbeddedFiles(out var files));
                Assert.Equal("notes.txt", files.Single().Name);
                Assert.Equal("Item one\nItem two\n", System.Text.Encoding.UTF8.GetString(files.Single().Bytes.ToArray()));
            }
            // The file header must announce PDF version 2.0.
            Assert.StartsWith("%PDF-2.0", System.IO.File.ReadAllText(run.File("PDF", "user1@example.com", "Notes attached.pdf")));
        }

        [Fact]
        public void APdfTheFirstConverterCannotLayOutIsWrittenByTheSecond()
        {
            using (var pdf = PdfDocument.Open(run.File("PDF", "long@example.com", "Tracking link.pdf")))
            {
                // A page of this message gets the watermark even though the PDF came from the
                // fallback converter.
                Assert.Contains("Demo: " + ConstantsDll.PRODUCTNAMEDEMO, pdf.GetPage(1).Text);
                Assert.Contains("Follow your parcel at", string.Join(" ", pdf.GetPages().Select(p => p.Text)));
            }
            string errors = ProgramRun.Log(run.Home, "MacMBoxExportError.log");
            // The first converter lays text out without breaking words, so a word wider than the
            // line makes it throw, and the error is logged.
            Assert.Contains("wider than the page", errors);
            Assert.Contains("in VC.TP80", errors);
            // "in VC.TP80" also occurs inside "in VC.TP800123", so this check rules out that the
            // first match came only from the longer text.
            Assert.DoesNotContain("in VC.TP800123", errors);
        }

        [Fact]
        public void DocxAndTxtHoldTheMessagesTextAndCountThemConverted()
        {
            // Three is one for each job, as all three formats convert all five of user1's
            // messages.
            Assert.Equal(3, run.Output.Split("user1@example.com: 5 converted, 0 failed").Length - 1);
            using (var docx = WordprocessingDocument.Open(run.File("DOCX", "user1@example.com", "Quarterly report.docx"), false))
                Assert.Contains("Sales grew by 12%.", docx.MainDocumentPart.Document.Body.InnerText);
            // The HTML file that the conversion goes through must not be left beside the DOCX or
            // TXT output.
            Assert.False(System.IO.File.Exists(run.File("DOCX", "user1@example.com", "Quarterly report.html")));
            string text = System.IO.File.ReadAllText(run.File("TXT", "user1@example.com", "Welcome aboard.txt"));
            Assert.Contains("Subject: Welcome aboard", text);
            Assert.Contains("Hello and welcome to the team.", text);
            Assert.False(System.IO.File.Exists(run.File("TXT", "user1@example.com", "Welcome aboard.html")));
        }
    }
}
