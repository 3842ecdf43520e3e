/*
 * Runs a second pass over the message numbers in FailedList. Each one is downloaded again from the
 * selected IMAP folder through MailBee, turned into an Aspose MailMessage and a MAPI copy,
 * optionally filtered, and then written out in the form chosen by iExportType: a PST folder
 * object, a saved file, a storage writer, a CSV row, a PDF build, helper calls on
 * Constants.class1Obj, or an append to a destination IMAP folder. All steps share state with the
 * rest of the partial ViewController and with Constants.class1Obj: per-folder lists picked by
 * iForIndex, running totals, stop flags and progress fields. Status, progress and alert work is
 * posted to the main thread with BeginInvokeOnMainThread, while this method blocks its own thread
 * polling flags until an alert answers. Numbers that fail again at download or parsing go into
 * NewFailedList for a later pass; other failures only change the counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using AppKit;
using Aspose.Email;
using Aspose.Email.Clients.Exchange.WebService.Schema;
using Aspose.Email.Clients.Exchange.WebService.Soap;
using Aspose.Email.Exceptions;
using Aspose.Email.Office;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Aspose.Words.Loading;
using Dropbox.Api;
using Dropbox.Api.Files;
using Foundation;
using MailBee;
using MailBee.ImapMail;
using MailBee.Mime;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Mono.Data.Sqlite;
using NReco.Csv;
using Application = Microsoft.Graph.Models.Application;

using MailMessage = Aspose.Email.MailMessage;
using Attachment = Aspose.Email.Attachment;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Works through FailedList on the calling thread, so it blocks whenever it waits on an
		/// alert. imapClientObjMailBee must already have folder item selected. It is reassigned
		/// locally after a reconnect, so the caller's variable keeps the old client. tempIndex is a
		/// by-value counter used only to name OLM output files.
		/// </summary>
		public void retry(Imap imapClientObjMailBee, string item, int tempIndex)
		{
			// NewFailedList is emptied here and then filled only with numbers whose download or
			// parsing fails again. FailedList itself is only read during the loop.
			NewFailedList.Clear();
			foreach (int i in FailedList)
			{
				// str1 and str2 are reset for each message, so the catch at the bottom sees the
				// number and subject line of the message being handled when an error escaped, or
				// empty strings if it escaped before they were set.
				string str1 = string.Empty;
				string str2 = string.Empty;
				try
				{
					// StopFlag is read before each message and again after its export step. The
					// IMAP append branch below sets it when SkipFile is set.
					if (StopFlag)
						return;
					// When strProductType equals ConstantsDll.TWOFIVE, the pass ends once the
					// running converted total reaches 25. That total includes whatever it held
					// when the method was entered, not just conversions from this pass.
					if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25) return;

					// index is the current folder slot. It picks the entry in every per-folder
					// list below: failed, converted and total counts, status, output targets and
					// curFolderList.
					int index = iForIndex;
					MailMessage mailMessage = null;
					MailBee.Mime.MailMessage mm = null;

					try
					{
						// With false as the second argument, i is read as a message sequence
						// number in the selected folder, not a UID. A null result is counted as a
						// failure and the number is kept in NewFailedList for a later pass.
						mm = imapClientObjMailBee.DownloadEntireMessage(i, false);
						if (mm == null)
						{
							++iTotFailedEmailsCount;
							try
							{
								// The counter, the NewFailedList entry and the status update share
								// one try. If index is outside the per-folder list, the exception
								// is logged and the number is not added to NewFailedList.
								++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
								NewFailedList.Add(i);
								BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
							}
							catch (Exception ex)
							{
								string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
								LogDll.WriteErrorLog(" " + msg + " in VC.TPR0201");
							}
							continue;
						}
					}
					catch (Exception ex)
					{
						// Any download exception is treated as a possible lost connection. While
						// the connectivity check fails, an alert is posted and this thread waits
						// until Connection1AlertResponse becomes 1. It then leaves the loop if
						// Connection1AlertFlag is false, or checks the connection again if it is
						// true.
						try
						{
							while (!CheckForInternetConnection1())
							{
								Connection1AlertResponse = (int)0;
								BeginInvokeOnMainThread(() => { Connection1Alert(); });
								// This wait has no timeout. The thread sleeps ConstantsDll.ONHUDL
								// per round until the response changes, so the alert must set
								// Connection1AlertResponse to 1 for the pass to go on.
								while (Connection1AlertResponse != 1)
								{
									Thread.Sleep(ConstantsDll.ONHUDL);
								}
								if (Connection1AlertFlag == false)
									break;
							}
						}
						catch (Exception ex2)
						{
							string msg = string.Format(ConstantsDll.TWELVE, (object)ex2);
							LogDll.WriteErrorLog(" " + msg + " in VC.TPR201.01");
						}
						// A false Connection1AlertFlag ends the whole pass here. The remaining
						// numbers of FailedList are neither retried nor added to NewFailedList. If
						// the connection was up from the start, the flag keeps whatever value it
						// had before.
						if (Connection1AlertFlag == false)
							return;
						string msg1 = string.Format(ConstantsDll.TWELVE, (object)ex);
						LogDll.WriteErrorLog(" " + msg1 + " in VC.TPR01");
						LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + item);
						// The message is counted as failed and kept for another pass before any
						// reconnect is tried. It is not downloaded a second time within this loop.
						++iTotFailedEmailsCount;
						try
						{
							++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
							NewFailedList.Add(i);
							BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
						}
						catch (Exception ex2)
						{
							string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
							LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR02");
						}
						try
						{
							// The old session is dropped first; an error while disconnecting is
							// ignored. Tab1NextThread_LoginForLib2 then fills imapClientObjMailBee
							// by ref from the stored source settings, and a failed login leaves it
							// null.
							imapClientObjMailBee.Disconnect();
						}
						catch
						{
						}
						imapClientObjMailBee = null;
						try
						{
							Constants.class1Obj.Tab1NextThread_LoginForLib2(ref imapClientObjMailBee, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
						}
						catch (Exception ex2)
						{
							string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
							LogDll.WriteErrorLog(" " + msg2 + " in VC.Thread03001");
							imapClientObjMailBee = null;
						}
						// The folder is selected again after login because message numbers refer
						// to the selected folder. If login failed, the client stays null, so the
						// next download throws and this same reconnect path runs again for each
						// remaining number.
						if (imapClientObjMailBee != null)
						{
							LogDll.WriteErrorLog("Server Connected again");
							imapClientObjMailBee.SelectFolder(item);
						}
						continue;
					}

					// The MailBee message is serialized to memory and rewound to position 0 so
					// that MailMessage.Load reads from the start. Without the rewind, Load would
					// begin at the end of the written data.
					MemoryStream tempStream = new MemoryStream();
					mm.SaveMessage(tempStream);
					tempStream.Position = 0;
					mailMessage = MailMessage.Load(tempStream);
					if (mailMessage == null)
					{
						++iTotFailedEmailsCount;
						try
						{
							++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
							NewFailedList.Add(i);
							BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
						}
						catch (Exception ex)
						{
							string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
							LogDll.WriteErrorLog(" " + msg + " in VC.TPR0201001");
						}
						continue;
					}

					BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
					try
					{
						// str2 holds the message number, and str1 holds the subject, sender and
						// date joined by ConstantsDll.NINE. Both are read only by the outer catch
						// below.
						str2 = i.ToString();
						str1 = mailMessage.Subject + ConstantsDll.NINE + mailMessage.From + ConstantsDll.NINE + mailMessage.Date.ToString();
					}
					catch (Exception ex)
					{
						string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
						LogDll.WriteErrorLog(" " + msg + " in VC.Thread20");
					}


					// flag1 starts true, so the message is exported when filtering is off or when
					// CheckMessageSave throws. Only a false result from the filter skips the
					// message, and then no counter changes and tempIndex still advances.
					bool flag1 = true;
					if (T3C1)
					{
						try
						{
							flag1 = Constants.class1Obj.CheckMessageSave(mailMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
						}
						catch (Exception ex)
						{
						}
					}

					if (flag1)
					{
						try
						{
							try
							{
								// If setting UTF-8 as the body encoding fails, the failure is only
								// logged and the export continues with the message's existing
								// encoding.
								mailMessage.BodyEncoding = Encoding.UTF8;
							}
							catch (Exception ex)
							{
								string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
								LogDll.WriteErrorLog(" " + msg + " in VC.TPR03");
							}
							// With both T3C2 and T3C22 set, the plain and HTML bodies, the
							// attachments and the linked resources are emptied before any output
							// is built. Each removal has its own try, so one failing step does not
							// stop the others.
							if (T3C2 && T3C22)
							{
								try
								{
									mailMessage.Body = "";
									mailMessage.HtmlBody = "";
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR04");
								}
								try
								{
									if (mailMessage.Attachments != null && ((Collection<Attachment>)mailMessage.Attachments).Count > 0)
									{
										((Collection<Attachment>)mailMessage.Attachments).Clear();
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR05");
								}
								try
								{
									if (mailMessage.LinkedResources != null && ((Collection<LinkedResource>)mailMessage.LinkedResources).Count > 0)
									{
										((Collection<LinkedResource>)mailMessage.LinkedResources).Clear();
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR06");
								}
							}
							Aspose.Email.Mapi.MapiMessage mapiMessage1 = (Aspose.Email.Mapi.MapiMessage)null;
							try
							{
								// The Unicode MAPI copy is used by the PST branch and handed to
								// the naming, CSV, HTML, PDF, DOCX, TXT and XML helpers. A null
								// result counts a failure and skips the message without adding it
								// to NewFailedList. An exception also counts a failure but has no
								// continue, so the chosen branch still runs with mapiMessage1
								// null.
								mapiMessage1 = Aspose.Email.Mapi.MapiMessage.FromMailMessage(mailMessage, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
								if (mapiMessage1 == null)
								{
									LogDll.WriteErrorLog(" mapiMessage is null in VC.TPR0701");
									++iTotFailedEmailsCount;
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR0801");
									}
									continue;
								}
							}
							catch (Exception ex)
							{
								string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
								LogDll.WriteErrorLog(" " + msg + " in VC.TPR07");
								++iTotFailedEmailsCount;

								try
								{
									++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex2)
								{
									string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
									LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR08");
								}
							}
							// Type 0 adds the MAPI message to the PST folder object kept for this
							// folder slot in inputListFinPSTFolderInfo.
							if (iExportType == 0)
							{
								try
								{
									Constants.class1Obj.inputListFinPSTFolderInfo[index].AddMessage(mapiMessage1);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR09");
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										++iTotFailedEmailsCount;

										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex2)
									{
										string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
										LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR10");
									}
									// After a failed add, the folder may now be complete. Once
									// converted plus failed reaches the folder total, its status
									// becomes ConstantsDll.SEVENFIVE, UpdateLog runs on a
									// background worker with this slot, and the main bar moves to
									// the end of the slot; for example, ProgressValue 20 and index
									// 2 give Progress 60.
									if (Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + Constants.class1Obj.FailedEMailsPerFolderCountList[index] >= Constants.class1Obj.TotEMailsPerFolderCountList[index])
									{
										LogDll.WriteErrorLog("1=Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] :" + Constants.class1Obj.ConvertedEMailsPerFolderCountList[index].ToString() + "Constants.class1Obj.FailedEMailsPerFolderCountList[index]" + Constants.class1Obj.FailedEMailsPerFolderCountList[index].ToString() + "TotEMailsPerFolderCountList[index]" + Constants.class1Obj.TotEMailsPerFolderCountList[index].ToString());
										Constants.class1Obj.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
										ThreadParam p = new ThreadParam("", index, 0);
										BackgroundWorker backgroundWorker1 = new BackgroundWorker();
										backgroundWorker1.DoWork += new DoWorkEventHandler(UpdateLog);
										backgroundWorker1.RunWorkerAsync(p);

										Progress = ProgressValue * (index + 1);
										BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
									}
									else
									{
										try
										{
											// Otherwise the intermediate bar shows how far into
											// the slot the folder is. With index 1, ProgressValue
											// 20, 2 converted and a total of 4, it is 1*20 +
											// 2*(20/4) = 30. Any exception from this arithmetic is
											// logged by the surrounding try.
											IntermediateProgress = (index * ProgressValue) + (Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] * (ProgressValue / Constants.class1Obj.TotEMailsPerFolderCountList[index]));
											BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR10-01");
										}
										// Under the ConstantsDll.TWOFIVE product type, a folder is
										// also closed once 25 of its messages have been handled,
										// whether converted or failed, using the same status, log
										// and progress steps as a complete folder.
										if (strProductType == ConstantsDll.TWOFIVE && Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + Constants.class1Obj.FailedEMailsPerFolderCountList[index] >= 25)
										{
											Constants.class1Obj.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
											ThreadParam p = new ThreadParam("", index, 0);
											BackgroundWorker backgroundWorker1 = new BackgroundWorker();
											backgroundWorker1.DoWork += new DoWorkEventHandler(UpdateLog);
											backgroundWorker1.RunWorkerAsync(p);

											Progress = ProgressValue * (index + 1);
											BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
										}
									}
									// A message that could not be added stays counted as failed
									// and skips the step below, as a failed save does in the
									// other branches.
									continue;
								}
								// A success moves one count from failed to converted, both for
								// this folder and in the running totals, so the sum stays the
								// same. For example, 3 failed and 10 converted become 2 failed and
								// 11 converted.
								try
								{
									--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									--iTotFailedEmailsCount;

									++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
									++iTotConvertedEmailsCount;
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR11");
								}
							}
							else if (iExportType == 1 || iExportType == 2)
							{
								string savingNameNew = string.Empty;
								string pathToSave = string.Empty;
								try
								{
									// Types 1 and 2 build the file name from the folder's
									// converted count, while the later branches pass
									// iCurConvertedEMailsPerFolder. If naming throws, the name
									// falls back to iCurConvertedEMailsPerFolder alone.
									savingNameNew = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, Constants.class1Obj.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR12");
									savingNameNew = iCurConvertedEMailsPerFolder.ToString();
								}
								// The path is DFP, the folder name and the saving name joined by
								// ConstantsDll.TEN and ending in ConstantsDll.FIVETHREE. If that
								// file exists, ConstantsDll.NINE and the converted count are
								// inserted before the ending; this second name is not checked for
								// existence again.
								pathToSave = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + savingNameNew + ConstantsDll.FIVETHREE;
								if (System.IO.File.Exists(pathToSave))
								{
									pathToSave = string.Empty;
									pathToSave = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + savingNameNew + ConstantsDll.NINE + Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
								}
								try
								{
									// Paths longer than 250 characters keep only their first 250
									// characters and get ConstantsDll.FIVETHREE back. While that
									// name exists, ConstantsDll.NINE and a counter starting at 0
									// are added. For example, a 300-character path becomes its
									// first 250 characters plus the ending, then the same prefix
									// with NINE0, NINE1 and so on after clashes.
									if (pathToSave.Length > 250)
									{
										string temPathToSave = "";
										temPathToSave = pathToSave.Remove(250, pathToSave.Length - 250);
										pathToSave = temPathToSave;
										pathToSave = pathToSave + ConstantsDll.FIVETHREE;
										int tempIndex1 = 0;
										while (System.IO.File.Exists(pathToSave))
										{
											pathToSave = temPathToSave + ConstantsDll.NINE + tempIndex1.ToString() + ConstantsDll.FIVETHREE;
											tempIndex1++;
										}
									}
									// Creating and closing an empty file tests whether the path
									// can be written. The test file is deleted at once. If it
									// could not be created, or could not be deleted, the path
									// falls back to DFP, ConstantsDll.TEN and the converted count
									// with ConstantsDll.FIVETHREE.
									System.IO.File.Create(pathToSave).Close();
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR13");
								}
								if (System.IO.File.Exists(pathToSave))
								{
									try
									{
										System.IO.File.Delete(pathToSave);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR14");
										pathToSave = DFP + ConstantsDll.TEN + Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
									}
								}
								else
								{
									pathToSave = DFP + ConstantsDll.TEN + Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
								}

								string mboxpath = "";
								// Type 2 first saves the message as a default MSG at mboxpath,
								// which is the same folder and name ending in ConstantsDll.SIXTWO.
								// It reloads that file and saves the reloaded copy as EMLX at
								// pathToSave with x appended, then removes the intermediate file
								// only after both saves succeed.
								if (iExportType == 2)
								{
									pathToSave = pathToSave + "x";
									mboxpath = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + savingNameNew + ConstantsDll.SIXTWO;
								}
								try
								{
									if (iExportType == 2)
									{
										mailMessage.Save(mboxpath, SaveOptions.DefaultMsg);
										MailMessage msgMessage = MailMessage.Load(mboxpath);
										msgMessage.Save(pathToSave, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
										if (System.IO.File.Exists(mboxpath))
										{
											System.IO.File.Delete(mboxpath);
										}
									}
									else
									{
										mailMessage.Save(pathToSave, SaveOptions.DefaultEml);
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR15");
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										++iTotFailedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex2)
									{
										string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
										LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR16");
									}
									continue;
								}
								try
								{
									--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									--iTotFailedEmailsCount;

									++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
									++iTotConvertedEmailsCount;
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR17");
								}
							}
							else if (iExportType == 3)
							{
								string savingName = string.Empty;
								string path = string.Empty;
								try
								{
									savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR18");
									savingName = iCurConvertedEMailsPerFolder.ToString();
								}
								// Type 3 builds its target path through GetMsgPath and writes through
								// SaveAsMsg, both with the ref message.
								Constants.class1Obj.GetMsgPath(ref path, DFP, curFolderList[index], savingName, iCurConvertedEMailsPerFolder);
								try
								{
									// SaveAsMsg receives mailMessage by ref, so it can replace the
									// instance. Nothing in this iteration reads the message after
									// this call except through the counters.
									Constants.class1Obj.SaveAsMsg(ref mailMessage, path);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR21");
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										++iTotFailedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex2)
									{
										string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
										LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR22");
									}
									continue;
								}
								try
								{
									--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									--iTotFailedEmailsCount;

									++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
									++iTotConvertedEmailsCount;
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR23");
								}
							}
							else if (iExportType == 4)
							{
								// Type 4 appends to the MboxStorageWriter stored for this slot.
								// The cast throws if the stored object is of another type, and
								// that exception is counted as a failure like a failed write.
								try
								{
									((MboxStorageWriter)Constants.class1Obj.inputListFinMBOXFileInfo[index]).WriteMessage(mailMessage);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR24");
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										++iTotFailedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex2)
									{
										string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
										LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR25");
									}
									continue;
								}
								try
								{
									--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									--iTotFailedEmailsCount;

									++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
									++iTotConvertedEmailsCount;
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR26");
								}
							}
							else if (iExportType == 5 || iExportType == 6)
							{
								// Type 6 writes through GetMhtPath and SaveAsMht. Type 5 goes through GetHtmlPaths,
								// SaveAsHtml and then SaveHtmlAttachments, and SaveHtmlAttachments runs after the counters have
								// already been moved to converted.
								if (iExportType == 6)
								{
									string savingName = string.Empty;
									string path = string.Empty;
									try
									{
										savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP28");
										savingName = iCurConvertedEMailsPerFolder.ToString();
									}
									// GetMhtPath takes savingName before the folder name, the
									// reverse of the order GetMsgPath uses. It returns the target
									// path through ref.
									Constants.class1Obj.GetMhtPath(ref path, DFP, savingName, curFolderList[index], iCurConvertedEMailsPerFolder);
									try
									{
										Constants.class1Obj.SaveAsMht(mailMessage, path);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP31");
										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.TP32");
										}
										continue;
									}
									try
									{
										--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										--iTotFailedEmailsCount;

										++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
										++iTotConvertedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP33");
									}
								}
								else
								{
									try
									{
										string savingName = string.Empty;
										string path = string.Empty;
										try
										{
											savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TP34");
											savingName = iCurConvertedEMailsPerFolder.ToString();
										}
										string path1 = DFP;
										// GetHtmlPaths fills in path1 and path through ref. tempFolder
										// keeps path as it was before SaveAsHtml, so SaveHtmlAttachments receives
										// the same folder.
										Constants.class1Obj.GetHtmlPaths(ref path1, ref path, DFP, savingName, curFolderList[index], iCurConvertedEMailsPerFolder);
										string tempFolder = path;
										try
										{
											Constants.class1Obj.SaveAsHtml(mailMessage, path);
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TP39");
											try
											{
												++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												++iTotFailedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex2)
											{
												string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
												LogDll.WriteErrorLog(" " + msg2 + " in VC.TP40");
											}
											continue;
										}
										try
										{
											--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											--iTotFailedEmailsCount;

											++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
											++iTotConvertedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TP41");
										}
										// An exception from SaveHtmlAttachments is caught by the
										// enclosing try and only logged, so the message stays
										// counted as converted even when its attachments were not
										// written.
										Constants.class1Obj.SaveHtmlAttachments(tempFolder, mapiMessage1, mailMessage, path1);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP53");
									}
								}
							}
							else if (iExportType == 7)
							{
								try
								{
									// The header text from strContentsDll is written only when
									// strCsvFileName does not exist yet. The write goes to this
									// slot's CSV path in UTF-8 and replaces any file already
									// there.
									if (!System.IO.File.Exists(strCsvFileName))
									{
										string strTempDll = Constants.class1Obj.strContentsDll;
										System.IO.File.WriteAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], strTempDll, System.Text.Encoding.UTF8);
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR55");
								}
								string tempCsvString = string.Empty;
								try
								{
									// GetCSVStringFromEmail receives the slot's attachment folder.
									// If it throws, tempCsvString stays empty, and the appends
									// below still run and count the message as converted.
									tempCsvString = Constants.class1Obj.GetCSVStringFromEmail(mapiMessage1, mailMessage, Constants.class1Obj.inputListFinCSVAttFolderInfo[index]);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR56");
								}
								try
								{
									// ConstantsDll.FOUR is appended before each row in a separate
									// call. If the second append fails, the first stays in the
									// file and the message is counted as failed.
									System.IO.File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
									System.IO.File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], tempCsvString);
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR57");
									try
									{
										++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										++iTotFailedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex2)
									{
										string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
										LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR58");
									}
									continue;
								}
								try
								{
									--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
									--iTotFailedEmailsCount;

									++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
									++iTotConvertedEmailsCount;
									BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR59");
								}
							}
							else if (iExportType == 12)
							{
								string imagesFolder = string.Empty;
								string outputHtmlPath = string.Empty;
								string savingName = string.Empty;
								string tempHtmlPath = string.Empty;
								String pdfFilePath = "";
								try
								{
									try
									{
										savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP61");
										savingName = iCurConvertedEMailsPerFolder.ToString();
									}
									// GetPdfPaths sets the image folder, the intermediate HTML path and
									// the PDF path (pdfFilePath) for this message.
									Constants.class1Obj.GetPdfPaths(ref imagesFolder, ref tempHtmlPath, savingName, DFP, curFolderList[index], ref pdfFilePath, index);
									string path = tempHtmlPath;
									try
									{
										mailMessage.BodyEncoding = Encoding.UTF8;
										// The HTML copy at tempHtmlPath feeds the iText converter.
										// If this save fails, the failure is counted but the
										// branch continues, so the conversion steps below run
										// against whatever is at path.
										mailMessage.Save(path, SaveOptions.DefaultHtml);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP63");

										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.TP64");
										}
									}
									string temp1 = string.Empty;
									try
									{
										temp1 = mapiMessage1.DeliveryTime.ToString();
									}
									catch (Exception ex)
									{
										string temp2 = mailMessage.Date.ToString();
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP67");
									}
									string Hi = String.Empty;
									string newBody = string.Empty;
									// SavePdfAttachments fills Hi and newBody. A non-empty Hi is what triggers
									// embedding the files from imagesFolder into the PDF below.
									Constants.class1Obj.SavePdfAttachments(imagesFolder, mapiMessage1, ref Hi, mailMessage, path, ref newBody);

									// htmlFileStream1 is opened over the bytes of newBody and is
									// used only by the Aspose.Words fallback, which rewinds it. The
									// StreamWriter writes newBody over the same bytes.
									MemoryStream htmlFileStream1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(newBody));
									try
									{
										StreamWriter sw = new StreamWriter(htmlFileStream1);
										sw.Write(newBody);
										sw.Flush();
										iText.Html2pdf.ConverterProperties cp = new iText.Html2pdf.ConverterProperties();

										// The file streams are closed on leaving this block, so
										// the later move or delete of the same paths finds them
										// free.
										using FileStream H3Stream = new FileStream(path, FileMode.Open, FileAccess.Read);
										using FileStream PDFStream = new FileStream(pdfFilePath, FileMode.Create, FileAccess.Write);
										// iText reads the HTML file at path, not the newBody text,
										// and writes straight into pdfFilePath, using default
										// ConverterProperties.
										iText.Html2pdf.HtmlConverter.ConvertToPdf(H3Stream, PDFStream, cp);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TP80");

										try
										{
											// In the fallback, any partial PDF from iText is
											// deleted first. Aspose.Words then loads newBody from
											// the rewound stream, with HTMLCallBack set on both
											// the load options and the document, and saves it as
											// PDF at the same path. A failure here is only logged.
											if (System.IO.File.Exists(pdfFilePath))
											{
												System.IO.File.Delete(pdfFilePath);
											}
											Aspose.Words.Loading.HtmlLoadOptions LoadOptions1 = new Aspose.Words.Loading.HtmlLoadOptions();
											LoadOptions1.ResourceLoadingCallback = new HTMLCallBack();
											htmlFileStream1.Position = 0;
											Aspose.Words.Document doc = new Aspose.Words.Document(htmlFileStream1, LoadOptions1);
											doc.ResourceLoadingCallback = new HTMLCallBack();
											doc.Save(pdfFilePath, Aspose.Words.SaveFormat.Pdf);
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.TP800123");
										}
									}

									// The last four characters of pdfFilePath (its extension) are
									// removed to build a temporary sibling path with
									// ConstantsDll.FIVETWO.
									string tempstring = pdfFilePath.Remove(pdfFilePath.Length - 4);
									tempstring = tempstring + ConstantsDll.FIVETWO;

									// In the path without bPDFFlag, the finished PDF is reopened
									// with iText and written as PDF 2.0 to tempstring. Every
									// top-level file of imagesFolder is embedded as an attachment
									// under its own file name, and closing pdfDoc writes the new
									// file.
									if (!bPDFFlag)
									{
										try
										{
											if (Hi.Length > 0)
											{
												iText.Kernel.Pdf.PdfReader reader = new iText.Kernel.Pdf.PdfReader(pdfFilePath);
												iText.Kernel.Pdf.PdfWriter writer = new iText.Kernel.Pdf.PdfWriter(tempstring, new iText.Kernel.Pdf.WriterProperties().SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0));
												iText.Kernel.Pdf.PdfDocument pdfDoc = new iText.Kernel.Pdf.PdfDocument(reader, writer);
												new iText.Layout.Document(pdfDoc);

												foreach (var FilePath in System.IO.Directory.EnumerateFiles(imagesFolder, "*.*", SearchOption.TopDirectoryOnly))
												{
													FileInfo finfo = new FileInfo(FilePath);
													byte[] bytes = System.IO.File.ReadAllBytes(FilePath);
													iText.Kernel.Pdf.Filespec.PdfFileSpec fileSpec = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDoc, bytes, null, finfo.Name, null, null, null);
													pdfDoc.AddFileAttachment(finfo.Name, fileSpec);
												}
												pdfDoc.Close();

												// The original is deleted before the move because
												// File.Move does not overwrite an existing target.
												// After the move, tempstring no longer exists.
												System.IO.File.Delete(pdfFilePath);
												System.IO.File.Move(tempstring, pdfFilePath);
												System.IO.File.Delete(tempstring);
											}
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TPR79");
										}
									}
									else
									{
										try
										{
											// With bPDFFlag set, AddImagesToPdf handles the images for the
											// PDF instead of the attachment step above.
											Constants.class1Obj.AddImagesToPdf(pdfFilePath, imagesFolder);
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.Thread26");
										}
									}
									// Under the ConstantsDll.TWOFIVE product type, the finished
									// PDF is passed to WaterMarkPdf. A failure there is logged and
									// the message still counts as converted.
									if (strProductType == ConstantsDll.TWOFIVE)
									{
										try
										{
											Constants.class1Obj.WaterMarkPdf(pdfFilePath);
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TPR7901");
										}
									}
									try
									{
										--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										--iTotFailedEmailsCount;

										++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
										++iTotConvertedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR81");
									}

									// The intermediate HTML and every top-level file in
									// imagesFolder are removed after conversion. An exception
									// here, such as from a missing imagesFolder, jumps to the
									// catch below after the counters have already moved to
									// converted.
									if (System.IO.File.Exists(path))
									{
										System.IO.File.Delete(path);
									}

									outputHtmlPath = path;
									foreach (var FilePath in System.IO.Directory.EnumerateFiles(imagesFolder, "*.*", SearchOption.TopDirectoryOnly))
									{
										System.IO.File.Delete(FilePath);
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR82");
									// outputHtmlPath is set only after the HTML cleanup, and it
									// points at the HTML path. An error earlier in this branch
									// leaves it empty, so nothing is deleted here.
									if (System.IO.File.Exists(outputHtmlPath))
									{
										System.IO.File.Delete(outputHtmlPath);
									}
								}
							}
							else if (iExportType == 8)
							{
								// Type 8 writes to the MboxStorageWriter kept in
								// inputListFinTBFileInfo for this slot. Success moves the counters
								// to converted, a write or cast error adds a failure, and the
								// outer tries only log.
								try
								{
									try
									{
										try
										{
											((MboxStorageWriter)Constants.class1Obj.inputListFinTBFileInfo[index]).WriteMessage(mailMessage);
											try
											{
												--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												--iTotFailedEmailsCount;

												++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
												++iTotConvertedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex)
											{
												string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
												LogDll.WriteErrorLog(" " + msg + " in VC.TPR84");
											}
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TPR85");
											try
											{
												++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												++iTotFailedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex2)
											{
												string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
												LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR86");
											}
										}
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR87");
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR88");
								}
							}
							else if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
							{
								try
								{
									try
									{
										bool flag = false;

										try
										{
											// For IMAP-to-IMAP types, FitsImapSizeLimit checks the message
											// before it is appended. A false result counts as a
											// failure and skips the append, but the loop still
											// exits through the break.
											flag = Constants.class1Obj.FitsImapSizeLimit(mailMessage);
											if (flag == false)
											{
												++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												++iTotFailedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
										}
										catch (Exception ex)
										{
											string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
											LogDll.WriteErrorLog(" " + msg + " in VC.TPR89");
											try
											{
												++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												++iTotFailedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex2)
											{
												string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
												LogDll.WriteErrorLog(" " + msg2 + " in VC.TPR90");
											}
										}

										// Each round tries the append once. Success or a false
										// size check ends the loop with break, while an exception
										// asks the user whether to give up or try the same message
										// again.
										while (true)
										{
											try
											{
												// SkipFile only raises StopFlag. The current message
												// is still appended, and the StopFlag check after
												// the export step ends the method once this message
												// is done.
												if (SkipFile)
												{
													StopFlag = true;
												}
												if (flag)
												{
													imapClientDest.AppendMessage(IMAPDestPath, mailMessage);

													try
													{
														--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
														--iTotFailedEmailsCount;

														++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
														++iTotConvertedEmailsCount;
														BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
													}
													catch (Exception ex)
													{
														string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
														LogDll.WriteErrorLog(" " + msg + " in VC.TPR91");
													}
												}
												break;
											}
											catch (Exception ex)
											{
												string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
												LogDll.WriteErrorLog(" " + msg + " in VC.TPR92");
												// The flag is set to 2 before the alert is posted,
												// and this thread spins without sleeping until the
												// alert writes another value. A value of 1 counts
												// the message as failed and leaves the loop; any
												// other value loops back and appends the same
												// message again.
												IMAPAppendAlertReturnFlag = 2;
												BeginInvokeOnMainThread(() => { IMAPAppendAlert(); });
												do
												{

												} while (IMAPAppendAlertReturnFlag == 2);
												if (IMAPAppendAlertReturnFlag == 1)
												{
													++iTotFailedEmailsCount;
													++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
													break;
												}
											}
										}
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR93");
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR94");
								}
							}
							else if (iExportType == 10)
							{
								try
								{
									string savingName = string.Empty;
									string path = string.Empty;
									try
									{
										savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.130");
										savingName = iCurConvertedEMailsPerFolder.ToString();
									}
									string path1 = DFP;
									// Type 10 first renders HTML through GetHtmlPaths and
									// SaveAsHtml, as type 5 does. A failed HTML save is counted as
									// a failure, but the DOCX step below still runs with the same
									// paths.
									Constants.class1Obj.GetHtmlPaths(ref path1, ref path, DFP, savingName, curFolderList[index], iCurConvertedEMailsPerFolder);
									string tempFolder = path;
									try
									{
										Constants.class1Obj.SaveAsHtml(mailMessage, path);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.131");
										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.1.132");
										}
									}
									string outputFileName = "";
									// Type 10 builds the DOCX file name through GetDocxPath and
									// creates it through SaveAsDocx. A return code of 0 means
									// success.
									Constants.class1Obj.GetDocxPath(ref outputFileName, path);
									int convertReturnCode = Constants.class1Obj.SaveAsDocx(mapiMessage1, path1, mailMessage, tempFolder, outputFileName);
									try
									{
										// Only a return code of 0 moves the counters to converted.
										// Any other code, or an exception while updating, adds one
										// more failure for this folder and in the running total.
										if (convertReturnCode == 0)
										{
											try
											{
												--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												--iTotFailedEmailsCount;
												++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
												++iTotConvertedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex)
											{
												string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
												LogDll.WriteErrorLog(" " + msg + " in VC.1.133");
											}
										}
										else
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.134");
										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.1.135");
										}
									}
									// The intermediate HTML at path is deleted whether the DOCX
									// conversion succeeded or not. The same cleanup follows the
									// TXT conversion in type 11.
									if (System.IO.File.Exists(path))
									{
										System.IO.File.Delete(path);
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.1.137");
								}
							}
							else if (iExportType == 11)
							{
								try
								{
									string savingName = string.Empty;
									string path = string.Empty;
									try
									{
										savingName = Constants.class1Obj.GetSavingName(mapiMessage1, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.140");
										savingName = iCurConvertedEMailsPerFolder.ToString();
									}
									string path1 = DFP;
									Constants.class1Obj.GetHtmlPaths(ref path1, ref path, DFP, savingName, curFolderList[index], iCurConvertedEMailsPerFolder);
									string tempFolder = path;
									try
									{
										Constants.class1Obj.SaveAsHtml(mailMessage, path);
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.141");
										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.1.142");
										}
									}
									string outputFileName = "";
									// Type 11 follows the same steps as type 10, with GetTxtPath and
									// SaveAsTxt.
									Constants.class1Obj.GetTxtPath(ref outputFileName, path);
									int convertReturnCode = Constants.class1Obj.SaveAsTxt(mapiMessage1, path1, mailMessage, tempFolder, outputFileName);
									try
									{
										if (convertReturnCode == 0)
										{
											try
											{
												--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
												--iTotFailedEmailsCount;
												++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
												++iTotConvertedEmailsCount;
												BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
											}
											catch (Exception ex)
											{
												string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
												LogDll.WriteErrorLog(" " + msg + " in VC.1.143");
											}
										}
										else
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.1.144");
										try
										{
											++Constants.class1Obj.FailedEMailsPerFolderCountList[index];
											++iTotFailedEmailsCount;
											BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
										}
										catch (Exception ex2)
										{
											string msg2 = string.Format(ConstantsDll.TWELVE, (object)ex2);
											LogDll.WriteErrorLog(" " + msg2 + " in VC.1.145");
										}
									}
									if (System.IO.File.Exists(path))
									{
										System.IO.File.Delete(path);
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.1.146");
								}
							}

							else if (iExportType == 9) //olm
							{
								try
								{
									// The OLM file name joins the slot's OLM folder,
									// ConstantsDll.TEN, ConstantsDll.FIVENINE, tempIndex and
									// ConstantsDll.SIXTY. For example, with tempIndex 4 the file
									// name part is FIVENINE followed by 4 and then SIXTY.
									String outfileString = Constants.class1Obj.inputListFinOLMFolderInfo[index] + ConstantsDll.TEN + ConstantsDll.FIVENINE + tempIndex.ToString() + ConstantsDll.SIXTY;
									// CreateXMLFile receives both message forms, the output file,
									// the slot's OLM folder and DFP. If it throws, the counter
									// move is skipped and the error is only logged, so the message
									// keeps its earlier counts.
									Constants.class1Obj.CreateXMLFile(mailMessage, mapiMessage1, outfileString, Constants.class1Obj.inputListFinOLMFolderInfo[index], DFP);

									try
									{
										--Constants.class1Obj.FailedEMailsPerFolderCountList[index];
										--iTotFailedEmailsCount;

										++Constants.class1Obj.ConvertedEMailsPerFolderCountList[index];
										++iTotConvertedEmailsCount;
										BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
									}
									catch (Exception ex)
									{
										string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
										LogDll.WriteErrorLog(" " + msg + " in VC.TPR141");
									}
								}
								catch (Exception ex)
								{
									string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
									LogDll.WriteErrorLog(" " + msg + " in VC.TPR142");
								}
							}

							try
							{

								// After every branch, the intermediate bar is refreshed from the
								// folder's converted count with the same formula used after a
								// failed PST add.
								IntermediateProgress = (index * ProgressValue) + (Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] * (ProgressValue / Constants.class1Obj.TotEMailsPerFolderCountList[index]));
								BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
							}
							catch (Exception ex)
							{
								string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
								LogDll.WriteErrorLog(" " + msg + " in VC.TPR94-01");
							}
							if (StopFlag)
								return;
						}
						catch (Exception ex)
						{
							string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
							LogDll.WriteErrorLog(" " + msg + " in VC.TPR95");
						}

						// tempIndex advances only for messages that pass the filter decision and
						// reach this point. A continue inside any export branch leaves it
						// unchanged, so the next OLM file can reuse the same number.
						tempIndex++;
					}

				}

			catch (Exception exOuter)
			{
				// This catch handles anything that escapes the per-message code, and the loop then
				// moves on to the next number. strFolderName is built from iTotalMessages, and
				// strTemp from str2 and str1 only when str1 was set before the error.
				LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, (object)exOuter) + " in VC.ThreadPR20");
				try
				{
					string strFolderName = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
					string strTemp = "";

					if (str1.Length > 0)
					{
						strTemp = ConstantsDll.SEVENFOUR + str2.ToString() + "(" + str1 + ConstantsDll.TENTWOEIGHT;
					}
				}
				catch (Exception ex)
				{
					string msg = string.Format(ConstantsDll.TWELVE, (object)ex);
					LogDll.WriteErrorLog(" " + msg + " in VC.ThreadPR21");
				}
			}
		}
		}

	}
}
