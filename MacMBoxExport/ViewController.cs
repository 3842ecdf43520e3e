/*
 * Finishes an export run and keeps the small SQLite store used to resume work.
 * MainThreadCompleteProc marks the run complete and, for export type 9, builds a timestamped
 * archive and deletes the temporary Local folder. It then writes the run summary to the log and
 * queues two UI updates onto the main thread. PostActivation sets the window title and trims the
 * destination list by product type, and PrepareForSegue wires the two batch-mode dialogs back to
 * this controller. For the store, CreateRowinRootTable must run first to fix RootTableIndex and
 * UsersTableList; CreateRowInFolderTable then picks FolderTableIndex for one folder, and
 * UpdateFolderTable writes progress to that row.
 */
using System;
using AppKit;
using Foundation;
using Microsoft.Kiota.Abstractions;
using System.Net;
using System.Globalization;
using Mono.Data.Sqlite;
using Path = System.IO.Path;
using File = System.IO.File;
using Directory = System.IO.Directory;
using StreamWriter = System.IO.StreamWriter;
using FileMode = System.IO.FileMode;
using FileAccess = System.IO.FileAccess;
using FileStream = System.IO.FileStream;
using FileShare = System.IO.FileShare;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {        
        /// <summary>
        /// Each step sits in its own try/catch. A failure in building the archive, deleting the
        /// temporary folder or writing the summary is sent to the error log with its own tag, and
        /// the steps after it still run. The UI updates are therefore queued even when every
        /// earlier step fails.
        /// </summary>
        public void MainThreadCompleteProc()
        {
            // Set first, before any step that can throw, and nothing below clears it.
            MainThreadCompleteFlag = 1;
            ShowXButton();
            // Only export type 9 builds an archive. The admin and non-admin branches differ only
            // in whether the user's email folder sits between DFP and the archive and Local
            // folder.
            if(iExportType == 9)
            {
                if (bIAmAdminFlagS)
                {
                    try
                    {
                        string strA, str1, strSavedFile, okFileName;                        
                        // The pattern uses only digits, hyphens and a space, so it can go into a
                        // file name. Two runs that end in the same minute produce the same name.
                        strA = DateTime.Now.ToString("dd-MM-yyyy HH-mm");
                        str1 = "Outlook for Mac Archive_" + strA + ".olm";
                        // The first argument passed to CreateOLMFile is the user's folder under
                        // DFP. The archive path is that same folder joined with the timestamped
                        // name.
                        okFileName = DFP + ConstantsDll.TEN + strUserEmail;
                        strSavedFile = DFP + ConstantsDll.TEN + strUserEmail + ConstantsDll.TEN + str1;
                        Constants.class1Obj.CreateOLMFile(okFileName, strSavedFile);
                    }
                    catch (Exception ee)
                    {
                        // ConstantsDll.TWELVE is used as a format string with the exception as its
                        // only argument. The suffix names the step that failed, and the same tags
                        // appear in both branches.
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.MTCP01");
                    }

                    try
                    {
                        // Runs whether or not the archive step succeeded. The recursive delete
                        // removes Local and everything under it. A missing folder throws
                        // DirectoryNotFoundException, which is only logged.
                        System.IO.Directory.Delete(DFP + ConstantsDll.TEN + strUserEmail + ConstantsDll.TEN + "Local", true);
                    }
                    catch (Exception ee)
                    {
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.MTCP02");
                    }
                }
                else
                {
                    try
                    {
                        string strA, str1, strSavedFile;
                        strA = DateTime.Now.ToString("dd-MM-yyyy HH-mm");
                        str1 = "Outlook for Mac Archive_" + strA + ".olm";
                        strSavedFile = DFP + ConstantsDll.TEN + str1;
                        // Non-admin runs pass DFP itself as the first argument and save the
                        // archive directly in it.
                        Constants.class1Obj.CreateOLMFile(DFP, strSavedFile);
                    }
                    catch (Exception ee)
                    {
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.MTCP01");
                    }

                    try
                    {
                        // The same cleanup as the admin branch, but Local is taken directly under
                        // DFP.
                        System.IO.Directory.Delete(DFP + ConstantsDll.TEN + "Local", true);
                    }
                    catch (Exception ee)
                    {
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.MTCP02");
                    }
                }
            }

            try
            {
                // For these export types the logged destination is IMAPEmailDest joined to DFP by
                // ConstantsDll.TEN. Every other type logs DFP alone.
                if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
                {
                    LogDll.WriteLog("Destination Path : " + IMAPEmailDest + ConstantsDll.TEN + DFP);
                }
                else
                {
                    LogDll.WriteLog("Destination Path : " + DFP);
                }
                LogDll.WriteLog("==============================================");
                LogDll.WriteLog(ConstantsDll.FOUR);
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.MTCP03");
            }


            int iFinalFolderCount = 0;
            try
            {
                // Processed folders are the final input list count minus the skipped ones: 12
                // entries with 3 skipped gives 9. If inputListFin is null the exception is logged
                // and the count stays 0.
                iFinalFolderCount = Constants.class1Obj.inputListFin.Count - iTotFoldersSkippedCount;
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.MTCP04");
            }

            try
            {
                // Logs the processed count and then the full list count, joined by
                // ConstantsDll.TEN; with the numbers above that is 9 and then 12.
                LogDll.WriteLog("Total Folders Processed :" + iFinalFolderCount.ToString() + ConstantsDll.TEN + Constants.class1Obj.inputListFin.Count.ToString());
                LogDll.WriteLog("Total Folders Skipped :" + iTotFoldersSkippedCount.ToString());
                // Only type 25 labels the message counter as processed; type 24 and every other
                // type use the converted label.
                if (iExportType == 24)
                    LogDll.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
                else if (iExportType == 25)
                    LogDll.WriteLog("Total Messages Processed : " + iTotConvertedEmailsCount.ToString());
                else
                    LogDll.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
                LogDll.WriteLog("Total Messages Failed : " + (iTotFailedEmailsCount).ToString());
                // iTotAttDeletedCount is printed under a different label for types 24 and 25, and
                // is not printed at all for other types.
                if (iExportType == 24)
                    LogDll.WriteLog("Total Attachments Removed: " + iTotAttDeletedCount.ToString());
                if (iExportType == 25)
                    LogDll.WriteLog("Total Email ID Extracted: " + iTotAttDeletedCount.ToString());
                LogDll.WriteLog(ConstantsDll.FOUR);

                // StopFlag is read only here, after the counts, and decides whether the summary
                // ends as aborted or as completed.
                if (StopFlag)
                {
                    LogDll.WriteLog("Conversion aborted.");
                }
                else
                {
                    LogDll.WriteLog("Conversion completed successfully");
                }
                LogDll.WriteLog(ConstantsDll.SIX);
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.MTCP05");
            }

            try
            {
                // Both updates go onto the main thread's queue in this order, so
                // UpdateExportStatus runs before OnExportComplete. This method returns without
                // waiting for either of them.
                BeginInvokeOnMainThread(new System.Action(() =>
                {
                    UpdateExportStatus();
                })
                    );

                BeginInvokeOnMainThread(new System.Action(() =>
                {
                    OnExportComplete();
                })
                    );
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.MTCP06");
            }


        }

        
        /// <summary>
        /// Reads the product type from the config file into strProductType and adapts the window
        /// title and destination list to it.
        /// </summary>
        public void PostActivation()
        {
            strProductType = Constants.class1Obj.ReadEntryFromConfigFile();
            // Type "2" gets the standard title and loses eight entries from Tab2Combo. Index 0 is
            // then selected among the entries that remain.
            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                    Tab2Combo.RemoveItem(ConstantsDll.MI);
                    Tab2Combo.RemoveItem(ConstantsDll.SG);
                    Tab2Combo.RemoveItem(ConstantsDll.FOS);
                    Tab2Combo.RemoveItem(ConstantsDll.MH);
                    Tab2Combo.RemoveItem(ConstantsDll.NINETEEN);
                    Tab2Combo.RemoveItem(ConstantsDll.TENEIGHTEEN);
                    Tab2Combo.RemoveItem(ConstantsDll.TENSEVENTEEN);
                    Tab2Combo.RemoveItem(ConstantsDll.TWENTY);
                    Tab2Combo.SelectItem(0);
                }
                catch (Exception ee)
                {
                    string log = string.Format(ConstantsDll.TWELVE, ee);
                    LogDll.WriteErrorLog(" " + log + " in VC.PA01");
                }
            }
            else
            {
                try
                {
                    // Type "3" gets the pro title. Any other value, including an empty or
                    // unrecognised one, gets the demo title.
                    if (strProductType == "3")
                        SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                    else
                        SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                }
                catch (Exception ee)
                {
                    string log = string.Format(ConstantsDll.TWELVE, ee);
                    LogDll.WriteErrorLog(" " + log + " in VC.PA02");
                }
            }
        }

        /// <summary>
        /// Only the two batch-mode segues are handled; any other identifier gets only the base
        /// behaviour.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            base.PrepareForSegue(segue, sender);
            switch (segue.Identifier)
            {
                case "BatchModeDlg":
                    // The dialog's events call back into this controller, and Presentor hands the
                    // dialog a reference to it.
                    var dialog = segue.DestinationController as BatchModeDlg;
                    // When the dialog signals that its checkbox should be cleared, the Tab 1
                    // batch-mode box is unchecked.
                    dialog.OffTab1CheckBox += (s, e) => {
                        Tab1BatchModeCheck.State = NSCellStateValue.Off;                        
                    };

                    // Port, host and the window choices are read here, in the event handler,
                    // before the worker starts. BatchMode_Thread then works from these stored
                    // values.
                    dialog.StartProcessing += (s, e) => {
                        Tab1PortG = Tab1Port.StringValue.Trim();
                        Tab1HostG = Tab1Host.StringValue.Trim();
                        ReadWindowChoices();

                        // Each start request creates a new BackgroundWorker that runs
                        // BatchMode_Thread on a pool thread. Nothing here keeps a reference to it
                        // or waits for it to finish.
                        var worker = new System.ComponentModel.BackgroundWorker();
                        worker.DoWork += new System.ComponentModel.DoWorkEventHandler(BatchMode_Thread);
                        worker.RunWorkerAsync();
                    };
                    dialog.Presentor = this;
                    break;
                case "DestBatchModeDlg":
                    // For the destination dialog, Presentor is set inside each event handler
                    // instead of when the segue is prepared.
                    var dialogDest = segue.DestinationController as DestBatchModeDlg;
                    dialogDest.OffTab1CheckBox += (s, e) => {
                        Tab2BatchModeCheck.State = NSCellStateValue.Off;
                        dialogDest.Presentor = this;
                    };

                    dialogDest.StartProcessing += (s, e) => {
                        dialogDest.Presentor = this;
                        // Runs Tab2StartBackupClickBatchMode directly in the event handler,
                        // without the worker that the source dialog uses.
                        Tab2StartBackupClickBatchMode();                        
                    };
                    break;
            }
        }

        /// <summary>
        /// IMAPAppendAlertReturnFlag becomes 1 only when Tab2MailBeeLogin returns without throwing.
        /// It becomes 0 when the port cannot be parsed.
        /// </summary>
        public void IMAPAppendAlert()
        {
            try
            {

                int iResult = 1001;

                if (iResult == 1001)
                {                    
                    int iPort;                    
                    // A non-numeric or empty IMAPPortDest throws here. The outer catch logs it and
                    // sets the flag to 0 before any login is tried.
                    iPort = int.Parse(IMAPPortDest);
                    try
                    {
                        Tab2MailBeeLogin();
                        IMAPAppendAlertReturnFlag = 1;
                    }
                    catch (Exception ee)
                    {
                        // A failed login is only logged. IMAPAppendAlertReturnFlag keeps whatever
                        // value it held before this call.
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.IAA01");
                    }

                }

                if (iResult == 1002)
                {
                    IMAPAppendAlertReturnFlag = 1;
                }
            }


            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.IAA02");
                IMAPAppendAlertReturnFlag = 0;
            }

        }

        /// <summary>
        /// bIsThreadRunning is cleared only after StartDropBoxSaving returns. If that call throws,
        /// the flag keeps its old value.
        /// </summary>
        public void ThreadDPUpload()
        {
            DropBoxImplDll.StartDropBoxSaving();
            bIsThreadRunning = false;
        }

        /// <summary>
        /// Same pattern as ThreadDPUpload: the flag is cleared only after upload returns normally.
        /// </summary>
        public void ThreadGDUpload()
        {
            GoogleDriveAPIV3Dll.upload();
            bIsThreadRunning = false;
        }

        /// <summary>
        /// DestPopupAuth and AuthCombo are always disabled and enabled together; EnableAuthButton
        /// below is the reverse.
        /// </summary>
        public void DisableAuthButton()
        {
            DestPopupAuth.Enabled = false;
            AuthCombo.Enabled = false;
        }

        public void EnableAuthButton()
        {
            DestPopupAuth.Enabled = true;
            AuthCombo.Enabled = true;
        }

        /// <summary>
        /// Focus moves to the start button only while it is enabled; otherwise nothing changes.
        /// </summary>
        public void SetFocusOnStartButton()
        {
            if(Tab2StartBackup.Enabled)
                Tab2StartBackup.BecomeFirstResponder();
        }


        /// <summary>
        /// Finds or creates the FolderTable row for one folder of one user and sets
        /// FolderTableIndex to it. lastID and FolderTableIndex are reset to 0 and only become
        /// nonzero when a row is found or made, so a fresh folder starts from the beginning and a
        /// failed lookup leaves no other folder's row to update. Depends on RootTableIndex
        /// already set by CreateRowinRootTable; with no matching UserTable row nothing is written
        /// and the method still returns true.
        /// </summary>
        public bool CreateRowInFolderTable(FolderTableRecord obj, ref int lastID)
        {
            lastID = 0;
            FolderTableIndex = 0;
            // The database must already exist, made by CreateRowinRootTable; a missing file
            // returns false before any connection is made, so nothing is created here.
            string databasePath = Constants.DatabasePath;
            if (!File.Exists(databasePath))
                return false;

            SqliteConnection m_dbConnection = null;
            try
            {
                m_dbConnection = new SqliteConnection("Data Source=" + databasePath);
                if (m_dbConnection != null)
                {
                    m_dbConnection.Open();
                    if(m_dbConnection.State != System.Data.ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
                        return false;
                    }
                    
                    SqliteCommand oAdapter = m_dbConnection.CreateCommand();
                    if(oAdapter != null)
                    {
                        // The user row is searched only under the current RootTableIndex, so the
                        // same email under another root row does not match.
                        oAdapter.CommandText = "SELECT * FROM UserTable WHERE FKey = @FKey AND UEmail = @UEmail";
                        oAdapter.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
                        oAdapter.Parameters.Add("@UEmail", System.Data.DbType.String).Value = obj.uName;

                        SqliteDataReader result = oAdapter.ExecuteReader();
                        if (result.HasRows)
                        {
                            if (!result.Read())
                                return false;

                            // The key is read by position from column 0, so this relies on the key
                            // being the first column of UserTable.
                            int userIndex = result.GetInt32(0);

                            bool bFlag = false;
                            SqliteCommand oAdapter1 = m_dbConnection.CreateCommand();
                            // A folder is matched on user, name and UidValidity together. The same
                            // folder name with a new UidValidity gets a fresh row, and lastID
                            // stays 0.
                            oAdapter1.CommandText = "SELECT * FROM FolderTable WHERE FKey = @FKey AND FolderName = @FolderName AND UidValidity = @UidValidity";
                            oAdapter1.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = userIndex;
                            oAdapter1.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
                            oAdapter1.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;

                            SqliteDataReader result1 = oAdapter1.ExecuteReader();
                            if(result1.HasRows)
                            {
                                bFlag = true;
                                if (!result1.Read())
                                    return false;

                                FolderTableIndex = result1.GetInt32(0);
                                // Column 5 is read by position into lastID, so a folder that was
                                // seen before reports its stored value to the caller.
                                lastID = result1.GetInt32(5);
                            }
                            oAdapter1.Dispose();

                            if (!bFlag)
                            {
                                SqliteCommand oAdapter2 = m_dbConnection.CreateCommand();
                                // A new row stores uidNext and lastEmailReadID from obj, a status
                                // of 0 and the database's current time.
                                oAdapter2.CommandText = "INSERT INTO FolderTable (FKey, FolderName, UidValidity, UidNext, LastSeq, LastTime, StatusFlag) VALUES(@FKey, @FolderName, @UidValidity, @UidNext, @LastSeq, CURRENT_TIMESTAMP, @StatusFlag)";
                                oAdapter2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = userIndex;
                                oAdapter2.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
                                oAdapter2.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;
                                oAdapter2.Parameters.Add("@UidNext", System.Data.DbType.Int32).Value = obj.uidNext;
                                oAdapter2.Parameters.Add("@LastSeq", System.Data.DbType.Int32).Value = obj.lastEmailReadID;
                                oAdapter2.Parameters.Add("@StatusFlag", System.Data.DbType.Int32).Value = 0;

                                // The key is read back with the same three-field lookup. If the
                                // insert did not add exactly one row, FolderTableIndex stays 0 and
                                // the method still returns true.
                                if (oAdapter2.ExecuteNonQuery() == 1)
                                {
                                    SqliteCommand oAdapter3 = m_dbConnection.CreateCommand();
                                    oAdapter3.CommandText = "SELECT * FROM FolderTable WHERE FKey = @FKey AND FolderName = @FolderName AND UidValidity = @UidValidity";
                                    oAdapter3.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = userIndex;
                                    oAdapter3.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
                                    oAdapter3.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;

                                    SqliteDataReader result3 = oAdapter3.ExecuteReader();
                                    if (result3.HasRows)
                                    {
                                        if (!result3.Read())
                                            return false;

                                        FolderTableIndex = result3.GetInt32(0);
                                    }
                                    oAdapter3.Dispose();
                                }

                                oAdapter2.Dispose();
                            }
                        }
                    }
                    oAdapter.Dispose();

                    m_dbConnection.Close();
                }
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.UUT.001");
                return false;
            }
            finally
            {
                // The finally block also closes the connection on the early returns inside the
                // try, such as a failed Read.
                m_dbConnection?.Close();
            }
            return true;
        }

        /// <summary>
        /// Writes progress for the folder chosen by the last CreateRowInFolderTable call. The row
        /// is picked by FolderTableIndex, and only lastEmailReadID and status are taken from obj.
        /// The affected-row count is not checked, so an update that matches no row still returns
        /// true.
        /// </summary>
        public bool UpdateFolderTable(FolderTableRecord obj)
        {
            string databasePath = Constants.DatabasePath;
            // Unlike CreateRowinRootTable, this never creates the database; a missing file returns
            // false.
            if (!File.Exists(databasePath))
                return false;

            SqliteConnection m_dbConnection = null;
            try
            {
                m_dbConnection = new SqliteConnection("Data Source=" + databasePath);
                if (m_dbConnection != null)
                {
                    m_dbConnection.Open();
                    if (m_dbConnection.State != System.Data.ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
                        return false;
                    }

                    SqliteCommand oAdapter = m_dbConnection.CreateCommand();
                    if (oAdapter != null)
                    {
                        // LastTime is taken from the database clock on every update, not from the
                        // caller.
                        oAdapter.CommandText = "UPDATE FolderTable SET  LastSeq=@LastSeq, LastTime=CURRENT_TIMESTAMP, StatusFlag=@StatusFlag WHERE IndexP = @Index";
                        oAdapter.Parameters.Add("@Index", System.Data.DbType.Int32).Value = FolderTableIndex;
                        oAdapter.Parameters.Add("@LastSeq", System.Data.DbType.Int32).Value = obj.lastEmailReadID;
                        oAdapter.Parameters.Add("@StatusFlag", System.Data.DbType.Int32).Value = obj.status;

                        oAdapter.ExecuteNonQuery();
                    }
                    m_dbConnection.Close();
                }
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.UUT.001");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds or creates the RootTable row for this source/destination pair and the UserTable
        /// row for each listed user, filling RootTableIndex and UsersTableList. Both are cleared
        /// first, so after a false return they hold only what was found before the failure.
        /// </summary>
        public bool CreateRowinRootTable(RootTableRecord obj)
        {
            UsersTableList.Clear();
            RootTableIndex = 0;
            string databasePath = Constants.DatabasePath;
            // The first run makes the database from the schema that ships beside the program.
            bool newDatabase = !File.Exists(databasePath);
            if (newDatabase)
                Directory.CreateDirectory(Path.GetDirectoryName(databasePath));

            SqliteConnection m_dbConnection = null;
            try
            {
                m_dbConnection = new SqliteConnection("Data Source=" + databasePath);
                if (m_dbConnection != null)
                {
                    m_dbConnection.Open();
                    if (m_dbConnection.State != System.Data.ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
                        return false;
                    }
                    // The schema runs only when the file did not exist before this call, right
                    // after the connection opens, so an existing database is never initialised
                    // again. A missing Backup.sql throws into the outer catch, and the method
                    // returns false.
                    if (newDatabase)
                    {
                        SqliteCommand oSchema = m_dbConnection.CreateCommand();
                        oSchema.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Backup.sql"));
                        oSchema.ExecuteNonQuery();
                        oSchema.Dispose();
                    }

                    bool rootTableRowExists = false;
                    try
                    {
                        SqliteCommand oAdapter = m_dbConnection.CreateCommand();
                        if (oAdapter != null)
                        {
                            // A root row is matched on all five values: source, source email,
                            // destination, destination email and uid. Changing any one of them
                            // gives a new root row with its own user rows.
                            oAdapter.CommandText = "SELECT * FROM RootTable WHERE Email_Source = @Email_Source AND Source = @Source AND Dest = @Dest AND Email_Dest = @Email_Dest AND Userid = @Userid";
                            oAdapter.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
                            oAdapter.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
                            oAdapter.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
                            oAdapter.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
                            oAdapter.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;
                             
                            SqliteDataReader result = oAdapter.ExecuteReader();
                            if (result.HasRows)
                            {
                                rootTableRowExists = true;
                                if (!result.Read())
                                    return false;
                                // Column 0 is read by position as the key of the root row.
                                int index = result.GetInt32(0);
                                RootTableIndex = index;                                
                            }
                            oAdapter.Dispose();
                        }                       
                    }
                    catch (Exception ee)
                    {
                        string log = string.Format(ConstantsDll.TWELVE, ee);
                        LogDll.WriteErrorLog(" " + log + " in VC.CRIT1.001");
                        m_dbConnection.Close();
                        return false;
                    }

                    // An existing root row keeps its users. Each listed user is looked up and
                    // inserted if missing, and obj.usersF gets "YES" or "NO" in the same order as
                    // obj.users.
                    if (rootTableRowExists)
                    {
                        foreach (string destUser in obj.users)
                        {                            
                            // An error for one user is logged and the loop moves on to the next.
                            // That user may then have no entry in UsersTableList.
                            try
                            {
                                SqliteCommand oAdapterU = m_dbConnection.CreateCommand();
                                if (oAdapterU != null)
                                {
                                    oAdapterU.CommandText = "SELECT * FROM UserTable WHERE FKey = @FKey AND UEmail = @UEmail";
                                    oAdapterU.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
                                    oAdapterU.Parameters.Add("@UEmail", System.Data.DbType.String).Value = destUser;

                                    SqliteDataReader result = oAdapterU.ExecuteReader();
                                    if (result.HasRows)
                                    {
                                        obj.usersF.Add("YES");
                                        if (!result.Read())
                                            return false;
                                        int index = result.GetInt32(0);
                                        // After the loop, UserTableIndex holds the key of the last
                                        // user that was processed.
                                        UserTableIndex = index;
                                        // Each entry is the email, ConstantsDll.TWOFOUR, then the
                                        // row key, for example the email followed by the separator
                                        // and "7". GetUserTableName splits the entry back apart.
                                        string destUserName = destUser + ConstantsDll.TWOFOUR + index.ToString();
                                        UsersTableList.Add(destUserName);
                                    }
                                    else
                                    {
                                        obj.usersF.Add("NO");
                                        SqliteCommand oAdapter1 = m_dbConnection.CreateCommand();
                                        oAdapter1.CommandText = "INSERT INTO UserTable (FKey, UEmail) VALUES(@FKey, @UEmail)";
                                        oAdapter1.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
                                        oAdapter1.Parameters.Add("@UEmail", System.Data.DbType.String).Value = destUser;

                                        if (oAdapter1.ExecuteNonQuery() == 1)
                                        {
                                            SqliteCommand oAdapter2 = m_dbConnection.CreateCommand();
                                            oAdapter2.CommandText = "SELECT * FROM UserTable WHERE FKey = @FKey AND UEmail = @UEmail";
                                            oAdapter2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
                                            oAdapter2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = destUser;

                                            SqliteDataReader result1 = oAdapter2.ExecuteReader();
                                            if (result1.HasRows)
                                            {
                                                if (!result1.Read())
                                                    return false;
                                                int index = result1.GetInt32(0);
                                                UserTableIndex = index;
                                                string destUserName = destUser + ConstantsDll.TWOFOUR + index.ToString();
                                                UsersTableList.Add(destUserName);
                                            }
                                            oAdapter2.Dispose();
                                        }
                                        oAdapter1.Dispose();
                                    }
                                }
                                oAdapterU.Dispose();
                            }
                            catch (Exception ee)
                            {
                                string log = string.Format(ConstantsDll.TWELVE, ee);
                                LogDll.WriteErrorLog(" " + log + " in VC.CRIT1.001");
                            }
                        }
                    }                        
                    else
                    {
                        // With no matching root row, the row is inserted and then read back to get
                        // its key. Every listed user is then inserted without first checking
                        // whether it exists.
                        SqliteCommand oAdapter = m_dbConnection.CreateCommand();
                        if (oAdapter != null)
                        {
                            oAdapter.CommandText = "INSERT INTO RootTable (Source, Email_Source, Dest, Email_Dest, Ip, Country, Userid) VALUES(@Source,@Email_Source,@Dest,@Email_Dest, @Ip, @Country, @Userid)";
                            oAdapter.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
                            oAdapter.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
                            oAdapter.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
                            oAdapter.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
                            oAdapter.Parameters.Add("@Ip", System.Data.DbType.String).Value = obj.ip;
                            // The country stored is the display name of the region taken from the
                            // current culture settings, not anything from obj.
                            String y = RegionInfo.CurrentRegion.DisplayName;
                            oAdapter.Parameters.Add("@Country", System.Data.DbType.String).Value = y;
                            oAdapter.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;

                            // Any insert that does not add exactly one row returns false at once.
                            // Rows already written in this call stay in the database.
                            if (oAdapter.ExecuteNonQuery() != 1)
                            {
                                return false;
                            }

                            SqliteCommand oAdapter1 = m_dbConnection.CreateCommand();
                            oAdapter1.CommandText = "SELECT * FROM RootTable WHERE Userid = @Userid AND Email_Source = @Email_Source AND Source = @Source AND Dest = @Dest AND Email_Dest = @Email_Dest";
                            oAdapter1.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
                            oAdapter1.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
                            oAdapter1.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
                            oAdapter1.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
                            oAdapter1.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;

                            SqliteDataReader result = oAdapter1.ExecuteReader();
                            if (result.HasRows)
                            {
                                if (!result.Read())
                                    return false;
                                int RootTableIndexLocal = result.GetInt32(0);
                                RootTableIndex = RootTableIndexLocal;

                                // This branch fills UsersTableList but sets neither UserTableIndex
                                // nor obj.usersF.
                                foreach (string destUser in obj.users)
                                {
                                    SqliteCommand oAdapter2 = m_dbConnection.CreateCommand();
                                    oAdapter2.CommandText = "INSERT INTO UserTable (FKey, UEmail) VALUES(@FKey, @UEmail)";
                                    oAdapter2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndexLocal;
                                    oAdapter2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = destUser;

                                    if( oAdapter2.ExecuteNonQuery() != 1)
                                    {
                                        return false;
                                    }

                                    SqliteCommand oAdapter3 = m_dbConnection.CreateCommand();
                                    oAdapter3.CommandText = "SELECT * FROM UserTable WHERE FKey = @FKey AND UEmail = @UEmail";
                                    oAdapter3.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndexLocal;
                                    oAdapter3.Parameters.Add("@UEmail", System.Data.DbType.String).Value = destUser;

                                    SqliteDataReader result1 = oAdapter3.ExecuteReader();
                                    if (result1.HasRows)
                                    {
                                        if (!result1.Read())
                                            return false;
                                        int index = result1.GetInt32(0);                                    
                                        string destUserName = destUser + ConstantsDll.TWOFOUR + index.ToString();
                                        UsersTableList.Add(destUserName);
                                    }
                                }
                            }
                        }                            
                        else
                        {
                            // A root row that cannot be read back after its insert counts as a
                            // failure.
                            return false;
                        }
                    }
                    m_dbConnection.Close();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.CRIT1.001");
                return false;
            }
            finally
            {
                // The finally block closes the connection on every return inside the try,
                // including the early false returns.
                m_dbConnection?.Close();
            }
            return true;
        }

        /// <summary>
        /// Returns, in TableName, the key text of the first UsersTableList entry for UserEmail,
        /// such as "7". When no entry matches, TableName is left unchanged and the method returns
        /// false.
        /// </summary>
        public bool GetUserTableName(string UserEmail, ref string TableName)
        {
            bool bResult = false;
            try
            {
                foreach (string userT in UsersTableList)
                {
                    // The prefix includes the separator, so the key part starts right after the
                    // email and the separator.
                    if (userT.StartsWith(UserEmail + ConstantsDll.TWOFOUR))
                    {
                        // The entry is the email, the one-character separator, then the key.
                        string sNew = userT.Substring(UserEmail.Length + 1);
                        bResult = true;
                        TableName = sNew;
                        break;
                    }
                }
            }
            catch (Exception ee)
            {
                string log = string.Format(ConstantsDll.TWELVE, ee);
                LogDll.WriteErrorLog(" " + log + " in VC.GUTN.001");
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// Fetches a plain HTML page from a public IP-echo service and returns the text between the
        /// "Address: " marker and "&lt;/body&gt;". Network errors are not caught here and reach the
        /// caller.
        /// </summary>
        public string GetIP()
        {
            string ip = "";
            using (WebResponse response = WebRequest.Create("http://checkip.dyndns.org/").GetResponse())
            using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                ip = reader.ReadToEnd();

            // 9 is the length of "Address: ", so first points just past the marker; for a body
            // ending "Address: X</body>" the result is "X". Without the marker, IndexOf gives -1
            // and the cut starts at offset 8.
            int first = ip.IndexOf("Address: ") + 9;
            int last = ip.LastIndexOf("</body>");
            ip = ip.Substring(first, last - first);
            return ip;
        }

        /// <summary>
        /// Storyboard outlets: each property is bound to its control when the view is loaded from
        /// the storyboard.
        /// </summary>
        [Outlet]
        NSButton ActLic { get; set; }

        [Outlet]
        NSButton AdminCsv { get; set; }

        [Outlet]
        NSButton AdminCSVHelp { get; set; }

        [Outlet]
        NSTextField AdminCsvL1 { get; set; }

        [Outlet]
        NSTextField AdminCsvL2 { get; set; }

        [Outlet]
        NSTextField AdminLabel { get; set; }

        /// <summary>
        /// Enabled and disabled together with DestPopupAuth by the auth toggle methods above.
        /// </summary>
        [Outlet]
        NSComboBox AuthCombo { get; set; }

        [Outlet]
        NSButton AuthHelp { get; set; }

        [Outlet]
        NSButton AuthReset { get; set; }

        [Outlet]
        NSTextField AuthText { get; set; }

        [Outlet]
        NSButton BackButton { get; set; }

        [Outlet]
        NSBox Box1 { get; set; }

    }
}
