using AppKit;
using Foundation;

namespace MacMBoxExport
{
    public class AppDelegate : NSApplicationDelegate
    {
        public override void DidFinishLaunching(NSNotification notification)
        {
            var window = new NSWindow();
            window.MakeKeyAndOrderFront(this);
            // The window is shown first and gets its content afterwards, from a new
            // ViewController.
            window.ContentViewController = new ViewController();
        }
    }
}
