using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// The source batch dialog: a CSV file of "email,password" rows. Start hands the accounts to the
    /// window that showed it and raises StartProcessing; Cancel raises OffTab1CheckBox.
    /// </summary>
    public class BatchModeDlg : NSViewController
    {
        public event EventHandler StartProcessing;
        public event EventHandler OffTab1CheckBox;
        public ViewController Presentor { get; set; }

        [Outlet]
        NSTextField CsvPath { get; set; }

        [Outlet]
        NSButton StartButton { get; set; }

        [Outlet]
        NSButton CancelButton { get; set; }

        /// <summary>The fields of a row.</summary>
        protected virtual int Fields => 2;

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            StartButton.Activated += (s, e) =>
            {
                List<string[]> accounts = ReadAccounts(CsvPath.StringValue.Trim(), Fields);
                if (accounts == null)
                    return;
                ((ViewController)PresentingViewController).BatchAccounts = accounts;
                DismissViewController(this);
                StartProcessing?.Invoke(this, EventArgs.Empty);
            };
            CancelButton.Activated += (s, e) =>
            {
                DismissViewController(this);
                OffTab1CheckBox?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>The rows of the CSV file that have the given number of fields and begin with an email; null, after an alert, when it can't be read.</summary>
        static List<string[]> ReadAccounts(string path, int fields)
        {
            try
            {
                return File.ReadAllLines(path).Select(line => line.Split(',').Select(field => field.Trim()).ToArray())
                    .Where(row => row.Length == fields && row[0].Contains("@")).ToList();
            }
            catch (Exception ee)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, ee) + " in BMD.RA01");
                var alert = new NSAlert { MessageText = "Unable to read the CSV file", InformativeText = path };
                alert.AddButton("OK");
                alert.RunModal();
                return null;
            }
        }
    }
}
