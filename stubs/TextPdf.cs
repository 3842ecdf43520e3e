// Shared by the iText and Aspose.Words stand-ins: the text of an HTML page (HtmlAgilityPack) and that
// text laid out on PDF pages (PDFsharp) with the DejaVu fonts of Debian's fonts-dejavu-core.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using HtmlAgilityPack;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Stubs
{
    /// <summary>
    /// Turns an HTML page into PDF text. Paragraphs walks the node tree, skips script, style and
    /// head, and collapses whitespace except directly under pre. It puts a newline before and after
    /// each block element and a space after each child of a tr, then keeps the trimmed non-empty
    /// lines. Write sets those lines in 10-point DejaVu Sans, 14 points apart, inside 50-point
    /// margins. A word wider than a line is split when breakWords is set; otherwise Write throws.
    /// HtmlConverter calls it that way.
    /// </summary>
    internal static class TextPdf
    {
        static readonly string[] Blocks = { "p", "div", "br", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "hr", "pre" };

        /// <summary>The page's text, one paragraph a block; scripts and styles left out.</summary>
        internal static List<string> Paragraphs(HtmlDocument html)
        {
            var text = new StringBuilder();
            Walk(html.DocumentNode, text);
            var paragraphs = new List<string>();
            foreach (string line in text.ToString().Split('\n'))
                if (line.Trim().Length > 0)
                    paragraphs.Add(line.Trim());
            return paragraphs;
        }

        static void Walk(HtmlNode node, StringBuilder text)
        {
            if (node.NodeType == HtmlNodeType.Text)
            {
                string value = HtmlEntity.DeEntitize(node.InnerText);
                text.Append(node.ParentNode.Name == "pre" ? value : System.Text.RegularExpressions.Regex.Replace(value, @"\s+", " "));
                return;
            }
            if (node.Name == "script" || node.Name == "style" || node.Name == "head")
                return;
            bool block = Array.IndexOf(Blocks, node.Name) >= 0;
            if (block) text.Append('\n');
            foreach (var child in node.ChildNodes)
            {
                Walk(child, text);
                if (node.Name == "tr") text.Append(' ');
            }
            if (block) text.Append('\n');
        }

        /// <summary>
        /// Writes the paragraphs on A4 pages. A word wider than a line is broken when breakWords is
        /// set; otherwise it can't be laid out and an exception says so.
        /// </summary>
        internal static void Write(List<string> paragraphs, Stream output, bool breakWords)
        {
            UseDejaVu();
            var document = new PdfDocument();
            var font = new XFont("DejaVu Sans", 10);
            const double margin = 50, lineHeight = 14;
            XGraphics page = null;
            double y = 0, width = 0, bottom = 0;
            void NewPage()
            {
                page?.Dispose();
                var pdfPage = document.AddPage();
                page = XGraphics.FromPdfPage(pdfPage);
                y = margin;
                width = pdfPage.Width.Point - 2 * margin;
                bottom = pdfPage.Height.Point - margin;
            }
            void Line(string line)
            {
                if (page == null || y + lineHeight > bottom) NewPage();
                page.DrawString(line, font, XBrushes.Black, margin, y + 10);
                y += lineHeight;
            }
            foreach (string paragraph in paragraphs)
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string rest = word;
                    if (page == null) NewPage();
                    while (page.MeasureString(rest, font).Width > width)
                    {
                        if (!breakWords)
                            throw new InvalidOperationException("The word \"" + word.Substring(0, 20) + "...\" is wider than the page");
                        int fit = rest.Length - 1;
                        while (fit > 1 && page.MeasureString(rest.Substring(0, fit), font).Width > width) fit--;
                        if (line.Length > 0) { Line(line); line = ""; }
                        Line(rest.Substring(0, fit));
                        rest = rest.Substring(fit);
                    }
                    string longer = line.Length == 0 ? rest : line + " " + rest;
                    if (page.MeasureString(longer, font).Width > width) { Line(line); line = rest; }
                    else line = longer;
                }
                Line(line);
            }
            if (page == null) NewPage();
            page.Dispose();
            document.Save(output, false);
        }

        internal static void UseDejaVu()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new DejaVuFonts();
        }

        /// <summary>Every face is DejaVu Sans, bold where bold is asked for.</summary>
        class DejaVuFonts : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            public byte[] GetFont(string faceName) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/" + faceName + ".ttf");
        }
    }
}
