// Stand-in for macOS AppKit's nib and storyboard loading (Xamarin.Mac binding): Xcode's XML, plainest working subset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    /// <summary>What a storyboard or xib said about an object: its outlet name, action, bindings.</summary>
    internal sealed class InterfaceBuilderInfo
    {
        internal string ElementName;
        internal string OutletName;
        internal string Identifier;
        internal string Placeholder;
        internal string ActionSelector;
        internal object ActionTarget;
        internal InterfaceBuilderScene Scene;
        internal readonly List<Binding> Bindings = new List<Binding>();
    }

    /// <summary>A parsed .storyboard or .xib file.</summary>
    internal sealed class InterfaceBuilderDocument
    {
        static readonly Dictionary<string, InterfaceBuilderDocument> Loaded = new Dictionary<string, InterfaceBuilderDocument>();

        internal readonly string Path;
        internal readonly XElement Root;
        internal readonly Dictionary<string, XElement> ById = new Dictionary<string, XElement>();
        internal NSStoryboard Storyboard;

        InterfaceBuilderDocument(string path)
        {
            Path = path;
            Root = XDocument.Load(path).Root ?? throw new InvalidDataException($"{path} is empty");
            foreach (var element in Root.Descendants())
            {
                var id = element.Attribute("id")?.Value;
                if (id != null && !ById.ContainsKey(id))
                {
                    ById[id] = element;
                }
            }
        }

        internal static InterfaceBuilderDocument Load(string path)
        {
            path = System.IO.Path.GetFullPath(path);
            lock (Loaded)
            {
                if (!Loaded.TryGetValue(path, out var document))
                {
                    document = new InterfaceBuilderDocument(path);
                    Loaded[path] = document;
                }

                return document;
            }
        }

        internal string Name => System.IO.Path.GetFileName(Path);

        internal XElement Element(string id) => id != null && ById.TryGetValue(id, out var element) ? element : null;
    }

    /// <summary>
    /// One instantiation of a storyboard scene (or of a xib): the objects made from it by id,
    /// their connections (outlets, actions, bindings, segues) made once the views exist.
    /// </summary>
    internal sealed class InterfaceBuilderScene
    {
        internal readonly InterfaceBuilderDocument Document;
        internal readonly XElement ControllerElement;
        internal readonly Dictionary<string, object> Objects = new Dictionary<string, object>();
        readonly List<(XElement Element, object Target)> toConnect = new List<(XElement, object)>();
        readonly List<Binding> toBind = new List<Binding>();
        readonly List<NSObject> made = new List<NSObject>();

        internal InterfaceBuilderScene(InterfaceBuilderDocument document, XElement controllerElement)
        {
            Document = document;
            ControllerElement = controllerElement;
        }

        /// <summary>
        /// Only the element names in this table are built as views, and any other view element is
        /// skipped along with its subviews; AppKit builds every object archived in the nib or
        /// storyboard, whatever its class.
        /// </summary>
        static readonly Dictionary<string, Type> ViewElements = new Dictionary<string, Type>
        {
            ["view"] = typeof(NSView),
            ["customView"] = typeof(NSView),
            ["box"] = typeof(NSBox),
            ["textField"] = typeof(NSTextField),
            ["secureTextField"] = typeof(NSSecureTextField),
            ["button"] = typeof(NSButton),
            ["comboBox"] = typeof(NSComboBox),
            ["progressIndicator"] = typeof(NSProgressIndicator),
        };

        static string Id(XElement element) => element.Attribute("id")?.Value;

        static string Attribute(XElement element, string name) => element?.Attribute(name)?.Value;

        internal static bool IsViewElement(XElement element) => ViewElements.ContainsKey(element.Name.LocalName);

        #region Making objects

        /// <summary>Makes the object for an element: its customClass (by [Register] name) if it has one, else the AppKit class.</summary>
        object Make(XElement element, Type defaultType)
        {
            var type = defaultType;
            var customClass = Attribute(element, "customClass");
            if (!string.IsNullOrEmpty(customClass))
            {
                var found = Registrar.FindType(customClass);
                if (found == null)
                {
                    if (!customClass.StartsWith("NS", StringComparison.Ordinal))
                    {
                        Warn($"no class registered as {customClass} (element {element.Name.LocalName} {Id(element)}); using {defaultType.Name}");
                    }
                }
                else if (defaultType.IsAssignableFrom(found) || (typeof(NSView).IsAssignableFrom(defaultType) && typeof(NSView).IsAssignableFrom(found)))
                {
                    type = found;
                }
                else
                {
                    Warn($"{customClass} is not a {defaultType.Name} (element {element.Name.LocalName} {Id(element)}); using {defaultType.Name}");
                }
            }

            try
            {
                // Objects are made with a constructor, not decoded from the archive; AppKit sends
                // initWithCoder: to each archived object, so code there does not run in this stub.
                return type.Assembly == typeof(NSObject).Assembly && type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type)
                    : Registrar.Create(type);
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"making {type.Name} for {Document.Name}", exception);
                return Activator.CreateInstance(defaultType);
            }
        }

        void Register(XElement element, object obj)
        {
            var id = Id(element);
            if (id != null)
            {
                Objects[id] = obj;
            }

            if (element.Element("connections") != null)
            {
                toConnect.Add((element, obj));
            }

            if (obj is NSObject nsObject)
            {
                made.Add(nsObject);
                nsObject.Ib ??= new InterfaceBuilderInfo();
                nsObject.Ib.ElementName = element.Name.LocalName;
                nsObject.Ib.Scene = this;
                nsObject.Ib.Identifier ??= Attribute(element, "identifier");
            }
        }

        /// <summary>Makes the objects of the scene beside its controller (custom objects, menus, loose views).</summary>
        void MakeSceneObjects(IEnumerable<XElement> elements, XElement skip)
        {
            foreach (var element in elements)
            {
                if (element == skip)
                {
                    continue;
                }

                if (Id(element) == "-3" || element.Name.LocalName == "application")
                {
                    Objects[Id(element)] = NSApplication.SharedApplication;
                }
                else if (element.Name.LocalName == "customObject")
                {
                    Register(element, Make(element, typeof(NSObject)));
                }
                else if (element.Name.LocalName == "menu")
                {
                    BuildMenu(element);
                }
                else if (IsViewElement(element))
                {
                    BuildView(element);
                }
            }
        }

        NSView BuildView(XElement element)
        {
            ViewElements.TryGetValue(element.Name.LocalName, out var defaultType);
            var view = (NSView)Make(element, defaultType ?? typeof(NSView));
            Register(element, view);
            ApplyViewAttributes(element, view);

            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name == "subviews" || name == "views")
                {
                    foreach (var sub in child.Elements())
                    {
                        view.AddSubviewQuietly(BuildView(sub));
                    }
                }
                else if (IsViewElement(child) && (Attribute(child, "key") == "contentView" || Attribute(child, "key") == "documentView"))
                {
                    view.AddSubviewQuietly(BuildView(child));
                }
            }

            return view;
        }

        static void ApplyViewAttributes(XElement element, NSView view)
        {
            var cell = element.Elements().FirstOrDefault(child => Attribute(child, "key") == "cell");
            string Read(string name) => Attribute(element, name) ?? Attribute(cell, name);

            var frame = element.Elements("rect").FirstOrDefault(rect => Attribute(rect, "key") == "frame");
            if (frame != null)
            {
                // Only the frame rect is applied: autoresizing masks and constraints in the file
                // are not read, so views keep this frame, where AppKit would apply them and
                // resize.
                view.Frame = new CGRect(Number(frame, "x"), Number(frame, "y"), Number(frame, "width"), Number(frame, "height"));
            }

            view.Hidden = Attribute(element, "hidden") == "YES";
            view.Ib.Placeholder = Read("placeholderString") ?? Read("placeholder");

            if (view is NSControl control)
            {
                if (long.TryParse(Read("tag"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var tag))
                {
                    control.Tag = (nint)tag;
                }

                if (Read("enabled") == "NO")
                {
                    control.Enabled = false;
                }
            }

            switch (view)
            {
                case NSComboBox comboBox:
                    comboBox.StringValue = Read("stringValue") ?? Read("title") ?? string.Empty;
                    foreach (var item in cell?.Element("objectValues")?.Elements() ?? Enumerable.Empty<XElement>())
                    {
                        comboBox.Items.Add(item.Value);
                    }

                    break;
                case NSTextField textField:
                    textField.StringValue = Read("stringValue") ?? Read("title") ?? string.Empty;
                    break;
                case NSButton button:
                    button.Title = Read("title") ?? string.Empty;
                    button.ButtonType = Attribute(element, "buttonType") ?? Attribute(cell, "type") ?? "push";
                    button.State = Read("state") switch
                    {
                        "on" => NSCellStateValue.On,
                        "mixed" => NSCellStateValue.Mixed,
                        _ => NSCellStateValue.Off,
                    };
                    break;
                case NSBox box:
                    box.Title = Read("title") ?? string.Empty;
                    break;
                case NSProgressIndicator progress:
                    progress.Style = Read("style") == "spinning" ? NSProgressIndicatorStyle.Spinning : NSProgressIndicatorStyle.Bar;
                    progress.Indeterminate = Read("indeterminate") == "YES";
                    break;
            }
        }

        static double Number(XElement element, string name) =>
            double.TryParse(Attribute(element, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;

        NSMenu BuildMenu(XElement element)
        {
            var menu = (NSMenu)Make(element, typeof(NSMenu));
            menu.Title = Attribute(element, "title") ?? string.Empty;
            Register(element, menu);
            foreach (var itemElement in element.Element("items")?.Elements("menuItem") ?? Enumerable.Empty<XElement>())
            {
                // Only the title, separator, hidden, enabled, state and tag are read; key
                // equivalents and their modifier masks are not, so menu shortcuts defined in the
                // file do nothing here, unlike AppKit.
                var item = (NSMenuItem)Make(itemElement, typeof(NSMenuItem));
                item.Title = Attribute(itemElement, "title") ?? string.Empty;
                item.IsSeparator = Attribute(itemElement, "isSeparatorItem") == "YES";
                item.Hidden = Attribute(itemElement, "hidden") == "YES";
                item.Enabled = Attribute(itemElement, "enabled") != "NO";
                item.State = Attribute(itemElement, "state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                if (long.TryParse(Attribute(itemElement, "tag"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var tag))
                {
                    item.Tag = (nint)tag;
                }

                Register(itemElement, item);
                var submenu = itemElement.Elements("menu").FirstOrDefault();
                if (submenu != null)
                {
                    item.Submenu = BuildMenu(submenu);
                }

                menu.AddItem(item);
            }

            return menu;
        }

        #endregion

        #region Connections

        object Resolve(string id)
        {
            if (id == null)
            {
                return null;
            }

            if (Objects.TryGetValue(id, out var obj))
            {
                return obj;
            }

            return null;
        }

        /// <summary>Sets outlets, remembers actions, and prepares the bindings of everything made so far.</summary>
        void Connect()
        {
            var pending = toConnect.ToList();
            toConnect.Clear();
            foreach (var (element, target) in pending)
            {
                foreach (var connection in element.Element("connections").Elements())
                {
                    switch (connection.Name.LocalName)
                    {
                        case "outlet":
                            var property = Attribute(connection, "property");
                            var value = Resolve(Attribute(connection, "destination"));
                            if (value == null)
                            {
                                Warn($"outlet {property} of {Describe(target)}: no object {Attribute(connection, "destination")} in this scene");
                            }
                            else
                            {
                                SetOutlet(target, property, value);
                            }

                            break;
                        case "action" when target is NSObject sender:
                            sender.Ib.ActionSelector = Attribute(connection, "selector");
                            sender.Ib.ActionTarget = Resolve(Attribute(connection, "target"));
                            break;
                        case "binding" when target is NSObject bound:
                            var source = Resolve(Attribute(connection, "destination"));
                            if (source == null)
                            {
                                Warn($"binding {Attribute(connection, "name")} of {Describe(target)}: no object {Attribute(connection, "destination")} in this scene");
                                break;
                            }

                            var transformer = Attribute(connection, "valueTransformer") ??
                                connection.Descendants("string").FirstOrDefault(option => Attribute(option, "key") == "NSValueTransformerName")?.Value;
                            toBind.Add(new Binding(bound, Attribute(connection, "name"), source, Attribute(connection, "keyPath") ?? "self", transformer));
                            break;
                    }
                }
            }
        }

        void SetOutlet(object target, string property, object value)
        {
            if (target is NSViewController viewController && property == "view")
            {
                viewController.SetView(value as NSView);
                return;
            }

            if (target is NSWindowController windowController && property == "window")
            {
                windowController.Window = value as NSWindow;
                return;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var capitalised = char.ToUpperInvariant(property[0]) + property.Substring(1);
            Type memberType = null;
            Action<object> set = null;
            for (var type = target.GetType(); type != null && set == null; type = type.BaseType)
            {
                foreach (var name in new[] { property, capitalised })
                {
                    var info = type.GetProperties(flags).FirstOrDefault(p =>
                                   p.Name == name || p.GetCustomAttribute<OutletAttribute>()?.Selector == property);
                    var setter = info?.GetSetMethod(true);
                    if (setter != null)
                    {
                        memberType = info.PropertyType;
                        set = v => setter.Invoke(target, new[] { v });
                        break;
                    }

                    var field = type.GetField(name, flags);
                    if (field != null && !field.IsInitOnly)
                    {
                        memberType = field.FieldType;
                        set = v => field.SetValue(target, v);
                        break;
                    }
                }
            }

            if (set == null)
            {
                Warn($"{target.GetType().Name} has no outlet {property}");
                return;
            }

            if (!memberType.IsInstanceOfType(value))
            {
                Warn($"outlet {property} of {target.GetType().Name} is a {memberType.Name}, but the storyboard gives a {value.GetType().Name}");
                return;
            }

            set(value);
            if (value is NSObject nsObject && nsObject.Ib != null)
            {
                nsObject.Ib.OutletName ??= property;
            }
        }

        /// <summary>Starts the bindings and wakes what was made.</summary>
        void Finish(NSViewController owner)
        {
            foreach (var binding in toBind.ToList())
            {
                binding.Start();
            }

            toBind.Clear();

            // The owner argument is not used and a xib's File's Owner is never added to the made
            // list, so the owner gets no AwakeFromNib here; AppKit also sends awakeFromNib to the
            // File's Owner.
            foreach (var obj in made.ToList())
            {
                InterfaceBuilder.Lifecycle(obj, "AwakeFromNib", obj.AwakeFromNib);
            }

            made.Clear();
        }

        #endregion

        #region Controllers, windows and the application

        /// <summary>Makes a scene's controller (its view or window comes later, when asked for).</summary>
        internal object MakeController()
        {
            var defaultType = ControllerElement.Name.LocalName switch
            {
                "windowController" => typeof(NSWindowController),
                "viewController" => typeof(NSViewController),
                _ => typeof(NSObject),
            };

            var controller = Make(ControllerElement, defaultType);
            Register(ControllerElement, controller);
            MakeSceneObjects(ControllerElement.Parent?.Elements() ?? Enumerable.Empty<XElement>(), ControllerElement);
            switch (controller)
            {
                case NSViewController viewController:
                    viewController.Scene = this;
                    viewController.Storyboard = Document.Storyboard;
                    break;
                case NSWindowController windowController:
                    windowController.Scene = this;
                    windowController.Storyboard = Document.Storyboard;
                    break;
            }

            return controller;
        }

        /// <summary>The segues whose source is this scene's controller, by identifier.</summary>
        internal XElement FindSegue(string identifier) =>
            ControllerElement?.Descendants("segue").FirstOrDefault(segue => Attribute(segue, "identifier") == identifier);

        internal void LoadControllerView(NSViewController controller)
        {
            var viewElement = ControllerElement.Elements().FirstOrDefault(child => Attribute(child, "key") == "view" && IsViewElement(child));
            if (viewElement != null)
            {
                controller.SetView(BuildView(viewElement));
            }

            Connect();
            Finish(controller);
        }

        internal void LoadWindow(NSWindowController controller)
        {
            var windowElement = ControllerElement.Elements("window").FirstOrDefault();
            var window = windowElement == null ? new NSWindow() : (NSWindow)Make(windowElement, typeof(NSWindow));
            if (windowElement != null)
            {
                window.Title = Attribute(windowElement, "title") ?? string.Empty;
                Register(windowElement, window);
            }

            controller.Window = window;
            var contentElement = windowElement?.Elements().FirstOrDefault(child => Attribute(child, "key") == "contentView" && IsViewElement(child));
            if (contentElement != null)
            {
                window.ContentView = BuildView(contentElement);
            }

            Connect();
            Finish(null);

            var content = ControllerElement.Element("connections")?.Elements("segue")
                .FirstOrDefault(segue => Attribute(segue, "kind") == "relationship" && Attribute(segue, "relationship") == "window content");
            if (content != null && InterfaceBuilder.Instantiate(Document, Document.Element(Attribute(content, "destination"))) is NSViewController viewController)
            {
                window.ContentViewController = viewController;
            }
        }

        /// <summary>The main storyboard's application scene: its delegate, main menu and their connections.</summary>
        internal void LoadApplication()
        {
            var application = NSApplication.SharedApplication;
            Register(ControllerElement, application);
            MakeSceneObjects(ControllerElement.Parent?.Elements() ?? Enumerable.Empty<XElement>(), ControllerElement);
            var mainMenu = ControllerElement.Elements("menu").FirstOrDefault();
            if (mainMenu != null)
            {
                application.MainMenu = BuildMenu(mainMenu);
            }

            Connect();
            Finish(null);
        }

        /// <summary>A xib for a controller (its File's Owner): top-level views, objects and their connections.</summary>
        internal void LoadXib(NSViewController owner)
        {
            NSView firstView = null;
            foreach (var element in Document.Root.Element("objects")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                if (Id(element) == "-2" || Attribute(element, "userLabel") == "File's Owner")
                {
                    Objects[Id(element) ?? "-2"] = owner;
                    if (element.Element("connections") != null)
                    {
                        toConnect.Add((element, owner));
                    }
                }
                else if (IsViewElement(element))
                {
                    var view = BuildView(element);
                    firstView ??= view;
                }
                else
                {
                    MakeSceneObjects(new[] { element }, null);
                }
            }

            Connect();
            if (!owner.IsViewLoaded && firstView != null)
            {
                owner.SetView(firstView);
            }

            Finish(owner);
        }

        #endregion

        static string Describe(object obj) => obj is NSObject nsObject && nsObject.Ib?.OutletName != null
            ? $"{obj.GetType().Name} {nsObject.Ib.OutletName}"
            : obj.GetType().Name;

        void Warn(string message) => Console.Error.WriteLine($"{Document.Name}: {message}");
    }

    /// <summary>Storyboard and xib entry points: instantiating controllers, segues, actions, lifecycle calls.</summary>
    internal static class InterfaceBuilder
    {
        /// <summary>Runs a lifecycle method, reporting (not throwing) what it throws.</summary>
        internal static void Lifecycle(object target, string what, Action call)
        {
            try
            {
                call();
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"{target.GetType().Name}.{what}", exception);
            }
        }

        internal static object Instantiate(InterfaceBuilderDocument document, XElement controllerElement)
        {
            if (controllerElement == null)
            {
                return null;
            }

            return new InterfaceBuilderScene(document, controllerElement).MakeController();
        }

        /// <summary>Loads the xib of a controller made in code: its nib name, else its [Register] name, else its class name.</summary>
        internal static void LoadXibForController(NSViewController controller, string nibName)
        {
            var names = new[]
            {
                nibName,
                controller.GetType().GetCustomAttribute<RegisterAttribute>(false)?.Name,
                controller.GetType().Name,
            };

            foreach (var name in names)
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // The Xcode XML .xib is read from the application's base directory; AppKit loads
                // the compiled nib from the bundle's resources.
                var path = Path.Combine(AppContext.BaseDirectory, name + ".xib");
                if (File.Exists(path))
                {
                    new InterfaceBuilderScene(InterfaceBuilderDocument.Load(path), null).LoadXib(controller);
                    return;
                }
            }
        }

        internal static NSStoryboardSegue MakeSegue(XElement segueElement, NSObject source, NSObject destination)
        {
            var identifier = segueElement.Attribute("identifier")?.Value;
            NSStoryboardSegue segue = null;
            segue ??= new NSStoryboardSegue(identifier, source, destination);
            segue.Identifier = identifier;
            segue.SourceController = source;
            segue.DestinationController = destination;
            segue.Kind = segueElement.Attribute("kind")?.Value ?? "show";
            return segue;
        }

        /// <summary>PerformSegue: makes the destination, lets the source prepare, then performs the segue.</summary>
        internal static void PerformSegue(NSViewController source, string identifier, NSObject sender)
        {
            var scene = source.Ib?.Scene;
            var segueElement = scene?.FindSegue(identifier);
            if (segueElement == null)
            {
                throw new InvalidOperationException($"Receiver ({source.GetType().Name}) has no segue with identifier '{identifier}'");
            }

            Perform(scene.Document, segueElement, source, sender);
        }

        internal static void Perform(InterfaceBuilderDocument document, XElement segueElement, NSObject source, NSObject sender)
        {
            var destination = Instantiate(document, document.Element(segueElement.Attribute("destination")?.Value)) as NSObject;
            if (destination == null)
            {
                throw new InvalidOperationException($"the segue {segueElement.Attribute("identifier")?.Value} has no destination in {document.Name}");
            }

            var segue = MakeSegue(segueElement, source, destination);
            if (source is NSViewController viewController)
            {
                viewController.PrepareForSegue(segue, sender);
            }

            segue.Perform();
        }

        /// <summary>
        /// What a segue does: a window controller's window is shown; a view
        /// controller replaces the content of the source's window when the source is that content
        /// (kinds show and custom), else it is shown in a new window.
        /// </summary>
        internal static void PerformDefault(NSStoryboardSegue segue)
        {
            var source = segue.SourceController as NSViewController;
            switch (segue.DestinationController)
            {
                case NSWindowController windowController:
                    windowController.ShowWindow(segue.SourceController);
                    break;
                case NSViewController destination:
                    var window = source != null && source.IsViewLoaded ? source.View.Window : null;
                    // Every kind except show and custom, such as sheet, popover and modal, opens
                    // an ordinary new window here, and a non-modal segue from a controller that is
                    // not its window's content also does; AppKit presents sheet, popover and modal
                    // segues as a sheet, a popover and a modal window.
                    if (window != null && window.ContentViewController == source && segue.Kind != "modal")
                    {
                        window.ContentViewController = destination;
                    }
                    else
                    {
                        var newWindow = new NSWindow { Title = destination.Title ?? string.Empty };
                        newWindow.ContentViewController = destination;
                        newWindow.MakeKeyAndOrderFront(segue.SourceController);
                    }

                    break;
            }
        }

        #region Actions

        /// <summary>Finds the method for a selector: [Action] or [Export] with that selector, else a method of that name.</summary>
        internal static MethodInfo FindActionMethod(Type type, string selector)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var method in current.GetMethods(flags))
                {
                    if (method.GetCustomAttribute<ExportAttribute>()?.Selector == selector && method.GetParameters().Length <= 1)
                    {
                        return method;
                    }
                }
            }

            var name = selector.TrimEnd(':');
            for (var current = type; current != null; current = current.BaseType)
            {
                foreach (var method in current.GetMethods(flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1 &&
                        (method.GetParameters().Length == 0 || method.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(NSObject))))
                    {
                        return method;
                    }
                }
            }

            return null;
        }

        /// <summary>Sends a control's or menu item's action to its target, with it as sender.</summary>
        internal static bool SendAction(NSObject sender, string selector, object target)
        {
            // Only the given target is tried; AppKit, given no target, searches the responder
            // chain for an object that answers the selector.
            var candidates = new[] { target };
            foreach (var candidate in candidates)
            {
                if (candidate is NSApplication application && selector == "terminate:")
                {
                    application.Terminate(sender);
                    return true;
                }

                var method = FindActionMethod(candidate.GetType(), selector);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(candidate, method.GetParameters().Length == 1 ? new object[] { sender } : null);
                    }
                    catch (TargetInvocationException exception) when (exception.InnerException != null)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                    }

                    return true;
                }
            }

            Console.Out.WriteLine($"warning: nothing answers the action {selector}");
            return false;
        }

        #endregion
    }
}
