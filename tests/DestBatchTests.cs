/*
 * Runs the program in its destination batch mode, which copies user1's mailbox over IMAP into a
 * folder of the destination account named in a CSV. A MailKit client then reads the destination
 * back, and a second test checks a folder name the server refuses. Both tests share one Copy
 * helper. It writes the CSV and drives the whole session through ProgramRun.
 */
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class DestBatchTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own home and its own
        /// accounts.csv and logs.
        /// </summary>
        readonly string home = ProgramRun.NewHome();

        /// <summary>
        /// Writes a one-account CSV, sets the source and destination IMAP server and the
        /// destination path, opens the batch dialog and starts it. It waits for the "Batch mode
        /// completed" alert before quitting and returns the session's output.
        /// </summary>
        string Copy(string destFolder)
        {
            string csv = Path.Combine(home, "accounts.csv");
            File.WriteAllLines(csv, new[] { "user1@example.com,pass1,dest@example.com,pass4" });
            return ProgramRun.Run(home, "set Tab1Host 127.0.0.1", "set Tab1Port 10143", "set Tab2Combo " + ConstantsDll.MI, "set Tab2DestPath " + destFolder,
                "set Tab2IMAPHost 127.0.0.1", "set Tab2IMAPPort 10143", "segue DestBatchModeDlg", "set CsvPath " + csv, "click StartButton", "wait Batch mode completed", "quit");
        }

        [Fact]
        public void AnAccountIsCopiedIntoTheDestinationAccountsFolders()
        {
            // A fresh eight-character suffix keeps each run out of folders that earlier runs made
            // on the same server.
            string target = "Copy" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            string output = Copy(target);

            Assert.Contains("Alert: Export completed | user1@example.com: 5 converted, 0 failed", output);
            using (var client = new ImapClient())
            {
                client.Connect("127.0.0.1", 10143, MailKit.Security.SecureSocketOptions.None);
                client.Authenticate("dest@example.com", "pass4");
                var inbox = client.GetFolder(target + "/INBOX");
                inbox.Open(FolderAccess.ReadOnly);
                // Only the set of subjects is checked, so the messages are sorted rather than
                // taken in append order.
                Assert.Equal(new[] { "Notes attached", "Quarterly report", "Welcome aboard" },
                    Enumerable.Range(0, inbox.Count).Select(i => inbox.GetMessage(i).Subject).OrderBy(s => s));
                var projects = client.GetFolder(target + "/Work/Projects");
                projects.Open(FolderAccess.ReadOnly);
                Assert.Equal("plan.csv", projects.GetMessage(0).Attachments.Single().ContentDisposition.FileName);
            }
        }

        [Fact]
        public void AFailedAppendGoesThroughTheAppendAlertAndCountsAsFailed()
        {
            // The destination refuses a folder name that begins with "~".
            string output = Copy("~refused" + System.Guid.NewGuid().ToString("N"));

            Assert.Contains("Alert: Export completed | user1@example.com: 0 converted", output);
            // Splitting on the text gives one piece more than its occurrences, so 5 means the log
            // names it once for each of the five messages.
            Assert.Equal(5, ProgramRun.Log(home, "MacMBoxExportError.log").Split("in VC.TPR92").Length - 1);
            Assert.Contains("Alert: Batch mode completed", output);
        }
    }
}
