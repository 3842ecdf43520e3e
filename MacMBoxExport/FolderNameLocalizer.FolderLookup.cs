/*
 * Resolves a slash-separated mail folder path to the Graph id of its last folder by walking the
 * path one segment at a time. The first segment is looked up among the user's top-level mail
 * folders. Each later segment is looked up among the child folders of the id found for the segment
 * before it, so every lookup depends on the previous one's result. Each query filters on the
 * segment name; when a query throws, it is retried once if the error text matches a known message
 * and RefreshAdminTok succeeds. A failed lookup ends the walk with null.
 */
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.MailFolders.Item.ChildFolders;
using MsStrCommon;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MacMBoxExport
{
    public partial class FolderNameLocalizer
    {
        /// <summary>
        /// Find folder by its path and return folder id
        /// </summary>
        /// <param name="folderpath">string: path of folder to find</param>
        /// <param name="userId">string: user whose mailbox is searched</param>
        /// <returns>
        /// string: folder Microsoft id otherwise null on error
        /// </returns>
        public async Task<string> FindFolderId(string folderpath, string userId)
        {
            // Carries the id found for the previous segment into the next child-folder query, and
            // after the last segment holds the id that is returned.
            string parentfolder = string.Empty;    // id of current parent folder
            try
            {
                // Split always yields at least one element, so the loop runs at least once. For
                // example, "Inbox/Projects/Archive" gives three segments resolved in order.
                // Consecutive slashes produce empty segments, which are looked up like any other
                // name.
                var path = folderpath.Split(new char[] { Common.SLASH });
                int lastpos = 0;
                foreach (var item in path)
                {                                                                           // look up folder in this path
                    // Every occurrence of Common.LT in the name is doubled, so a name containing
                    // that character cannot end the filter literal, which Common.LT closes.
                    var itemfolder = item.Replace(Common.LT, Common.LT_LT);
                    string filter = string.Concat(Constants.FOLDER_FILTER, itemfolder, Common.LT);
                    MailFolderCollectionResponse? mailFolders = null;
                    // lastpos counts the segments already resolved; zero means this is the first
                    // segment, which is searched at the mailbox top level.
                    if (lastpos == 0)
                    {                                                                      // parent mailfolders
                        try
                        {
                            mailFolders = await ConstantsDll.graphClient.Users[userId].MailFolders.GetAsync((requestConfiguration) =>
                            {
                                // Only the first entry of the response is used, so this page size
                                // just bounds how many matching folders come back.
                                requestConfiguration.QueryParameters.Top = 1000;
                                requestConfiguration.QueryParameters.Filter = filter;
                            });
                        }
                        catch (Exception ex)
                        {
                            string msg = String.Format(ConstantsDll.TWELVE, ex);
                            LogDll.WriteErrorLog(string.Concat(Constants.MSG_STR_1, msg, Constants.MSG_STR_13));
                            // The negated all-absent test is true when the message contains at
                            // least one of the texts MSG_STR_18 to MSG_STR_26. Because of the &&
                            // short circuit, RefreshAdminTok is called only in that case. If the
                            // retry also throws, mailFolders stays null and the method returns
                            // null below.
                            if (!(msg.IndexOf(Constants.MSG_STR_18) == -1 && msg.IndexOf(Constants.MSG_STR_19) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_20) == -1 && msg.IndexOf(Constants.MSG_STR_21) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_22) == -1 && msg.IndexOf(Constants.MSG_STR_23) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_24) == -1 && msg.IndexOf(Constants.MSG_STR_25) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_26) == -1) && RefreshAdminTok())
                            {   // got new admintoken
                                try
                                {
                                    mailFolders = await ConstantsDll.graphClient.Users[userId].MailFolders.GetAsync((requestConfiguration) =>
                                    {
                                        requestConfiguration.QueryParameters.Top = 1000;
                                        requestConfiguration.QueryParameters.Filter = filter;
                                    });
                                }
                                catch (Exception ex2)
                                {
                                    string msg2 = String.Format(ConstantsDll.TWELVE, ex2);
                                    LogDll.WriteErrorLog(string.Concat(Constants.MSG_STR_1, msg2, Constants.MSG_STR_14));
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // parentfolder is the id resolved in the previous iteration, so this
                            // searches only directly under that folder.
                            mailFolders = await ConstantsDll.graphClient.Users[userId].MailFolders[parentfolder].ChildFolders.GetAsync((requestConfiguration) =>
                            {
                                requestConfiguration.QueryParameters.Top = 1000;
                                requestConfiguration.QueryParameters.Filter = filter;
                            });
                        }
                        catch (Exception ex)
                        {
                            string msg = String.Format(ConstantsDll.TWELVE, ex);
                            // The suffixes MSG_STR_15 and MSG_STR_16 mark child-folder failures in
                            // the log, apart from the top-level ones logged with MSG_STR_13 and
                            // MSG_STR_14.
                            LogDll.WriteErrorLog(string.Concat(Constants.MSG_STR_1, msg, Constants.MSG_STR_15));
                            if (!(msg.IndexOf(Constants.MSG_STR_18) == -1 && msg.IndexOf(Constants.MSG_STR_19) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_20) == -1 && msg.IndexOf(Constants.MSG_STR_21) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_22) == -1 && msg.IndexOf(Constants.MSG_STR_23) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_24) == -1 && msg.IndexOf(Constants.MSG_STR_25) == -1 &&
                                msg.IndexOf(Constants.MSG_STR_26) == -1) && RefreshAdminTok())
                            {   // got new admintoken
                                try
                                {
                                    mailFolders = await ConstantsDll.graphClient.Users[userId].MailFolders[parentfolder].ChildFolders.GetAsync((requestConfiguration) =>
                                    {
                                        requestConfiguration.QueryParameters.Top = 1000;
                                        requestConfiguration.QueryParameters.Filter = filter;
                                    });
                                }
                                catch (Exception ex2)
                                {
                                    string msg2 = String.Format(ConstantsDll.TWELVE, ex2);
                                    LogDll.WriteErrorLog(string.Concat(Constants.MSG_STR_1, msg2, Constants.MSG_STR_16));
                                }
                            }
                        }
                    }
                    // Null here means the query failed and either no retry was made or the retry
                    // failed as well.
                    if (mailFolders != null)
                    {
                        // If several folders match, the first one returned is taken. If none
                        // match, indexing throws and the outer catch returns null.
                        var mailfolder = mailFolders.Value[0];          // parent mailfolder id
                        parentfolder = mailfolder.Id;
                    }
                    else
                    {
                        return null;
                    }
                    lastpos++;
                }
                // After the loop, this is the id of the folder named by the final path segment.
                return parentfolder;    // return id of last found folder
            }
            catch (Exception ex)
            {       // some other exception
                // Reached by any exception not handled inside the loop, including an empty or
                // missing Value. Such failures are logged with the MSG_STR_17 suffix and give
                // null, like a failed query.
                string msg = String.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(string.Concat(Constants.MSG_STR_1, msg, Constants.MSG_STR_17));
                return null;
            }
        }
    }
}
