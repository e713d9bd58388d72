/*
 * Turns launch-at-login on or off for the bundle identifier in TrayAppBundleIdentifier. It calls
 * SMLoginItemSetEnabled from ServiceManagement and returns its success flag.
 */
using System;
using System.Runtime.InteropServices;
using CoreFoundation;

namespace DraneTo.Mac
{
	public static class StartAtLoginOption
	{
		[DllImport ("/System/Library/Frameworks/ServiceManagement.framework/ServiceManagement", EntryPoint = "SMLoginItemSetEnabled")]
		private static extern bool SMLoginItemSetEnabled (IntPtr cfstrBundleIdentifier, bool enabled);

		public static bool StartAtLogin(bool value)
		{
			return SMLoginItemSetEnabled(new CFString(FrameworkConstants.TrayAppBundleIdentifier).Handle, value);
		}
	}
}
