using System;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    // The helpers whose work later issues deliver (PDF, DOCX and TXT).
    public partial class FolderNameLocalizer
    {
        public void Five(ref string imagesFolder, ref string htmlPath, string savingName, string dfp, string folder, ref string pdfPath, int index) => throw new NotImplementedException();
        public void Six(string imagesFolder, MapiMessage mapiMessage, ref string hi, MailMessage message, string path, ref string newBody) => throw new NotImplementedException();
        public void Seven(string pdfPath, string imagesFolder) => throw new NotImplementedException();
        public void WaterMarkPdf(string pdfPath) => throw new NotImplementedException();
        public void TwoSeven(ref string name, string path) => throw new NotImplementedException();
        public int TwoEight(MapiMessage mapiMessage, string path1, MailMessage message, string folder, string name) => throw new NotImplementedException();
        public void TwoNine(ref string name, string path) => throw new NotImplementedException();
        public int Thirty(MapiMessage mapiMessage, string path1, MailMessage message, string folder, string name) => throw new NotImplementedException();
    }
}
