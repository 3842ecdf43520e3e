using System;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    // The helpers whose work later issues deliver (the other export types).
    public partial class FolderNameLocalizer
    {
        public string strContentsDll = "";
        public void TwoTwo(ref string path, string dfp, string folder, string savingName, int count) => throw new NotImplementedException();
        public void TwoThree(ref MailMessage message, string path) => throw new NotImplementedException();
        public void Eight(ref string path, string dfp, string savingName, string folder, int count) => throw new NotImplementedException();
        public void Nine(MailMessage message, string path) => throw new NotImplementedException();
        public void Ten(ref string path1, ref string path, string dfp, string savingName, string folder, int count) => throw new NotImplementedException();
        public void Eleven(MailMessage message, string path) => throw new NotImplementedException();
        public void Twelve(string folder, MapiMessage mapiMessage, MailMessage message, string path1) => throw new NotImplementedException();
        public void Five(ref string imagesFolder, ref string htmlPath, string savingName, string dfp, string folder, ref string pdfPath, int index) => throw new NotImplementedException();
        public void Six(string imagesFolder, MapiMessage mapiMessage, ref string hi, MailMessage message, string path, ref string newBody) => throw new NotImplementedException();
        public void Seven(string pdfPath, string imagesFolder) => throw new NotImplementedException();
        public void WaterMarkPdf(string pdfPath) => throw new NotImplementedException();
        public void TwoSeven(ref string name, string path) => throw new NotImplementedException();
        public int TwoEight(MapiMessage mapiMessage, string path1, MailMessage message, string folder, string name) => throw new NotImplementedException();
        public void TwoNine(ref string name, string path) => throw new NotImplementedException();
        public int Thirty(MapiMessage mapiMessage, string path1, MailMessage message, string folder, string name) => throw new NotImplementedException();
        public void CreateXMLFile(MailMessage message, MapiMessage mapiMessage, string file, string folder, string dfp) => throw new NotImplementedException();
        public void CreateOLMFile(string folder, string olmPath) => throw new NotImplementedException();
        public string GetCSVStringFromEmail(MapiMessage mapiMessage, MailMessage message, string attachmentFolder) => throw new NotImplementedException();
        public bool CheckMessageSave(MailMessage message, bool byDate, DateTime from, DateTime to, bool bySender, string sender, bool c13, bool c14, bool c15, bool c16, bool c17, bool c18, string subject, double size, int sizeUnit) => throw new NotImplementedException();
    }
}
