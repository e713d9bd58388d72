// Stand-in for macOS AppKit storyboards (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// A storyboard: &lt;name&gt;.storyboard beside the executable, in Xcode's XML format.
    /// Each instantiation makes a new controller (customClass found by its [Register] name).
    /// </summary>
    public class NSStoryboard : NSObject
    {
        internal readonly InterfaceBuilderDocument Document;

        NSStoryboard(InterfaceBuilderDocument document)
        {
            Document = document;
        }

        public static NSStoryboard FromName(string name, NSBundle storyboardBundleOrNil)
        {
            var folder = storyboardBundleOrNil?.BundlePath ?? AppContext.BaseDirectory;
            var path = Path.Combine(folder, name + ".storyboard");
            if (!File.Exists(path))
            {
                // AppKit raises an Objective-C invalid-argument exception for a missing storyboard
                // and for an unknown identifier below; this stub throws InvalidOperationException
                // in both cases.
                throw new InvalidOperationException($"Could not find a storyboard named '{name}' in {folder}");
            }

            var document = InterfaceBuilderDocument.Load(path);
            lock (document)
            {
                return document.Storyboard ??= new NSStoryboard(document);
            }
        }

        public NSObject InstantiateControllerWithIdentifier(string identifier)
        {
            var element = Document.Root.Descendants().FirstOrDefault(candidate => candidate.Attribute("storyboardIdentifier")?.Value == identifier);
            if (element == null)
            {
                throw new InvalidOperationException($"Storyboard ({Document.Name}) doesn't contain a controller with identifier '{identifier}'");
            }

            return InterfaceBuilder.Instantiate(Document, element) as NSObject;
        }
    }

    public class NSStoryboardSegue : NSObject
    {
        public NSStoryboardSegue(string identifier, NSObject sourceController, NSObject destinationController)
        {
            Identifier = identifier;
            SourceController = sourceController;
            DestinationController = destinationController;
        }

        public string Identifier { get; internal set; }

        public NSObject SourceController { get; internal set; }

        public NSObject DestinationController { get; internal set; }

        /// <summary>The storyboard's kind: show, sheet, modal, custom, embed.</summary>
        internal string Kind = "show";

        public virtual void Perform() => InterfaceBuilder.PerformDefault(this);
    }
}
