// Stand-in for macOS AppKit's event loop: the main queue plus commands read from standard input (the screen and the mouse).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// NSApplication.Main: launches the app from Info.plist and its main storyboard, then runs the
    /// main queue and one command per line of standard input, until "quit", the end of input or
    /// Terminate. A command runs only once the main queue has been idle for 200 ms and the
    /// async void methods started by the previous command have finished (at most 30 s), so
    /// what it started shows up before the next command. Commands:
    /// show, windows, menu [TITLE], type OUTLET TEXT, click OUTLET-OR-TITLE, sleep SECONDS, quit.
    /// </summary>
    internal static class Host
    {
        const int IdleMilliseconds = 200;
        const double AsyncWaitSeconds = 30;
        const double BusyQueueWaitSeconds = 10;

        static readonly ConcurrentQueue<string> Commands = new ConcurrentQueue<string>();
        static volatile bool inputEnded;
        static volatile bool terminateRequested;
        static volatile bool loopRunning;
        static int terminated;

        /// <summary>
        /// AppKit's terminate ends the process and does not return; here the call returns, and
        /// while the loop runs it only makes the loop stop before its next pass, so code after the
        /// call keeps running.
        /// </summary>
        internal static void RequestTerminate()
        {
            if (!loopRunning)
            {
                CallWillTerminate();
                return;
            }

            terminateRequested = true;
            MainQueue.Wake();
        }

        /// <summary>
        /// Unlike AppKit's NSApplication.Main, which never returns, Run returns to its caller once
        /// the loop ends on quit, on the end of standard input or on a terminate request.
        /// </summary>
        internal static void Run(string[] args)
        {
            NSApplication.Init();
            MainQueue.Start();
            loopRunning = true;

            Launch();
            StartReadingInput();
            Loop();

            CallWillTerminate();
            loopRunning = false;
            MainQueue.Stop();
            Console.Out.Flush();
            EndProcessSoon();
        }

        static void CallWillTerminate()
        {
            if (Interlocked.Exchange(ref terminated, 1) != 0)
            {
                return;
            }

            var application = NSApplication.SharedApplication;
            var notification = new NSNotification("NSApplicationWillTerminateNotification");
            if (application.Delegate != null)
            {
                InterfaceBuilder.Lifecycle(application.Delegate, "WillTerminate", () => application.Delegate.WillTerminate(notification));
            }

            Console.Out.Flush();
        }

        /// <summary>
        /// As on macOS, the process ends with the app: threads still running get a few seconds' grace.
        /// Only when Main was called from the program's own entry point (not from a test host).
        /// </summary>
        static void EndProcessSoon()
        {
            var entryPoint = Assembly.GetEntryAssembly()?.EntryPoint;
            var calledFromEntryPoint = entryPoint != null &&
                new System.Diagnostics.StackTrace().GetFrames().Any(frame => frame.GetMethod() == entryPoint);
            if (!calledFromEntryPoint)
            {
                return;
            }

            new Thread(() =>
            {
                // The exit comes 3 s after Run finishes and always with code 0, whereas AppKit's
                // terminate exits right after applicationWillTerminate.
                Thread.Sleep(3000);
                Console.Out.Flush();
                Environment.Exit(0);
            })
            { IsBackground = true, Name = "exit" }.Start();
        }

        #region Launch

        static void Launch()
        {
            var application = NSApplication.SharedApplication;
            InterfaceBuilderDocument mainStoryboard = null;
            var storyboardName = NSBundle.MainBundle.ObjectForInfoDictionary("NSMainStoryboardFile")?.ToString();
            if (!string.IsNullOrEmpty(storyboardName))
            {
                try
                {
                    mainStoryboard = NSStoryboard.FromName(storyboardName, null).Document;
                    var applicationElement = mainStoryboard.Root.Descendants("application").FirstOrDefault();
                    if (applicationElement != null)
                    {
                        new InterfaceBuilderScene(mainStoryboard, applicationElement).LoadApplication();
                    }
                }
                catch (Exception exception)
                {
                    MainQueue.ReportException($"loading the main storyboard {storyboardName}", exception);
                }
            }

            var willFinish = new NSNotification("NSApplicationWillFinishLaunchingNotification");
            if (application.Delegate != null)
            {
                InterfaceBuilder.Lifecycle(application.Delegate, "WillFinishLaunching", () => application.Delegate.WillFinishLaunching(willFinish));
            }

            var didFinish = new NSNotification("NSApplicationDidFinishLaunchingNotification");
            if (application.Delegate != null)
            {
                InterfaceBuilder.Lifecycle(application.Delegate, "DidFinishLaunching", () => application.Delegate.DidFinishLaunching(didFinish));
            }
        }

        #endregion

        #region Loop

        static void StartReadingInput()
        {
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        Commands.Enqueue(line);
                        MainQueue.Wake();
                    }
                }
                catch (Exception)
                {
                    // Input closed.
                }
                finally
                {
                    inputEnded = true;
                    MainQueue.Wake();
                }
            })
            { IsBackground = true, Name = "stdin" }.Start();
        }

        static void Loop()
        {
            var busyUntil = 0.0;
            var asyncBaseline = 0;
            var commandStarted = MainQueue.Now;
            var asyncWarned = false;
            var waitingSince = -1.0;

            while (!terminateRequested)
            {
                var ranWork = MainQueue.RunOnce();
                var now = MainQueue.Now;
                if (waitingSince < 0 && (!Commands.IsEmpty || inputEnded))
                {
                    waitingSince = now;
                }

                // A queue that never falls idle (work posted again and again) holds a command back 10 s at most.
                var flooded = waitingSince >= 0 && now - waitingSince > BusyQueueWaitSeconds;
                if (ranWork && !flooded)
                {
                    continue;
                }

                var settled = (flooded || MainQueue.IdleMilliseconds >= IdleMilliseconds) && now >= busyUntil;
                var asyncBusy = MainQueue.PendingAsyncOperations > asyncBaseline;
                if (settled && asyncBusy && now - commandStarted > AsyncWaitSeconds)
                {
                    if (!asyncWarned)
                    {
                        Console.Out.WriteLine($"warning: async work still running after {AsyncWaitSeconds} s; going on");
                        asyncWarned = true;
                    }

                    asyncBusy = false;
                }

                if (settled && !asyncBusy)
                {
                    // Only one command is taken per pass, and only on a settled queue, whereas
                    // AppKit hands each event to the app as soon as its run loop takes it, without
                    // waiting for work already pending.
                    if (Commands.TryDequeue(out var line))
                    {
                        if (flooded)
                        {
                            Console.Out.WriteLine($"warning: the main queue did not fall idle in {BusyQueueWaitSeconds} s; going on");
                        }

                        waitingSince = -1;
                        asyncBaseline = MainQueue.PendingAsyncOperations;
                        commandStarted = now;
                        asyncWarned = false;
                        var sleep = RunCommand(line);
                        busyUntil = MainQueue.Now + sleep;
                        MainQueue.Touch();
                        continue;
                    }

                    if (inputEnded)
                    {
                        break;
                    }
                }

                if (!ranWork)
                {
                    MainQueue.WaitForWork(settled ? 100 : 20);
                }
            }
        }

        /// <summary>Runs one command line; returns the seconds to keep running the queue before the next.</summary>
        static double RunCommand(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                return 0;
            }

            Console.Out.WriteLine("> " + line);
            var space = line.IndexOf(' ');
            var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            double sleep = 0;
            try
            {
                switch (verb)
                {
                    case "show":
                        Show();
                        break;
                    case "windows":
                        Windows();
                        break;
                    case "menu":
                        Menu(rest);
                        break;
                    case "type":
                        Type(rest);
                        break;
                    case "click":
                        Click(rest);
                        break;
                    case "sleep":
                        if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out sleep) || sleep < 0)
                        {
                            Error($"sleep wants seconds, not \"{rest}\"");
                            sleep = 0;
                        }

                        break;
                    case "quit":
                        terminateRequested = true;
                        break;
                    default:
                        Error($"unknown command \"{verb}\" (show, windows, menu [TITLE], type OUTLET TEXT, click OUTLET-OR-TITLE, sleep SECONDS, quit)");
                        break;
                }
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"command {verb}", exception);
            }

            Console.Out.Flush();
            return sleep;
        }

        static void Print(int indent, string text) => Console.Out.WriteLine(new string(' ', indent) + text);

        static void Error(string text) => Console.Out.WriteLine("error: " + text);

        #endregion

        #region show and windows

        static string ControllerName(NSWindow window) => window.WindowController?.GetType().Name ?? nameof(NSWindow);

        static void Windows()
        {
            var windows = NSApplication.SharedApplication.DangerousWindows;
            if (windows.Length == 0)
            {
                Console.Out.WriteLine("no windows");
            }

            foreach (var window in windows)
            {
                Console.Out.WriteLine(
                    $"window {ControllerName(window)} title=\"{Escape(window.Title)}\" visible={Flag(window.IsVisible)} content={window.ContentViewController?.GetType().Name ?? "-"}");
            }
        }

        static void Show()
        {
            var shown = 0;
            foreach (var window in NSApplication.SharedApplication.DangerousWindows)
            {
                if (!window.IsVisible)
                {
                    continue;
                }

                shown++;
                var content = window.ContentViewController;
                Console.Out.WriteLine($"window {ControllerName(window)}" + (content != null ? $": {content.GetType().Name}" : string.Empty) + $" title=\"{Escape(window.Title)}\"");
                var printed = new HashSet<NSViewController>();
                if (content != null)
                {
                    PrintController(content, 2, false, printed);
                }
                else if (window.ContentView != null)
                {
                    PrintView(window.ContentView, 2, null, printed);
                }
            }

            if (shown == 0)
            {
                Console.Out.WriteLine("no windows on screen");
            }
        }

        static void PrintController(NSViewController controller, int indent, bool header, HashSet<NSViewController> printed)
        {
            if (!printed.Add(controller))
            {
                return;
            }

            if (header)
            {
                Print(indent, $"controller {controller.GetType().Name}");
                indent += 2;
            }

            if (controller.IsViewLoaded)
            {
                PrintView(controller.View, indent, controller, printed);
            }

            foreach (var child in controller.ChildViewControllers)
            {
                PrintController(child, indent, true, printed);
            }
        }

        static void PrintView(NSView view, int indent, NSViewController owner, HashSet<NSViewController> printed)
        {
            if (view.OwnerController != null && view.OwnerController != owner)
            {
                PrintController(view.OwnerController, indent, true, printed);
                return;
            }

            var childIndent = indent;
            if (WorthShowing(view))
            {
                Print(indent, Describe(view));
                foreach (var binding in BindingsOf(view))
                {
                    Print(indent + 2, Describe(binding));
                }

                childIndent = indent + 2;
            }

            foreach (var subview in view.SubviewList.ToArray())
            {
                PrintView(subview, childIndent, owner, printed);
            }
        }

        static List<Binding> BindingsOf(NSObject obj)
        {
            if (obj.Ib == null)
            {
                return new List<Binding>();
            }

            lock (obj.Ib.Bindings)
            {
                return obj.Ib.Bindings.ToList();
            }
        }

        static bool WorthShowing(NSView view)
        {
            if (view.Ib == null)
            {
                return view is NSControl || view is NSProgressIndicator;
            }

            return view.Ib.OutletName != null || view.Ib.ActionSelector != null || view.Ib.Bindings.Count > 0 ||
                   view is NSProgressIndicator || view is NSTextField ||
                   (view is NSButton button && button.Title.Length > 0);
        }

        static string Name(NSView view)
        {
            if (view.Ib?.OutletName != null)
            {
                return view.Ib.OutletName;
            }

            if (view.Ib?.Identifier != null)
            {
                return view.Ib.Identifier;
            }

            if (view is NSButton button && button.Title.Trim().Length > 0)
            {
                return Escape(button.Title.Trim());
            }

            return view.Ib?.Placeholder != null ? Escape(view.Ib.Placeholder) : "-";
        }

        static string Describe(NSView view)
        {
            var text = new StringBuilder();
            text.Append(Name(view)).Append(' ').Append(view.GetType().Name);
            switch (view)
            {
                case NSComboBox comboBox:
                    text.Append($" text=\"{Escape(comboBox.StringValue)}\" selected={comboBox.SelectedIndex} items={SafeCount(comboBox)}");
                    break;
                case NSTextField textField:
                    text.Append($" text=\"{Escape(textField.StringValue)}\"");
                    if (textField.StringValue.Length == 0 && view.Ib?.Placeholder != null)
                    {
                        text.Append($" placeholder=\"{Escape(view.Ib.Placeholder)}\"");
                    }

                    break;
                case NSButton button:
                    text.Append($" title=\"{Escape(button.Title)}\" state={button.State}");
                    if (button.ButtonType != "push")
                    {
                        text.Append($" type={button.ButtonType}");
                    }

                    break;
                case NSProgressIndicator progress:
                    text.Append($" animating={Flag(progress.Animating)} value={progress.DoubleValue.ToString(CultureInfo.InvariantCulture)}");
                    break;
                case NSBox box when box.Title.Length > 0 && box.Title != "Box":
                    text.Append($" title=\"{Escape(box.Title)}\"");
                    break;
            }

            text.Append($" hidden={Flag(view.Hidden)}");
            if (!view.Hidden && view.IsHiddenOrHasHiddenAncestor)
            {
                text.Append(" (in hidden view)");
            }

            if (view is NSControl control)
            {
                text.Append($" enabled={Flag(control.Enabled)}");
            }

            if (view.Ib?.ActionSelector != null)
            {
                text.Append($" action={view.Ib.ActionSelector}");
            }

            return text.ToString();
        }

        static string SafeCount(NSComboBox comboBox)
        {
            try
            {
                return comboBox.Count.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "?";
            }
        }

        static string Describe(Binding binding)
        {
            var value = binding.Value(out var raw, out var error);
            var text = $"binding {binding.Name} -> {binding.KeyPath} = {Format(raw)}";
            if (binding.TransformerName != null)
            {
                text += $" | {binding.TransformerName} = {Format(value)}";
            }

            if (error != null)
            {
                text += $" (error: {error})";
            }

            return text;
        }

        static string Format(object value) => value switch
        {
            null => "nil",
            string text => $"\"{Escape(text)}\"",
            NSAttributedString attributed => $"\"{Escape(attributed.Value)}\"",
            NSString text => $"\"{Escape(text.ToString())}\"",
            NSNumber number when number.Raw is Enum || number.Raw is bool => number.Raw.ToString(),
            NSNumber number => number.ToString(),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };

        static string Flag(bool value) => value ? "true" : "false";

        /// <summary>Quotes, backslashes, line breaks, control and icon-font (private use) characters escaped.</summary>
        static string Escape(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var escaped = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\\\");
                        break;
                    case '"':
                        escaped.Append("\\\"");
                        break;
                    case '\n':
                        escaped.Append("\\n");
                        break;
                    case '\r':
                        escaped.Append("\\r");
                        break;
                    case '\t':
                        escaped.Append("\\t");
                        break;
                    default:
                        if (char.IsControl(c) || (c >= '\uE000' && c <= '\uF8FF'))
                        {
                            escaped.Append("\\u").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            escaped.Append(c);
                        }

                        break;
                }
            }

            return escaped.ToString();
        }

        #endregion

        #region type and click

        /// <summary>Every view in a window on screen.</summary>
        static List<NSView> ViewsOnScreen()
        {
            var views = new List<NSView>();
            foreach (var window in NSApplication.SharedApplication.DangerousWindows)
            {
                if (window.IsVisible && window.ContentView != null)
                {
                    AddTree(window.ContentView, views);
                }
            }

            return views;
        }

        static void AddTree(NSView view, List<NSView> into)
        {
            if (into.Contains(view))
            {
                return;
            }

            into.Add(view);
            foreach (var subview in view.SubviewList.ToArray())
            {
                AddTree(subview, into);
            }
        }

        static bool NamedExactly(NSView view, string name) =>
            view.Ib != null && (view.Ib.OutletName == name || view.Ib.Identifier == name);

        static bool Named(NSView view, string name) =>
            NamedExactly(view, name) ||
            string.Equals(view.Ib?.OutletName, name, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(view.Ib?.Identifier, name, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(view.Ib?.Placeholder, name, StringComparison.OrdinalIgnoreCase);

        /// <summary>The usable one (shown, enabled) among the candidates, best match first; else the reason none is.</summary>
        static T Pick<T>(IEnumerable<T> candidates, string what, string name) where T : NSView
        {
            var list = candidates.Distinct().ToList();
            if (list.Count == 0)
            {
                Error($"no {what} \"{name}\" on screen");
                return null;
            }

            var usable = list.FirstOrDefault(view => !view.IsHiddenOrHasHiddenAncestor && (!(view is NSControl control) || control.Enabled));
            if (usable != null)
            {
                return usable;
            }

            var first = list[0];
            Error(first.IsHiddenOrHasHiddenAncestor ? $"{what} \"{name}\" is hidden" : $"{what} \"{name}\" is disabled");
            return null;
        }

        static void Type(string rest)
        {
            var space = rest.IndexOf(' ');
            var name = space < 0 ? rest : rest.Substring(0, space);
            var text = space < 0 ? string.Empty : rest.Substring(space + 1);
            if (name.Length == 0)
            {
                Error("type wants an outlet and the text");
                return;
            }

            var fields = ViewsOnScreen().OfType<NSTextField>().ToList();
            var field = Pick(fields.Where(view => NamedExactly(view, name)).Concat(fields.Where(view => Named(view, name))), "text field", name);
            if (field == null)
            {
                return;
            }

            // The whole text lands at once: the bound key path is set straight away and the
            // changed event is raised once. In AppKit, typing changes the field one keystroke at a
            // time, each keystroke with its own change notification, and a value binding is pushed
            // only when editing ends unless it updates continuously.
            field.StringValue = text;
            Binding.PushValue(field, new NSString(text));
            if (field is NSComboBox comboBox)
            {
                var index = comboBox.IndexOf(text);
                if (index >= 0)
                {
                    comboBox.SelectItem(index);
                }
            }

            field.RaiseChanged();
        }

        static void Click(string name)
        {
            if (name.Length == 0)
            {
                Error("click wants an outlet or a title");
                return;
            }

            var buttons = ViewsOnScreen().OfType<NSButton>().ToList();
            var button = Pick(
                buttons.Where(view => NamedExactly(view, name))
                    .Concat(buttons.Where(view => Named(view, name)))
                    .Concat(buttons.Where(view => string.Equals(view.Title.Trim(), name, StringComparison.OrdinalIgnoreCase))),
                "button", name);
            if (button == null)
            {
                return;
            }

            if (button.IsCheckBox)
            {
                // A click here only alternates between On and Off, whereas AppKit can also step
                // into Mixed for a checkbox that allows mixed state.
                button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
                Binding.PushValue(button, new NSNumber(button.State == NSCellStateValue.On));
            }
            else if (button.IsRadio)
            {
                foreach (var other in button.Superview?.SubviewList.OfType<NSButton>().ToArray() ?? Array.Empty<NSButton>())
                {
                    if (other != button && other.IsRadio && other.Ib?.ActionSelector == button.Ib?.ActionSelector && other.State != NSCellStateValue.Off)
                    {
                        other.State = NSCellStateValue.Off;
                        Binding.PushValue(other, new NSNumber(false));
                    }
                }

                button.State = NSCellStateValue.On;
                Binding.PushValue(button, new NSNumber(true));
            }

            if (button.Ib?.ActionSelector != null)
            {
                InterfaceBuilder.SendAction(button, button.Ib.ActionSelector, button.Ib.ActionTarget);
            }

            button.RaiseActivated();
        }

        #endregion

        #region menu

        static IEnumerable<(string Name, NSMenu Menu)> MenuRoots()
        {
            List<NSStatusItem> statusItems;
            lock (NSStatusBar.SystemStatusBar.Items)
            {
                statusItems = NSStatusBar.SystemStatusBar.Items.ToList();
            }

            for (var i = 0; i < statusItems.Count; i++)
            {
                if (statusItems[i].Menu != null)
                {
                    yield return ($"status item {i + 1}" + (statusItems[i].Image != null ? $" ({statusItems[i].Image})" : string.Empty), statusItems[i].Menu);
                }
            }

            if (NSApplication.SharedApplication.MainMenu != null)
            {
                yield return ("main menu", NSApplication.SharedApplication.MainMenu);
            }
        }

        static IEnumerable<NSMenuItem> AllItems(NSMenu menu)
        {
            foreach (var item in menu.Items)
            {
                yield return item;
                if (item.Submenu != null)
                {
                    foreach (var inner in AllItems(item.Submenu))
                    {
                        yield return inner;
                    }
                }
            }
        }

        static void Menu(string title)
        {
            if (title.Length == 0)
            {
                var any = false;
                foreach (var (name, menu) in MenuRoots())
                {
                    any = true;
                    Console.Out.WriteLine(name);
                    PrintMenu(menu, 2);
                }

                if (!any)
                {
                    Console.Out.WriteLine("no menus");
                }

                return;
            }

            var matches = MenuRoots().SelectMany(root => AllItems(root.Menu))
                .Where(item => !item.IsSeparator && string.Equals(item.Title.Trim(), title, StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (matches.Count == 0)
            {
                Error($"no menu item \"{title}\"");
                return;
            }

            var chosen = matches.FirstOrDefault(item => !item.IsHiddenOrHasHiddenAncestor && item.Enabled);
            if (chosen == null)
            {
                Error(matches[0].IsHiddenOrHasHiddenAncestor ? $"menu item \"{title}\" is hidden" : $"menu item \"{title}\" is disabled");
                return;
            }

            if (chosen.Submenu != null && !chosen.HasActivatedHandlers && chosen.Ib?.ActionSelector == null)
            {
                Console.Out.WriteLine(Describe(chosen));
                PrintMenu(chosen.Submenu, 2);
                return;
            }

            chosen.RaiseActivated();
            if (chosen.Ib?.ActionSelector != null)
            {
                InterfaceBuilder.SendAction(chosen, chosen.Ib.ActionSelector, chosen.Ib.ActionTarget);
            }
        }

        static void PrintMenu(NSMenu menu, int indent)
        {
            foreach (var item in menu.Items)
            {
                if (item.IsSeparator)
                {
                    Print(indent, "---");
                    continue;
                }

                Print(indent, Describe(item));
                foreach (var binding in BindingsOf(item))
                {
                    Print(indent + 2, Describe(binding));
                }

                if (item.Submenu != null)
                {
                    PrintMenu(item.Submenu, indent + 2);
                }
            }
        }

        static string Describe(NSMenuItem item)
        {
            var text = new StringBuilder(Escape(item.Title));
            if (item.State != NSCellStateValue.Off)
            {
                text.Append($" state={item.State}");
            }

            if (item.Hidden)
            {
                text.Append(" hidden=true");
            }

            if (!item.Enabled)
            {
                text.Append(" enabled=false");
            }

            if (item.Ib?.OutletName != null)
            {
                text.Append($" outlet={item.Ib.OutletName}");
            }

            if (item.Ib?.ActionSelector != null)
            {
                text.Append($" action={item.Ib.ActionSelector}");
            }

            return text.ToString();
        }

        #endregion
    }
}
