// Stand-in for macOS AppKit and Foundation (Xamarin.Mac): a plain window host that lets the program's
// code run on Linux. Controls keep their state in memory; the main loop runs the work queued with
// BeginInvokeOnMainThread and reads user actions from standard input, one a line:
//   segue ID | set NAME VALUE | click NAME | wait TEXT | quit
// It prints the window title when it changes and every alert.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    public class NSObject
    {
        public void BeginInvokeOnMainThread(Action action) => AppKit.NSApplication.Post(action);
    }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public class NSNotification : NSObject { }
}

namespace AppKit
{
    using Foundation;

    public enum NSCellStateValue { Off = 0, On = 1 }

    public class NSControl : NSObject
    {
        public bool Enabled { get; set; } = true;
        public bool Hidden { get; set; }
        public virtual string StringValue { get; set; } = "";
        public event EventHandler Activated;
        public bool BecomeFirstResponder() { NSApplication.FirstResponder = this; return true; }
        public void PerformClick() => Activated?.Invoke(this, EventArgs.Empty);
    }

    public class NSButton : NSControl
    {
        public NSCellStateValue State { get; set; }
        public string Title { get; set; } = "";
    }

    public class NSTextField : NSControl { }

    public class NSComboBox : NSTextField
    {
        readonly List<string> items = new List<string>();
        public void Add(NSObject item) => items.Add(item.ToString());
        public void SelectItem(nint index) => StringValue = items[(int)index];
    }

    public class NSPopUpButton : NSButton
    {
        readonly List<string> items = new List<string>();
        int selected = -1;
        public void AddItem(string title) { items.Add(title); if (selected < 0) selected = 0; }
        public void RemoveItem(string title)
        {
            items.Remove(title);
            if (selected >= items.Count) selected = items.Count - 1;
        }
        public void SelectItem(nint index) => selected = (int)index;
        public void SelectItem(string title) => selected = items.IndexOf(title);
        public string TitleOfSelectedItem => selected >= 0 ? items[selected] : null;
        public override string StringValue { get => TitleOfSelectedItem ?? ""; set => SelectItem(value); }
    }

    public class NSBox : NSControl { }

    public class NSProgressIndicator : NSControl
    {
        public double DoubleValue { get; set; }
    }

    public class NSViewController : NSObject
    {
        public NSViewController PresentingViewController { get; internal set; }
        public virtual void ViewDidLoad() { }
        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }
        public void DismissViewController(NSViewController controller) => NSApplication.Dismiss(controller);
    }

    public class NSStoryboardSegue : NSObject
    {
        public NSStoryboardSegue(string identifier, NSObject source, NSObject destination)
        {
            Identifier = identifier; SourceController = source; DestinationController = destination;
        }
        public string Identifier { get; }
        public NSObject SourceController { get; }
        public NSObject DestinationController { get; }
    }

    public class NSWindow : NSObject
    {
        string title;
        NSViewController content;
        public string Title
        {
            get => title;
            set { if (value != title) { title = value; NSApplication.Print("Title: " + value); } }
        }
        public NSViewController ContentViewController
        {
            get => content;
            set { content = value; NSApplication.Show(value); }
        }
        public void MakeKeyAndOrderFront(NSObject sender) => NSApplication.SharedApplication.MainWindow = this;
    }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";
        public void AddButton(string title) => buttons.Add(title);
        /// <summary>Prints the alert and answers with the first button (1000), as a user would.</summary>
        public nint RunModal()
        {
            NSApplication.Print("Alert: " + MessageText + " | " + InformativeText + " | " + (buttons.FirstOrDefault() ?? "OK"));
            return 1000;
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
    }

    public class NSApplication : NSObject
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly List<NSViewController> shown = new List<NSViewController>();
        static readonly List<string> printed = new List<string>();
        static int waitFrom;

        public static NSApplication SharedApplication { get; } = new NSApplication();
        public NSWindow MainWindow { get; set; }
        internal static NSControl FirstResponder;

        /// <summary>
        /// Does nothing in this stub, while Xamarin.Mac's Init sets up its runtime and must come
        /// before any other AppKit use.
        /// </summary>
        public static void Init() { }

        internal static void Post(Action action) => queue.Add(action);

        internal static void Print(string line)
        {
            lock (printed) { printed.Add(line); Monitor.PulseAll(printed); }
            Console.WriteLine(line);
        }

        /// <summary>Starts the delegate, then runs queued main-thread work until quit or end of input.</summary>
        public static void Main(string[] args)
        {
            var type = Assembly.GetEntryAssembly().GetTypes().First(t => t.IsSubclassOf(typeof(NSApplicationDelegate)));
            var appDelegate = (NSApplicationDelegate)Activator.CreateInstance(type);
            queue.Add(() => appDelegate.DidFinishLaunching(new NSNotification()));
            new Thread(ReadInput) { IsBackground = true }.Start();
            // The loop ends on quit or at the end of input, and Main then returns, while AppKit's
            // NSApplication.Main does not return.
            foreach (var action in queue.GetConsumingEnumerable())
            {
                if (action == null) break;
                try { action(); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
            }
        }

        static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                int space = line.IndexOf(' ');
                string verb = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1);
                if (verb == "quit") break;
                if (verb == "wait") { WaitFor(rest); continue; }
                var done = new ManualResetEventSlim();
                queue.Add(() => { try { Act(verb, rest); } finally { done.Set(); } });
                done.Wait();
            }
            queue.Add(null);
        }

        static void WaitFor(string text)
        {
            lock (printed)
            {
                while (true)
                {
                    for (int i = waitFrom; i < printed.Count; i++)
                        if (printed[i].Contains(text)) { waitFrom = i + 1; return; }
                    Monitor.Wait(printed);
                }
            }
        }

        static void Act(string verb, string rest)
        {
            if (verb == "segue") { PerformSegue(shown.Last(), rest); return; }
            int space = rest.IndexOf(' ');
            string name = space < 0 ? rest : rest.Substring(0, space);
            string value = space < 0 ? "" : rest.Substring(space + 1);
            NSControl control = Find(name);
            if (control == null) { Console.Error.WriteLine("No control named " + name); return; }
            if (verb == "click") control.PerformClick();
            else if (verb == "set" && control is NSPopUpButton popUp) popUp.SelectItem(value);
            else if (verb == "set" && control is NSButton button)
                button.State = value == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
            else if (verb == "set") control.StringValue = value;
        }

        /// <summary>The front controller's control of that name, else one of the controllers behind it.</summary>
        static NSControl Find(string name)
        {
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                var property = Outlets(shown[i].GetType()).FirstOrDefault(p => p.Name == name);
                if (property != null && property.GetValue(shown[i]) is NSControl control) return control;
            }
            return null;
        }

        /// <summary>The outlets of a controller class and of the classes it derives from.</summary>
        static IEnumerable<PropertyInfo> Outlets(Type type)
        {
            for (; type != null; type = type.BaseType)
                foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (property.GetCustomAttribute<OutletAttribute>() != null)
                        yield return property;
        }

        internal static void PerformSegue(NSViewController source, string identifier)
        {
            // The segue identifier is taken here as the destination class's name; in AppKit the
            // storyboard defines which controller a segue shows.
            var type = Assembly.GetEntryAssembly().GetTypes().First(t => t.Name == identifier);
            var destination = (NSViewController)Activator.CreateInstance(type);
            destination.PresentingViewController = source;
            source.PrepareForSegue(new NSStoryboardSegue(identifier, source, destination), source);
            Show(destination);
        }

        /// <summary>Creates each null outlet's control, as the storyboard would, then loads the view.</summary>
        internal static void Show(NSViewController controller)
        {
            foreach (var property in Outlets(controller.GetType()))
                if (property.GetValue(controller) == null)
                    property.SetValue(controller, Activator.CreateInstance(property.PropertyType));
            shown.Add(controller);
            controller.ViewDidLoad();
        }

        internal static void Dismiss(NSViewController controller) => shown.Remove(controller);
    }
}
