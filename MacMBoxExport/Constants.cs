using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Graph;

namespace MacMBoxExport
{
    /// <summary>
    /// The program's shared state: the one helper object and the Graph folder ids, with the texts of
    /// the Graph helpers.
    /// </summary>
    public static class Constants
    {
        public static FolderNameLocalizer class1Obj = new FolderNameLocalizer();
        public static List<string> inputListFinFID = new List<string>();

        /// <summary>The program's own folder: its config file and its logs.</summary>
        public static readonly string AppFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "MacMBoxExport");

        /// <summary>The backup history of the user running the program, made from Backup.sql on the first run.</summary>
        public static readonly string DatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Projects", "DB", "Backup.db");

        public const string FOLDER_FILTER = "displayName eq '";
        public const string MSG_STR_1 = " ";
        public const string MSG_STR_13 = " in FNL.CF01";
        public const string MSG_STR_14 = " in FNL.CF02";
        public const string MSG_STR_15 = " in FNL.CF03";
        public const string MSG_STR_16 = " in FNL.CF04";
        public const string MSG_STR_17 = " in FNL.CF05";
        // The markers of an expired or refused token in the service's error texts.
        public const string MSG_STR_18 = "InvalidAuthenticationToken";
        public const string MSG_STR_19 = "Access token has expired";
        public const string MSG_STR_20 = "Lifetime validation failed";
        public const string MSG_STR_21 = "token is expired";
        public const string MSG_STR_22 = "80049228";
        public const string MSG_STR_23 = "80049217";
        public const string MSG_STR_24 = "CompactToken";
        public const string MSG_STR_25 = "Access token validation failure";
        public const string MSG_STR_26 = "IDX10223";
    }

    /// <summary>The program's numbered constants, each with the value its callers need.</summary>
    public static class ConstantsDll
    {
        public static GraphServiceClient graphClient;
        // The Graph application's sign-in and the mailbox that the Graph helpers read.
        public static string tenantId, clientId, clientSecret, userId;

        public const string PRODUCTNAMEDEMO = "MacMBoxExport - Demo";
        public const string STANDARD_PRODUCTNAME = "MacMBoxExport Standard";
        public const string PRO_PRODUCTNAME = "MacMBoxExport Pro";
        // The product type of the demo edition: what the config file gives when nothing activated it.
        public const string TWOFIVE = "1";

        // The IMAP server destinations, export types 13 to 19 and 23 in this order.
        public const string MI = "IMAP Server";
        public const string SG = "Gmail";
        public const string FOS = "Office 365";
        public const string MH = "Yahoo Mail";
        public const string NINETEEN = "Outlook.com";
        public const string TENEIGHTEEN = "AOL Mail";
        public const string TENSEVENTEEN = "iCloud Mail";
        public const string TWENTY = "Zoho Mail";

        public const string TEN = "/";
        public const string TWELVE = "{0}";
        public const string TWOFOUR = "_";
        public const string NINE = "_";
        public const string FOUR = "\n";
        public const string SIX = "==============================================\n";
        public const string FIVETHREE = ".eml";
        public const string SIXTWO = ".msg";
        public const string FIVETWO = "_tmp.pdf";
        public const string FIVENINE = "message_";
        public const string SIXTY = ".xml";
        public const string SEVENFIVE = "Completed";
        public const string SEVENTHREE = "Messages in folder: ";
        public const string SEVENFOUR = "Message ";
        public const string TENTWOEIGHT = ") failed";
        public const string FOURFIVE = "Failed message number: ";
        public const string FOURSIX = " in folder: ";
        public const int ONHUDL = 100;

        public const string TWOSIX = "Folder Name";
        public const string TWOSEVEN = "Status";
        public const string THREETWO = "Folder";
        public const string THREETHREE = "Messages";
        public const string FOURONE = "Items";
    }

    /// <summary>Appends to the program's log and error log files.</summary>
    public static class LogDll
    {
        public static readonly string LogPath = Path.Combine(Constants.AppFolder, "MacMBoxExport.log");
        public static readonly string ErrorLogPath = Path.Combine(Constants.AppFolder, "MacMBoxExportError.log");
        static readonly object sync = new object();

        public static void WriteLog(string text) => Append(LogPath, text);
        public static void WriteErrorLog(string text) => Append(ErrorLogPath, DateTime.Now + " " + text);

        static void Append(string path, string text)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Constants.AppFolder);
                File.AppendAllText(path, text + Environment.NewLine);
            }
        }
    }
}

namespace MsStrCommon
{
    public static class Common
    {
        public const char SLASH = '/';
        public const string LT = "'";
        public const string LT_LT = "''";
    }
}

namespace msstr { }
