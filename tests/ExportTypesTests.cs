/*
 * Exports user1 once into every file type under test, and each test then opens one output with the
 * library that reads that format. The fixture runs a single program session for the whole class.
 * That session has six plain exports, one export under the Date + From + Subject naming convention
 * and one under a sender filter. Settings are given as commands before the job they affect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    /// <summary>One program session that exports user1 to each file type, then with a naming convention and a filter.</summary>
    public class ExportTypesFixture
    {
        public readonly string Home = ProgramRun.NewHome();
        public readonly string Output;
        /// <summary>
        /// Each type is also the folder its export is written to under Home.
        /// </summary>
        public static readonly string[] Types = { "EMLX", "MSG", "HTML", "MHT", "CSV", "OLM" };

        public ExportTypesFixture()
        {
            File.WriteAllText(Path.Combine(Home, "accounts.csv"), "user1@example.com,pass1\n");
            var lines = new List<string> { "set Tab1Host 127.0.0.1", "set Tab1Port 10143" };
            // Adds the commands ProgramRun.Job gives for exporting the given type into that
            // folder.
            void Job(string type, string folder) => lines.AddRange(ProgramRun.Job(Home, type, folder));
            foreach (string type in Types)
                Job(type, type);
            lines.Add("set Tab2NamingCombo Date + From + Subject");
            Job("EML", "named");
            // The filtered job sets naming back to Subject, so its file names follow the subject
            // alone. It then turns on the filter settings and asks for senders matching CAROL.
            lines.AddRange(new[] { "set Tab2NamingCombo Subject", "set Tab3Check1 on", "set Tab3Check12 on", "set Tab3From CAROL" });
            Job("EML", "filtered");
            lines.Add("quit");
            Output = ProgramRun.Run(Home, lines.ToArray());
        }

        /// <summary>
        /// Exported messages land under Home/folder/account/INBOX, so type here means the folder
        /// name given to the job.
        /// </summary>
        public string Inbox(string type) => Path.Combine(Home, type, "user1@example.com", "INBOX");
    }

    public class ExportTypesTests : IClassFixture<ExportTypesFixture>
    {
        readonly ExportTypesFixture run;
        public ExportTypesTests(ExportTypesFixture run) { this.run = run; }

        [Fact]
        public void EveryTypeExportsEveryMessage()
        {
            // Eight completion alerts are expected: one for each of the six types, plus the named
            // and filtered jobs.
            Assert.Equal(ExportTypesFixture.Types.Length + 2, run.Output.Split("Alert: Export completed").Length - 1);
            // Seven exports convert all five messages: the six types and the named job. The
            // filtered job converts only one.
            Assert.Equal(ExportTypesFixture.Types.Length + 1, run.Output.Split("user1@example.com: 5 converted, 0 failed").Length - 1);
        }

        [Fact]
        public void EmlxHoldsItsLengthTheMessageAndAPropertyList()
        {
            byte[] file = File.ReadAllBytes(Path.Combine(run.Inbox("EMLX"), "Notes attached.emlx"));
            // The file's first line is the message's byte count. For "1234\n" the newline is at 4,
            // the message is bytes 5 to 1238, and the property list follows it.
            int newline = Array.IndexOf(file, (byte)'\n');
            int length = int.Parse(Encoding.ASCII.GetString(file, 0, newline));
            var message = MimeMessage.Load(new MemoryStream(file, newline + 1, length));
            Assert.Equal("Notes attached", message.Subject);
            Assert.Equal("notes@example.net", message.MessageId);
            Assert.Equal("notes.txt", message.Attachments.Single().ContentDisposition.FileName);
            Assert.Contains("<key>subject</key>", Encoding.UTF8.GetString(file, newline + 1 + length, file.Length - newline - 1 - length));
        }

        [Fact]
        public void MsgOpensInAnOutlookReader()
        {
            using (var msg = new MsgReader.Outlook.Storage.Message(Path.Combine(run.Inbox("MSG"), "Notes attached.msg")))
            {
                Assert.Equal("Notes attached", msg.Subject);
                Assert.Equal("carol@example.net", msg.Sender.Email);
                Assert.Contains("notes from Friday", msg.BodyText);
                Assert.Equal("notes.txt", ((MsgReader.Outlook.Storage.Attachment)msg.Attachments.Single()).FileName);
            }
        }

        [Fact]
        public void HtmlShowsTheMessageWithItsAttachmentsBesideIt()
        {
            string html = File.ReadAllText(Path.Combine(run.Inbox("HTML"), "Quarterly report.html"));
            // Header text is HTML-escaped, while the body's own markup, such as <b>, is kept as
            // markup.
            Assert.Contains("Bob &lt;bob@example.org&gt;", html);
            Assert.Contains("Sales grew by <b>12%</b>", html);
            // Attachments are written to a folder named after the message plus "_attachments",
            // next to the HTML file.
            Assert.Equal("Item one\nItem two\n", File.ReadAllText(Path.Combine(run.Inbox("HTML"), "Notes attached_attachments", "notes.txt")));
        }

        [Fact]
        public void MhtIsAMimePageOfTheMessage()
        {
            var page = MimeMessage.Load(Path.Combine(run.Inbox("MHT"), "Welcome aboard.mht"));
            Assert.Equal("Welcome aboard", page.Subject);
            Assert.Contains("welcome to the team", page.HtmlBody);
        }

        [Fact]
        public void CsvHasAHeaderAndOneRowAMessage()
        {
            string folder = Path.Combine(run.Home, "CSV", "user1@example.com");
            var rows = new List<string[]>();
            // The parser honours quotes, so commas inside a body or address stay within their
            // field.
            using (var parser = new TextFieldParser(Path.Combine(folder, "INBOX.csv")) { Delimiters = new[] { "," }, HasFieldsEnclosedInQuotes = true })
                while (!parser.EndOfData)
                    rows.Add(parser.ReadFields());
            Assert.Equal(new[] { "Subject", "From", "To", "Cc", "Date", "Body", "Attachments" }, rows[0]);
            // Rows follow the INBOX order after the header, so rows[3] is "Notes attached". Its
            // columns 1 and 6 are From and Attachments.
            Assert.Equal(new[] { "Welcome aboard", "Quarterly report", "Notes attached" }, rows.Skip(1).Select(r => r[0]));
            Assert.Equal(new[] { "Carol <carol@example.net>", "notes.txt" }, new[] { rows[3][1], rows[3][6] });
            Assert.True(File.Exists(Path.Combine(folder, "INBOX_attachments", "notes.txt")));
        }

        [Fact]
        public void OlmIsAnArchiveOfEveryFoldersMessages()
        {
            string account = Path.Combine(run.Home, "OLM", "user1@example.com");
            // Single fails unless exactly one archive matches the name pattern.
            using (var olm = ZipFile.OpenRead(Directory.GetFiles(account, "Outlook for Mac Archive_*.olm").Single()))
            {
                var names = olm.Entries.Select(e => e.FullName).ToList();
                // Five XML entries, the same number as the messages the other exports count as
                // converted. A message in Work/Projects lands under that path.
                Assert.Equal(5, names.Count(n => n.EndsWith(".xml")));
                Assert.Contains("Local/com.microsoft.__Messages/Work/Projects/message_0.xml", names);
                Assert.Contains("Local/com.microsoft.__Messages/INBOX/com.microsoft.__Attachments/notes.txt", names);
            }
            // The archive's Local tree must not also be left as a folder on disk beside it.
            Assert.False(Directory.Exists(Path.Combine(account, "Local")));
        }

        [Fact]
        public void ANamingConventionNamesTheFiles()
        {
            // Date as yyyy-MM-dd, sender address and subject are joined with underscores.
            Assert.True(File.Exists(Path.Combine(run.Inbox("named"), "2023-01-02_alice@example.org_Welcome aboard.eml")));
        }

        [Fact]
        public void ASenderFilterLeavesOutTheOtherMessages()
        {
            Assert.Equal(new[] { "Notes attached.eml" }, Directory.GetFiles(run.Inbox("filtered")).Select(Path.GetFileName));
            Assert.Contains("user1@example.com: 1 converted, 0 failed", run.Output);
            // The Work folder is still created, but the filter lets none of its messages through.
            Assert.Empty(Directory.GetFiles(Path.Combine(run.Home, "filtered", "user1@example.com", "Work")));
        }
    }
}
