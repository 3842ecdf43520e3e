using AppKit;
using Foundation;

namespace MacMBoxExport
{
    // The window's controls that the storyboard connects, beside the outlets in ViewController.cs.
    public partial class ViewController
    {
        [Outlet]
        NSTextField Tab1Host { get; set; }

        [Outlet]
        NSTextField Tab1Port { get; set; }

        [Outlet]
        NSButton Tab1BatchModeCheck { get; set; }

        [Outlet]
        NSButton Tab2BatchModeCheck { get; set; }

        [Outlet]
        NSPopUpButton Tab2Combo { get; set; }

        [Outlet]
        NSTextField Tab2DestPath { get; set; }

        [Outlet]
        NSTextField Tab2IMAPHost { get; set; }

        [Outlet]
        NSTextField Tab2IMAPPort { get; set; }

        [Outlet]
        NSButton Tab2StartBackup { get; set; }

        [Outlet]
        NSButton DestPopupAuth { get; set; }

        [Outlet]
        NSButton XButton { get; set; }

        [Outlet]
        NSTextField ExportStatus { get; set; }

        [Outlet]
        NSTextField FolderColumnTitle { get; set; }

        [Outlet]
        NSTextField StatusColumnTitle { get; set; }

        [Outlet]
        NSProgressIndicator ProgressBar { get; set; }

        [Outlet]
        NSProgressIndicator IntermediateProgressBar { get; set; }
    }
}
