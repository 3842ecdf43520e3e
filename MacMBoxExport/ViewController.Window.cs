/*
 * Holds the controller state that the batch worker shares with the window, and the window work the
 * export needs. ReadWindowChoices copies the controls into fields on the main thread, so the
 * worker reads only fields. The status, progress and button methods push those fields back to
 * controls, so they belong on the main thread. OnExportComplete ends the handshake that
 * ExportAccount waits on, and Connection1Alert hands its answer over through volatile fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using AppKit;
using Foundation;
using Aspose.Email.Clients.Imap;

namespace MacMBoxExport
{
    /// <summary>
    /// The controller's state and the window work that the export calls: the destination choices,
    /// the counters, the status, progress and alerts.
    /// </summary>
    public partial class ViewController
    {
        // The destination titles of Tab2Combo; a title's index is its export type, but for the last,
        // which is type 23.
        static readonly string[] DestinationTitles = { "PST", "EML", "EMLX", "MSG", "MBOX", "HTML", "MHT", "CSV", "Thunderbird", "OLM", "DOCX", "TXT", "PDF",
            ConstantsDll.MI, ConstantsDll.SG, ConstantsDll.FOS, ConstantsDll.MH, ConstantsDll.NINETEEN, ConstantsDll.TENEIGHTEEN, ConstantsDll.TENSEVENTEEN, ConstantsDll.TWENTY };
        /// <summary>
        /// Order matters: BatchMode_Thread uploads to Dropbox for index 0 and to Google Drive for
        /// the other title.
        /// </summary>
        static readonly string[] CloudTitles = { "Dropbox", "Google Drive" };

        /// <summary>
        /// The index of the chosen title in DestinationTitles, except 23 for the last. Below 13 the
        /// export writes files under DFP; from 13 up it appends to an IMAP server.
        /// </summary>
        int iExportType;
        string DFP;
        string strProductType;
        string strUserEmail;
        string strCloud = "";
        string Tab2ComboTitle;
        public List<string[]> BatchAccounts = new List<string[]>();

        /// <summary>
        /// Account totals, reset by ExportAccount for each account; per-folder counts live in the
        /// lists of Constants.class1Obj.
        /// </summary>
        int iTotFailedEmailsCount, iTotConvertedEmailsCount, iCurConvertedEMailsPerFolder, iTotFoldersSkippedCount, iTotAttDeletedCount, iTotalMessages;
        int iForIndex;
        /// <summary>
        /// The handshake with the worker: ExportAccount sets 0 and polls, and OnExportComplete sets
        /// 2.
        /// </summary>
        int MainThreadCompleteFlag;
        int RootTableIndex, UserTableIndex, FolderTableIndex;
        List<string> UsersTableList = new List<string>();
        List<string> curFolderList = new List<string>();
        List<int> FailedList = new List<int>();
        List<int> NewFailedList = new List<int>();
        double Progress, IntermediateProgress, ProgressValue;
        /// <summary>
        /// Volatile because other threads poll them: the worker reads StopFlag between folders and
        /// accounts, and it waits for the upload thread to clear bIsThreadRunning.
        /// </summary>
        volatile bool StopFlag;
        volatile bool bIsThreadRunning;
        bool bIAmAdminFlagS, bPDFFlag, SkipFile;

        // The filters and the naming convention.
        int SelectedNamingCon;
        bool T3C1, T3C2, T3C22, T3C11, T3C12, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18;
        DateTime nsDate1, nsDate2;
        string strFromCtrl = "", strSubCtrl = "", strCsvFileName = "";
        double dTab3Check1SizeCheckDouble;
        int iTab3Check1SizeCheckType;

        // The source account of the current login.
        string Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1HostG, Tab1PortG;
        int Tab1SourcePort, selectedSource;

        // The IMAP destination of types 13 to 19 and 23.
        ImapClient imapClientDest;
        string IMAPDestPath = "", IMAPEmailDest = "", IMAPPortDest = "", IMAPHostDest = "", IMAPPassDest = "";

        /// <summary>
        /// Written on the main thread by the alert methods below; volatile, so another thread sees
        /// each write.
        /// </summary>
        volatile int IMAPAppendAlertReturnFlag;
        volatile int Connection1AlertResponse;
        volatile bool Connection1AlertFlag = true;

        /// <summary>
        /// Tab2Combo gets the titles in DestinationTitles order, which ReadWindowChoices relies on
        /// to map a title back to its type. KB is added first, so it is the unit until MB is
        /// chosen.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            foreach (string title in DestinationTitles)
                Tab2Combo.AddItem(title);
            foreach (string cloud in CloudTitles)
                AuthCombo.Add(new NSString(cloud));
            foreach (string convention in FolderNameLocalizer.NamingConventions)
                Tab2NamingCombo.AddItem(convention);
            Tab3SizeUnit.AddItem("KB");
            Tab3SizeUnit.AddItem("MB");
            XButton.Hidden = true;
            PostActivation();
        }

        /// <summary>Copies the window's export choices into the controller's fields, on the main thread.</summary>
        void ReadWindowChoices()
        {
            Tab2ComboTitle = Tab2Combo.TitleOfSelectedItem;
            int title = Array.IndexOf(DestinationTitles, Tab2ComboTitle);
            // DestinationTitles has 21 titles: "MBOX" gives 4, index 13 stays 13, and the last,
            // index 20, becomes 23. A title not in the list gives -1.
            iExportType = title == DestinationTitles.Length - 1 ? 23 : title;
            DFP = Tab2DestPath.StringValue.Trim();
            strCloud = AuthCombo.StringValue.Trim();
            IMAPHostDest = Tab2IMAPHost.StringValue.Trim();
            IMAPPortDest = Tab2IMAPPort.StringValue.Trim();
            SelectedNamingCon = Array.IndexOf(FolderNameLocalizer.NamingConventions, Tab2NamingCombo.TitleOfSelectedItem);
            Func<NSButton, bool> on = box => box.State == NSCellStateValue.On;
            bPDFFlag = on(Tab2PdfImages);
            T3C1 = on(Tab3Check1);
            T3C11 = on(Tab3Check11);
            T3C12 = on(Tab3Check12);
            T3C13 = on(Tab3Check13);
            T3C14 = on(Tab3Check14);
            T3C15 = on(Tab3Check15);
            T3C16 = on(Tab3Check16);
            T3C17 = on(Tab3Check17);
            T3C18 = on(Tab3Check18);
            // Text that does not parse, including empty text, leaves that end of the date range
            // open at DateTime.MinValue or DateTime.MaxValue.
            nsDate1 = DateTime.TryParse(Tab3Date1.StringValue, out DateTime from) ? from : DateTime.MinValue;
            nsDate2 = DateTime.TryParse(Tab3Date2.StringValue, out DateTime to) ? to : DateTime.MaxValue;
            strFromCtrl = Tab3From.StringValue.Trim();
            strSubCtrl = Tab3Subject.StringValue.Trim();
            // A size that does not parse becomes 0. Any unit but "MB" gives type 0, kilobytes.
            double.TryParse(Tab3Size.StringValue, out dTab3Check1SizeCheckDouble);
            iTab3Check1SizeCheckType = Tab3SizeUnit.TitleOfSelectedItem == "MB" ? 1 : 0;
        }

        void SetWindowTitle(string title)
        {
            NSApplication.SharedApplication.MainWindow.Title = title;
        }

        void ShowAlert(string message, string information)
        {
            var alert = new NSAlert { MessageText = message, InformativeText = information };
            alert.AddButton("OK");
            // RunModal blocks until the alert is closed, so the caller waits on the user.
            alert.RunModal();
        }

        public void UpdateExportStatus()
        {
            ExportStatus.StringValue = "Converted: " + iTotConvertedEmailsCount + "  Failed: " + iTotFailedEmailsCount;
        }

        public void UpdateProgressBar()
        {
            ProgressBar.DoubleValue = Progress;
        }

        public void UpdateIntermediateProgressBar()
        {
            IntermediateProgressBar.DoubleValue = IntermediateProgress;
        }

        public void ChangeColumnName(string folderTitle, string statusTitle)
        {
            FolderColumnTitle.StringValue = folderTitle;
            StatusColumnTitle.StringValue = statusTitle;
        }

        public void EnableStartBackupButton()
        {
            Tab2StartBackup.Enabled = true;
        }

        public void DisableStartBackupButton()
        {
            Tab2StartBackup.Enabled = false;
        }

        public void ShowXButton()
        {
            // Unlike the methods above, it posts its own work to the main thread, so the worker
            // may call it.
            BeginInvokeOnMainThread(() => { XButton.Hidden = false; });
        }

        /// <summary>Writes one folder's counts to the log; the argument is a ThreadParam with its index.</summary>
        public void UpdateLog(object sender, DoWorkEventArgs e)
        {
            // ExportAccount calls this directly on the worker thread. The cast throws if the
            // argument is not a ThreadParam, and only its index is used.
            int index = ((ThreadParam)e.Argument).index;
            var c = Constants.class1Obj;
            LogDll.WriteLog(c.inputListFin[index] + " : Converted " + c.ConvertedEMailsPerFolderCountList[index] + ", Failed " + c.FailedEMailsPerFolderCountList[index] + ", Total " + c.TotEMailsPerFolderCountList[index]);
        }

        /// <summary>Tells the user that one account is done, then lets the worker go on.</summary>
        public void OnExportComplete()
        {
            ShowAlert("Export completed", strUserEmail + ": " + iTotConvertedEmailsCount + " converted, " + iTotFailedEmailsCount + " failed");
            // Set only after the alert returns, so the worker in ExportAccount goes on to the next
            // account once the user has closed it.
            MainThreadCompleteFlag = 2;
        }

        public void OnExportCompleteInCaseOfError()
        {
            ShowAlert("Export stopped", "An error ended the export; see the error log.");
            EnableStartBackupButton();
            EnableAuthButton();
        }

        /// <summary>Whether the source server answers on its port.</summary>
        public bool CheckForInternetConnection1()
        {
            try
            {
                // True only if the connection is made within 5000 ms. A refused or failed attempt
                // makes Wait throw its AggregateException, which gives false, and disposing the
                // client drops an attempt still pending.
                using (var client = new TcpClient())
                    return client.ConnectAsync(Tab1SourceHost, Tab1SourcePort).Wait(5000) && client.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Asks whether to wait for the lost connection (the first button) or to stop.</summary>
        public void Connection1Alert()
        {
            var alert = new NSAlert { MessageText = "Connection lost", InformativeText = "The server " + Tab1SourceHost + " does not answer." };
            alert.AddButton("Retry");
            alert.AddButton("Stop");
            // 1000 is AppKit's first-button return, so Retry sets the flag and Stop clears it. The
            // flag is written before Connection1AlertResponse, so whoever sees the response also
            // sees the answer.
            Connection1AlertFlag = alert.RunModal() == 1000;
            Connection1AlertResponse = 1;
        }

        public void Connection1Alert1()
        {
            ShowAlert("Unable to connect", "Check the server name, the port and the network.");
        }
    }
}
