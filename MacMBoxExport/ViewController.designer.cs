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
        NSPopUpButton Tab2NamingCombo { get; set; }

        [Outlet]
        NSButton Tab2PdfImages { get; set; }

        [Outlet]
        NSButton Tab3Check1 { get; set; }

        [Outlet]
        NSButton Tab3Check11 { get; set; }

        [Outlet]
        NSButton Tab3Check12 { get; set; }

        [Outlet]
        NSButton Tab3Check13 { get; set; }

        [Outlet]
        NSButton Tab3Check14 { get; set; }

        [Outlet]
        NSButton Tab3Check15 { get; set; }

        [Outlet]
        NSButton Tab3Check16 { get; set; }

        [Outlet]
        NSButton Tab3Check17 { get; set; }

        [Outlet]
        NSButton Tab3Check18 { get; set; }

        [Outlet]
        NSTextField Tab3Date1 { get; set; }

        [Outlet]
        NSTextField Tab3Date2 { get; set; }

        [Outlet]
        NSTextField Tab3From { get; set; }

        [Outlet]
        NSTextField Tab3Subject { get; set; }

        [Outlet]
        NSTextField Tab3Size { get; set; }

        [Outlet]
        NSPopUpButton Tab3SizeUnit { get; set; }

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
