/*
 * Runs batch exports on a BackgroundWorker thread: for each row of BatchAccounts it logs in to the
 * destination when the row names one, and ExportAccount then logs in to the source, writes the
 * account's history row and exports its folders in list order. For each folder,
 * PrepareFolderOutputs makes the output, the folder table gives a resume point, retry makes two
 * passes over the messages after it, and the counts and new resume point are written back. Every
 * per-folder list of Constants.class1Obj is indexed by the folder's position. After each account
 * the worker waits until the window sets MainThreadCompleteFlag to 2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using MailBee.ImapMail;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    /// <summary>
    /// The batch modes: each account of the dialog's list is logged in, recorded in the backup
    /// history and exported folder by folder through retry.
    /// </summary>
    public partial class ViewController
    {
        /// <summary>
        /// The current account's PST file: PrepareFolderOutputs opens it for the first PST folder
        /// and every later folder shares it. ExportAccount disposes it and sets it to null, so the
        /// next account opens its own.
        /// </summary>
        PersonalStorage pstStore;

        /// <summary>
        /// Rows give the source address and password in [0] and [1]. Only four-item rows also set
        /// the destination, so shorter rows keep the one set before. A row whose destination login
        /// fails is not exported.
        /// </summary>
        public void BatchMode_Thread(object sender, DoWorkEventArgs e)
        {
            StopFlag = false;
            bIAmAdminFlagS = true;
            Tab1SourceHost = Tab1HostG;
            // A port that does not parse leaves Tab1SourcePort at 0, as int.TryParse does on
            // failure.
            int.TryParse(Tab1PortG, out Tab1SourcePort);
            BeginInvokeOnMainThread(() => { DisableStartBackupButton(); DisableAuthButton(); });
            foreach (string[] account in BatchAccounts)
            {
                if (StopFlag)
                    break;
                Tab1SourceEmail = account[0];
                Tab1SourcePass = account[1];
                if (account.Length == 4)
                {
                    // The destination batch mode's rows name the account to append to.
                    IMAPEmailDest = account[2];
                    IMAPPassDest = account[3];
                    if (!Tab2MailBeeLogin())
                        continue;
                }
                ExportAccount();
            }
            // The upload runs once, after every account, and only for a cloud title with a file
            // type; types 13 and up write to an IMAP server, not to DFP.
            if (Array.IndexOf(CloudTitles, strCloud) >= 0 && iExportType < 13)
            {
                // The upload runs on its own thread; it clears bIsThreadRunning when it ends.
                DropBoxImplDll.LocalFolder = GoogleDriveAPIV3Dll.LocalFolder = DFP;
                bIsThreadRunning = true;
                // The ThreadStart cast gives the conditional a type, which two method groups alone
                // do not have.
                new Thread(strCloud == CloudTitles[0] ? ThreadDPUpload : (ThreadStart)ThreadGDUpload).Start();
                while (bIsThreadRunning)
                    Thread.Sleep(ConstantsDll.ONHUDL);
            }
            BeginInvokeOnMainThread(() =>
            {
                EnableStartBackupButton();
                EnableAuthButton();
                SetFocusOnStartButton();
                // This is the list's length, so accounts skipped by a failed login or by a stop
                // are counted too.
                ShowAlert("Batch mode completed", BatchAccounts.Count + " account(s) processed");
            });
        }

        /// <summary>Exports the account in Tab1SourceEmail, then writes its summary and waits for the window.</summary>
        void ExportAccount()
        {
            strUserEmail = Tab1SourceEmail;
            iTotConvertedEmailsCount = iTotFailedEmailsCount = iTotFoldersSkippedCount = iTotAttDeletedCount = 0;
            Progress = IntermediateProgress = 0;
            Imap imap = null;
            try
            {
                // A failed source login returns before any history row is written and before the
                // wait for the window at the end, so the next account starts at once.
                Constants.class1Obj.Tab1NextThread_LoginForLib2(ref imap, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in VC.EA01");
                LogDll.WriteLog("Login failed for " + strUserEmail);
                return;
            }

            var root = new RootTableRecord { source = Tab1SourceHost, sEmail = strUserEmail, dest = Tab2ComboTitle + " " + DFP, dEmail = IMAPEmailDest, uid = Environment.UserName };
            try
            {
                root.ip = GetIP();
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in VC.EA02");
                root.ip = "";
            }
            root.users.Add(strUserEmail);
            CreateRowinRootTable(root);
            string userTable = "";
            if (!GetUserTableName(strUserEmail, ref userTable))
                LogDll.WriteErrorLog(" no backup history for " + strUserEmail + " in VC.EA03");

            var c = Constants.class1Obj;
            c.StartAccount(imap.DownloadFolders().Select(f => f.Name).ToList());
            curFolderList = c.inputListFin.Select(f => strUserEmail + ConstantsDll.TEN + f).ToList();
            // Each folder's share of the overall progress: 4 folders give 25 each. An empty list
            // gives 100 rather than the infinity of 100.0 / 0.
            ProgressValue = c.inputListFin.Count == 0 ? 100 : 100.0 / c.inputListFin.Count;
            LogDll.WriteLog("Source : " + strUserEmail + " on " + Tab1SourceHost);
            LogDll.WriteLog("Export type : " + Tab2ComboTitle);

            for (int index = 0; index < c.inputListFin.Count && !StopFlag; index++)
            {
                iForIndex = index;
                string folder = c.inputListFin[index];
                try
                {
                    // If making the output or selecting the folder throws, the folder counts as
                    // skipped and gets no history row or log line.
                    PrepareFolderOutputs(index);
                    imap.SelectFolder(folder);
                }
                catch (Exception ee)
                {
                    LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in VC.EA04");
                    iTotFoldersSkippedCount++;
                    continue;
                }
                int total = imap.MessageCount;
                c.TotEMailsPerFolderCountList[index] = total;
                var record = new FolderTableRecord { uName = strUserEmail, fName = folder, uidValidity = (int)imap.UidValidity, uidNext = (int)imap.UidNext };
                int lastID = 0;
                CreateRowInFolderTable(record, ref lastID);
                // Every message after the resume point counts as failed until retry exports it.
                FailedList = Enumerable.Range(lastID + 1, Math.Max(0, total - lastID)).ToList();
                int pending = FailedList.Count;
                c.FailedEMailsPerFolderCountList[index] = pending;
                iTotFailedEmailsCount += pending;
                iTotalMessages = total;
                c.FilteredCount = 0;
                // The second pass runs over a copy of NewFailedList as the first pass left it,
                // with the folder's converted count so far.
                retry(imap, folder, 0);
                FailedList = new List<int>(NewFailedList);
                retry(imap, folder, c.ConvertedEMailsPerFolderCountList[index]);
                // retry counts a message that fails again once more; each message is failed once,
                // unless converted or left out by the filter.
                int failed = pending - c.ConvertedEMailsPerFolderCountList[index] - c.FilteredCount;
                // Moves the account total so that this folder adds exactly failed. Example:
                // pending 6 put 6 in both the entry and the total. If retry raised both by 2, the
                // entry is 8; with 4 converted and 1 filtered, failed is 1, and the total moves by
                // 1 − 8 = −7.
                iTotFailedEmailsCount += failed - c.FailedEMailsPerFolderCountList[index];
                c.FailedEMailsPerFolderCountList[index] = failed;
                CloseFolderOutputs(index);

                // The resume point passes every message only when none failed or was left by a stop.
                bool unfinished = StopFlag || (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25) || c.FailedEMailsPerFolderCountList[index] > 0;
                // With lastID 4 and 3 converted, 7 is stored, so the next run starts at message 8;
                // status 0 marks the folder unfinished, 1 finished.
                record.lastEmailReadID = unfinished ? lastID + c.ConvertedEMailsPerFolderCountList[index] : total;
                record.status = unfinished ? 0 : 1;
                UpdateFolderTable(record);
                UpdateLog(this, new DoWorkEventArgs(new ThreadParam("", index, 0)));
            }
            // Closed once, after every folder, since all of them share the file.
            pstStore?.Dispose();
            pstStore = null;
            try
            {
                imap.Disconnect();
            }
            catch (Exception)
            {
            }
            // The worker goes on only once the flag is 2, which OnExportComplete sets after its
            // alert is closed, so one account's summary is seen before the next account starts.
            MainThreadCompleteFlag = 0;
            MainThreadCompleteProc();
            while (MainThreadCompleteFlag != 2)
                Thread.Sleep(ConstantsDll.ONHUDL);
        }

        /// <summary>Makes the folder, file or writer that one folder's messages go to; an earlier run's file is added to.</summary>
        void PrepareFolderOutputs(int index)
        {
            var c = Constants.class1Obj;
            string target = DFP + ConstantsDll.TEN + curFolderList[index];
            // Types 13 and up get a folder on the destination server. Types 0, 7, 9, 4 and 8 get
            // PST, CSV, OLM, MBOX and Thunderbird outputs, and the rest get a directory at target.
            if (iExportType >= 13)
            {
                IMAPDestPath = DFP.Length > 0 ? DFP + ConstantsDll.TEN + c.inputListFin[index] : c.inputListFin[index];
                try
                {
                    if (!imapClientDest.ExistFolder(IMAPDestPath))
                        imapClientDest.CreateFolder(IMAPDestPath);
                }
                catch (Exception ee)
                {
                    LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in VC.PFO01");
                }
            }
            else if (iExportType == 0)
            {
                // A subfolder goes into its parent's PST folder, which comes before it in the list.
                string folder = c.inputListFin[index];
                // -1 means a top-level folder, which goes under the PST root; "Inbox/Work" gives
                // 5, so the parent is "Inbox" and the name "Work".
                int slash = folder.LastIndexOf('/');
                if (pstStore == null)
                {
                    Directory.CreateDirectory(DFP);
                    string pst = DFP + ConstantsDll.TEN + strUserEmail + ".pst";
                    // An earlier run's PST is reopened, so a resumed run adds to it.
                    pstStore = File.Exists(pst) ? PersonalStorage.FromFile(pst) : PersonalStorage.Create(pst, FileFormatVersion.Unicode);
                }
                FolderInfo parent = slash < 0 ? pstStore.RootFolder : c.inputListFinPSTFolderInfo[c.inputListFin.IndexOf(folder.Substring(0, slash))];
                string name = folder.Substring(slash + 1);
                // An existing subfolder is reused, so resuming does not add a second folder of
                // that name.
                c.inputListFinPSTFolderInfo[index] = parent.GetSubFolder(name) ?? parent.AddSubFolder(name);
            }
            else if (iExportType == 7)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                strCsvFileName = c.inputListFinCSVFolderInfo[index] = target + ".csv";
                c.inputListFinCSVAttFolderInfo[index] = target + "_attachments";
            }
            else if (iExportType == 9)
            {
                c.inputListFinOLMFolderInfo[index] = DFP + ConstantsDll.TEN + strUserEmail + "/Local/com.microsoft.__Messages/" + c.inputListFin[index];
                Directory.CreateDirectory(c.inputListFinOLMFolderInfo[index]);
            }
            else if (iExportType == 4)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                c.inputListFinMBOXFileInfo[index] = new MboxStorageWriter(target + ".mbox", true);
            }
            else if (iExportType == 8)
            {
                // Thunderbird keeps a folder's subfolders in "<name>.sbd" beside its mbox file.
                string file = DFP + ConstantsDll.TEN + strUserEmail + ConstantsDll.TEN + c.inputListFin[index].Replace("/", ".sbd/");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                c.inputListFinTBFileInfo[index] = new MboxStorageWriter(file, true);
            }
            else
            {
                Directory.CreateDirectory(target);
            }
        }

        /// <summary>
        /// Only types 4 and 8 store writers here. The as IDisposable casts pass over entries that
        /// are null or not disposable, so any export type can call this.
        /// </summary>
        void CloseFolderOutputs(int index)
        {
            var c = Constants.class1Obj;
            (c.inputListFinMBOXFileInfo[index] as IDisposable)?.Dispose();
            (c.inputListFinTBFileInfo[index] as IDisposable)?.Dispose();
        }

        /// <summary>Starts the destination batch mode: the window's choices are read here, on the main thread.</summary>
        public void Tab2StartBackupClickBatchMode()
        {
            Tab1PortG = Tab1Port.StringValue.Trim();
            Tab1HostG = Tab1Host.StringValue.Trim();
            ReadWindowChoices();
            // No RunWorkerCompleted handler is set; BatchMode_Thread posts its own end to the main
            // thread.
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(BatchMode_Thread);
            worker.RunWorkerAsync();
        }

        /// <summary>Logs in to the destination server as IMAPEmailDest; a failure is logged and gives false.</summary>
        public bool Tab2MailBeeLogin()
        {
            try
            {
                // Each login replaces the client of the row before. A port that does not parse
                // makes int.Parse throw, which ends in the catch just like a refused login.
                imapClientDest?.Dispose();
                imapClientDest = new ImapClient(IMAPHostDest, int.Parse(IMAPPortDest), IMAPEmailDest, IMAPPassDest);
                return true;
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in VC.T2MBL01");
                LogDll.WriteLog("Login failed for " + IMAPEmailDest);
                imapClientDest = null;
                return false;
            }
        }
    }
}
