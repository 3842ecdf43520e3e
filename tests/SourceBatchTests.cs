using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using Mono.Data.Sqlite;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class SourceBatchTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own home folder with
        /// its own config, logs, history database and output folder.
        /// </summary>
        readonly string home = ProgramRun.NewHome();
        string Dest => Path.Combine(home, "out");
        string History => Path.Combine(home, "Projects", "DB", "Backup.db");

        [Fact]
        public void AnAccountIsExportedToEmlFilesWithItsFoldersAndRecordedInTheHistory()
        {
            string output = ProgramRun.Export(home, "EML", Dest, "user1@example.com,pass1");

            // The 5 messages are user1's 3 INBOX messages plus 1 in Work and 1 in Work/Projects,
            // which also makes the 3/3 folder count below.
            Assert.Contains("Alert: Export completed | user1@example.com: 5 converted, 0 failed", output);
            string account = Path.Combine(Dest, "user1@example.com");
            // The file names come from the message subjects, and they are sorted so the comparison
            // does not depend on directory order.
            Assert.Equal(new[] { "Notes attached.eml", "Quarterly report.eml", "Welcome aboard.eml" },
                Directory.GetFiles(Path.Combine(account, "INBOX")).Select(Path.GetFileName).OrderBy(n => n));
            var notes = MimeMessage.Load(Path.Combine(account, "INBOX", "Notes attached.eml"));
            Assert.Equal("carol@example.net", notes.From.Mailboxes.Single().Address);
            Assert.Contains("notes from Friday", notes.TextBody);
            var attachment = (MimePart)notes.Attachments.Single();
            using (var text = new MemoryStream())
            {
                // Decoding the MIME part gives the raw attachment bytes, so the check covers the
                // content itself and not just that an attachment is present.
                attachment.Content.DecodeTo(text);
                Assert.Equal("Item one\nItem two\n", System.Text.Encoding.UTF8.GetString(text.ToArray()));
            }
            Assert.Contains("Sales grew", MimeMessage.Load(Path.Combine(account, "INBOX", "Quarterly report.eml")).HtmlBody);
            Assert.True(File.Exists(Path.Combine(account, "Work", "Projects", "Project plan.eml")));

            string log = ProgramRun.Log(home);
            Assert.Contains("Total Folders Processed :3/3", log);
            Assert.Contains("Total Messages Converted : 5", log);
            Assert.Contains("Total Messages Failed : 0", log);
            using (var db = new SqliteConnection("Data Source=" + History))
            {
                db.Open();
                var command = db.CreateCommand();
                // Each FolderTable row belongs to a UserTable row, which belongs to a RootTable
                // row. RootTable.Dest holds the export type, a space and the destination path.
                // LastSeq of 3 matches the 3 INBOX messages exported.
                command.CommandText = "SELECT COUNT(*) FROM FolderTable JOIN UserTable ON FolderTable.FKey = UserTable.IndexP JOIN RootTable ON UserTable.FKey = RootTable.IndexP WHERE RootTable.Dest = @Dest AND LastSeq = 3 AND FolderName = 'INBOX'";
                command.Parameters.AddWithValue("@Dest", "EML " + Dest);
                Assert.Equal(1L, command.ExecuteScalar());
            }
        }

        [Fact]
        public void ASecondRunResumesAfterWhatTheFirstExported()
        {
            ProgramRun.Export(home, "MBOX", Dest, "user2@example.com,pass2");
            string inbox = Path.Combine(Dest, "user2@example.com", "INBOX.mbox");
            // Each message in an mbox file starts with a "From " separator line, so 2 such lines
            // means both INBOX messages were written.
            Assert.Equal(2, File.ReadAllLines(inbox).Count(l => l.StartsWith("From ")));

            string output = ProgramRun.Export(home, "MBOX", Dest, "user2@example.com,pass2");

            // The second run starts from the history that the first run recorded, so nothing is
            // exported again.
            Assert.Contains("Alert: Export completed | user2@example.com: 0 converted, 0 failed", output);
        }

        [Fact]
        public void AMessageThatCannotBeSavedIsCountedFailedOnce()
        {
            // A directory sitting where INBOX.csv would go blocks that file. Of user2's 3
            // messages, the 1 in Archive is converted and the 2 in INBOX fail, each counted once.
            Directory.CreateDirectory(Path.Combine(Dest, "user2@example.com", "INBOX.csv"));

            string output = ProgramRun.Export(home, "CSV", Dest, "user2@example.com,pass2");

            Assert.Contains("Alert: Export completed | user2@example.com: 1 converted, 2 failed", output);
        }

        [Fact]
        public void AFolderWhoseHistoryRowCannotBeWrittenLeavesTheOtherFoldersRows()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(History));
            using (var connection = new SqliteConnection("Data Source=" + History))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // The history database is created in advance from the program's own schema script.
                // A trigger is added that aborts any insert of the INBOX folder row, and the
                // schema and trigger run as a single command.
                command.CommandText = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Backup.sql"))
                    + "CREATE TRIGGER Refuse BEFORE INSERT ON FolderTable WHEN NEW.FolderName = 'INBOX' BEGIN SELECT RAISE(ABORT, 'disk full'); END;";
                command.ExecuteNonQuery();

                ProgramRun.Export(home, "MBOX", Dest, "user2@example.com,pass2");

                command.CommandText = "SELECT FolderName || ' ' || LastSeq FROM FolderTable";
                // ExecuteScalar returns the first row only. Because the INBOX insert was refused,
                // that row is Archive, recorded with LastSeq 1.
                Assert.Equal("Archive 1", command.ExecuteScalar());
            }
        }

        [Fact]
        public void ASecondRunIntoTheSameFolderKeepsTheFirstRunsMboxAndPstMessages()
        {
            // Job points at home/accounts.csv but does not write it, so the file is written here.
            File.WriteAllText(Path.Combine(home, "accounts.csv"), "user2@example.com,pass2\n");
            // A single program run does an MBOX job and then a PST job into the same out folder.
            // The same lines are run twice.
            string[] lines = new[] { "set Tab1Host 127.0.0.1", "set Tab1Port 10143" }.Concat(ProgramRun.Job(home, "MBOX", "out")).Concat(ProgramRun.Job(home, "PST", "out")).Append("quit").ToArray();
            ProgramRun.Run(home, lines);
            using (var client = new ImapClient())
            {
                client.Connect("127.0.0.1", 10143, MailKit.Security.SecureSocketOptions.None);
                client.Authenticate("user2@example.com", "pass2");
                var later = new MimeMessage(new[] { new MailboxAddress("Dan", "dan@example.com") }, new[] { new MailboxAddress("", "user2@example.com") }, "Arrived later", new TextPart("plain") { Text = "New one." });
                // The UID the server gives the appended message is kept so the finally block can
                // remove it.
                var uid = client.Inbox.Append(new AppendRequest(later)).Value;
                try
                {
                    // In the second run each of the two jobs converts only the new message. The
                    // alert text therefore appears exactly twice, and splitting on it gives 3
                    // pieces, which minus 1 is 2.
                    Assert.Equal(2, ProgramRun.Run(home, lines).Split("user2@example.com: 1 converted, 0 failed").Length - 1);
                }
                finally
                {
                    // The message is deleted again so the other tests see user2's seed INBOX of 2
                    // messages. Flagging it and expunging requires the folder to be open
                    // read-write.
                    client.Inbox.Open(FolderAccess.ReadWrite);
                    client.Inbox.AddFlags(uid, MessageFlags.Deleted, true);
                    client.Inbox.Expunge();
                }
            }
            var subjects = new System.Collections.Generic.List<string>();
            using (var mbox = File.OpenRead(Path.Combine(Dest, "user2@example.com", "INBOX.mbox")))
            {
                var parser = new MimeParser(mbox, MimeFormat.Mbox);
                while (!parser.IsEndOfStream)
                    subjects.Add(parser.ParseMessage().Subject);
            }
            // The order shows that the second run appended the new message after the first run's
            // two, rather than replacing the file.
            Assert.Equal(new[] { "Invoice 42", "Newsletter", "Arrived later" }, subjects);
            // The .pst file is read as a ZIP archive, with one entry per folder ending in "/" and
            // numbered .eml entries.
            using (var pst = System.IO.Compression.ZipFile.OpenRead(Path.Combine(Dest, "user2@example.com.pst")))
            {
                // INBOX/3.eml is the message added between runs, placed next to the first run's 1
                // and 2.
                Assert.Equal(new[] { "Archive/", "Archive/1.eml", "INBOX/", "INBOX/1.eml", "INBOX/2.eml", "INBOX/3.eml" }, pst.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal));
                using (var stream = pst.GetEntry("INBOX/3.eml").Open())
                    Assert.Equal("Arrived later", MimeMessage.Load(stream).Subject);
            }
        }

        [Fact]
        public void TheDemoExportsNoMoreThanTwentyFiveMessages()
        {
            // The bulk account holds more messages than the demo limit, so only 25 files may be
            // written.
            string output = ProgramRun.Export(home, "EML", Dest, "bulk@example.com,pass3");

            Assert.Contains("Title: " + ConstantsDll.PRODUCTNAMEDEMO, output);
            Assert.Equal(25, Directory.GetFiles(Path.Combine(Dest, "bulk@example.com", "INBOX")).Length);
        }

        [Fact]
        public void AFailedLoginIsLoggedAndTheRunGoesOnToTheNextAccount()
        {
            // user1 is given a wrong password and user2 the correct one, in the same batch.
            string output = ProgramRun.Export(home, "EML", Dest, "user1@example.com,wrong", "user2@example.com,pass2");

            Assert.Contains("Login failed for user1@example.com", ProgramRun.Log(home));
            Assert.Contains("AuthenticationException", ProgramRun.Log(home, "MacMBoxExportError.log"));
            Assert.Contains("Alert: Export completed | user2@example.com: 3 converted, 0 failed", output);
            // The failed account gets no output folder.
            Assert.False(Directory.Exists(Path.Combine(Dest, "user1@example.com")));
        }

        [Fact]
        public void APstExportHoldsEveryFolderWithItsMessages()
        {
            string output = ProgramRun.Export(home, "PST", Dest, "user1@example.com,pass1");

            Assert.Contains("Alert: Export completed | user1@example.com: 5 converted, 0 failed", output);
            using (var pst = System.IO.Compression.ZipFile.OpenRead(Path.Combine(Dest, "user1@example.com.pst")))
            {
                // Nested IMAP folders become nested entry paths, and each folder's messages are
                // numbered from 1.
                Assert.Equal(new[] { "INBOX/", "INBOX/1.eml", "INBOX/2.eml", "INBOX/3.eml", "Work/", "Work/1.eml", "Work/Projects/", "Work/Projects/1.eml" },
                    pst.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal));
                using (var stream = pst.GetEntry("Work/Projects/1.eml").Open())
                    Assert.Equal("Project plan", MimeMessage.Load(stream).Subject);
            }
        }

        [Theory]
        [InlineData("Dropbox", "dropbox")]
        [InlineData("Google Drive", "gdrive")]
        public void TheExportIsUploadedToTheChosenCloudWithItsFolders(string cloud, string cloudFolder)
        {
            // The "set AuthCombo" row is a window setting, not an account, because Export puts
            // every "set " row among the settings instead of the CSV.
            ProgramRun.Export(home, "EML", Dest, "user1@example.com,pass1", "set AuthCombo " + cloud);

            // ProgramRun points the Dropbox and Google Drive folders into home, so the upload
            // lands there under the destination's last segment, out.
            string uploaded = Path.Combine(home, cloudFolder, "out");
            var exported = Directory.GetFiles(Dest, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(Dest, f)).OrderBy(f => f);
            Assert.Equal(5, exported.Count());
            // The uploaded tree must match the exported tree file for file, using paths relative
            // to each root.
            Assert.Equal(exported, Directory.GetFiles(uploaded, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(uploaded, f)).OrderBy(f => f));
            Assert.Contains("Uploaded to " + cloud + " : 5 file(s)", ProgramRun.Log(home));
        }
    }
}
