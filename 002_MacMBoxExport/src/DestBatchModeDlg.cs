using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// The destination batch dialog: a CSV file of "source email,source password,destination
    /// email,destination password" rows. Start hands the accounts to the window that showed it and
    /// raises StartProcessing; Cancel raises OffTab1CheckBox.
    /// </summary>
    public class DestBatchModeDlg : NSViewController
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

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            StartButton.Activated += (s, e) =>
            {
                List<string[]> accounts = BatchModeDlg.ReadAccounts(CsvPath.StringValue.Trim(), 4);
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
    }
}
