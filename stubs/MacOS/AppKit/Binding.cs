// Stand-in for macOS AppKit Cocoa bindings: a control property kept equal to a key path of another object.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// A storyboard binding: the control's property (hidden, enabled, value, title, textColor, ...)
    /// follows the bound object's key path, through the named value transformer. It is set when
    /// the binding starts and again each time an object along the path calls DidChangeValue for
    /// its key. Several hidden bindings (hidden, hidden2, ...) are OR'ed, enabled ones AND'ed.
    /// </summary>
    internal sealed class Binding : IKeyObserver
    {
        readonly object gate = new object();
        readonly List<NSObject> observed = new List<NSObject>();
        readonly string[] keys;

        internal readonly NSObject Target;
        internal readonly string Name;
        internal readonly object Source;
        internal readonly string KeyPath;
        internal readonly string TransformerName;

        internal Binding(NSObject target, string name, object source, string keyPath, string transformerName)
        {
            Target = target;
            Name = name ?? "value";
            Source = source;
            KeyPath = keyPath.StartsWith("self.", StringComparison.Ordinal) ? keyPath.Substring(5) : keyPath;
            keys = KeyValueCoding.SplitPath(keyPath);
            TransformerName = string.IsNullOrEmpty(transformerName) ? null : transformerName;
        }

        /// <summary>hidden2 → hidden.</summary>
        internal string BaseName => Name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');

        internal void Start()
        {
            lock (Target.Ib.Bindings)
            {
                Target.Ib.Bindings.Add(this);
            }

            Observe();
            Apply(Target, BaseName);
        }

        public void ObservedValueChanged(NSObject sender, string key)
        {
            Observe();
            Apply(Target, BaseName);
        }

        /// <summary>Observes each object along the key path for the key that leads on from it.</summary>
        void Observe()
        {
            lock (gate)
            {
                foreach (var obj in observed)
                {
                    obj.RemoveKeyObserver(this);
                }

                observed.Clear();
                var current = Source;
                for (var i = 0; i < keys.Length && current != null; i++)
                {
                    if (current is NSObject nsObject)
                    {
                        nsObject.AddKeyObserver(keys[i], this);
                        observed.Add(nsObject);
                    }

                    if (i == keys.Length - 1)
                    {
                        break;
                    }

                    try
                    {
                        current = KeyValueCoding.GetKey(current, keys[i]);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>The plain C# value at the key path, or the error reading it.</summary>
        internal object RawValue(out string error)
        {
            error = null;
            try
            {
                return KeyValueCoding.GetPath(Source, KeyPath);
            }
            catch (Exception exception)
            {
                error = exception.Message;
                return null;
            }
        }

        /// <summary>The value the control gets: the key path's value, through the transformer.</summary>
        internal NSObject Value(out object raw, out string error)
        {
            raw = RawValue(out error);
            var value = NSObject.FromObject(raw);
            if (TransformerName == null || error != null)
            {
                return value;
            }

            var transformer = NSValueTransformer.GetValueTransformer(TransformerName);
            if (transformer == null)
            {
                error = $"no value transformer {TransformerName}";
                return value;
            }

            try
            {
                return transformer.TransformedValue(value);
            }
            catch (Exception exception)
            {
                error = $"{TransformerName}: {exception.Message}";
                return null;
            }
        }

        internal NSObject Value() => Value(out _, out _);

        /// <summary>Sets the control's property from its bindings of that name.</summary>
        internal static void Apply(NSObject target, string baseName)
        {
            List<Binding> bindings;
            lock (target.Ib.Bindings)
            {
                bindings = target.Ib.Bindings.Where(binding => binding.BaseName == baseName).ToList();
            }

            if (bindings.Count == 0)
            {
                return;
            }

            try
            {
                ApplyValues(target, baseName, bindings);
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"binding {baseName} of {target.GetType().Name}", exception);
            }
        }

        static void ApplyValues(NSObject target, string baseName, List<Binding> bindings)
        {
            var value = bindings[0].Value();
            // Only the property names below take effect in this stub: a binding of any other name,
            // such as toolTip or font, is kept but never changes the control, whereas AppKit
            // applies those bindings too.
            switch (baseName)
            {
                case "hidden":
                    var hidden = bindings.Any(binding => NSValueTransformer.IsTrue(binding.Value()));
                    if (target is NSView hiddenView)
                    {
                        hiddenView.Hidden = hidden;
                    }
                    else if (target is NSMenuItem hiddenItem)
                    {
                        hiddenItem.Hidden = hidden;
                    }

                    break;
                case "enabled":
                    var enabled = bindings.All(binding => NSValueTransformer.IsTrue(binding.Value()));
                    if (target is NSControl control)
                    {
                        control.Enabled = enabled;
                    }

                    break;
                case "value":
                    // A value binding sets only an NSTextField here and does nothing on an
                    // NSButton, whereas in AppKit a value binding on a checkbox or radio button
                    // sets its state.
                    switch (target)
                    {
                        case NSTextField textField when value is NSAttributedString attributed:
                            textField.AttributedStringValue = attributed;
                            break;
                        case NSTextField textField:
                            textField.StringValue = value?.ToString() ?? string.Empty;
                            break;
                    }

                    break;
                case "title":
                    switch (target)
                    {
                        case NSButton button:
                            button.Title = value?.ToString() ?? string.Empty;
                            break;
                    }

                    break;
                case "attributedStringValue" when target is NSTextField textField:
                    textField.AttributedStringValue = value as NSAttributedString ?? new NSAttributedString(value?.ToString() ?? string.Empty);
                    break;
                case "textColor" when target is NSTextField textField:
                    textField.TextColor = value as NSColor;
                    break;
                case "animate" when target is NSProgressIndicator progress:
                    progress.Animating = NSValueTransformer.IsTrue(value);
                    break;
            }
        }

        /// <summary>What the user typed or clicked goes back to the bound key path (a "value" binding).</summary>
        internal static void PushValue(NSObject target, NSObject newValue)
        {
            var binding = target.Ib?.Bindings.FirstOrDefault(candidate => candidate.Name == "value");
            if (binding == null || binding.keys.Length == 0)
            {
                return;
            }

            try
            {
                var value = newValue;
                if (binding.TransformerName != null)
                {
                    value = NSValueTransformer.GetValueTransformer(binding.TransformerName)?.ReverseTransformedValue(newValue) ?? newValue;
                }

                var owner = binding.Source;
                for (var i = 0; i < binding.keys.Length - 1 && owner != null; i++)
                {
                    owner = KeyValueCoding.GetKey(owner, binding.keys[i]);
                }

                var last = binding.keys[binding.keys.Length - 1];
                if (owner is NSObject nsObject)
                {
                    nsObject.SetValueForKeyCore(last, value);
                }
                else if (owner != null)
                {
                    KeyValueCoding.SetMember(owner, last, value);
                }
            }
            catch (Exception exception)
            {
                MainQueue.ReportException($"setting {binding.KeyPath} from {target.GetType().Name}", exception);
            }
        }
    }
}
