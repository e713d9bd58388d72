// In the app, [Export("key")] is Foundation's key-value export; the few MEF parts name MEF's attribute in full.
global using ExportAttribute = Foundation.ExportAttribute;
