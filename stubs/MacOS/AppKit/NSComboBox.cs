// Stand-in for macOS AppKit NSComboBox (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    /// <summary>A text field with a list: its items come from its data source, else from the storyboard.</summary>
    public class NSComboBox : NSTextField
    {
        /// <summary>
        /// Items come from the data source when one is set, otherwise from the storyboard list;
        /// SelectItem clears the selection to -1 for an out-of-range index and raises
        /// SelectionChanged either way.
        /// </summary>
        internal readonly List<string> Items = new List<string>();
        nint selectedIndex = -1;

        public NSComboBox()
        {
        }

        public virtual NSComboBoxDataSource DataSource { get; set; }

        public virtual nint Count => DataSource != null ? DataSource.ItemCount(this) : Items.Count;

        public virtual nint SelectedIndex => selectedIndex;

        public event EventHandler SelectionChanged;

        public virtual void ReloadData()
        {
            if (selectedIndex >= Count)
            {
                selectedIndex = -1;
            }
        }

        public virtual void SelectItem(nint index)
        {
            if (index < 0 || index >= Count)
            {
                selectedIndex = -1;
            }
            else
            {
                selectedIndex = index;
                StringValue = ItemText(index);
            }

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal string ItemText(nint index) =>
            DataSource != null ? DataSource.ObjectValueForItem(this, index)?.ToString() ?? string.Empty : Items[(int)index];

        /// <summary>The index of the item with this text, or -1.</summary>
        internal nint IndexOf(string text)
        {
            if (DataSource != null)
            {
                return DataSource.IndexOfItem(this, text);
            }

            return Items.FindIndex(item => string.Equals(item, text, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class NSComboBoxDataSource : NSObject
    {
        public NSComboBoxDataSource()
        {
        }

        public virtual string CompletedString(NSComboBox comboBox, string uncompletedString) => null;

        public virtual nint IndexOfItem(NSComboBox comboBox, string value) => -1;

        public virtual nint ItemCount(NSComboBox comboBox) => 0;

        public virtual NSObject ObjectValueForItem(NSComboBox comboBox, nint index) => null;
    }
}
