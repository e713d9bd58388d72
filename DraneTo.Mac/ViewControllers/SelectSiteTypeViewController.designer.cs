using System;
using System.CodeDom.Compiler;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("SelectSiteTypeViewController")]
	partial class SelectSiteTypeViewController
	{
		[Outlet]
		AppKit.NSButton _atHomeRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton _atWorkRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField _homeSiteIcon { get; set; }

		[Outlet]
		AppKit.NSButton _somewhereElseRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField _somewhereElseSiteIcon { get; set; }

		[Outlet]
		AppKit.NSTextField _workSiteIcon { get; set; }

		[Action ("SaveSiteMapButtonPressed:")]
		partial void SaveSiteMapButtonPressed (Foundation.NSObject sender);

		[Action ("SelectSiteTypeButtonPressed:")]
		partial void SelectSiteTypeButtonPressed (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (_homeSiteIcon != null) {
				_homeSiteIcon.Dispose ();
				_homeSiteIcon = null;
			}

			if (_somewhereElseSiteIcon != null) {
				_somewhereElseSiteIcon.Dispose ();
				_somewhereElseSiteIcon = null;
			}

			if (_workSiteIcon != null) {
				_workSiteIcon.Dispose ();
				_workSiteIcon = null;
			}

			if (_atHomeRadioButton != null) {
				_atHomeRadioButton.Dispose ();
				_atHomeRadioButton = null;
			}

			if (_atWorkRadioButton != null) {
				_atWorkRadioButton.Dispose ();
				_atWorkRadioButton = null;
			}

			if (_somewhereElseRadioButton != null) {
				_somewhereElseRadioButton.Dispose ();
				_somewhereElseRadioButton = null;
			}
		}
	}
}
