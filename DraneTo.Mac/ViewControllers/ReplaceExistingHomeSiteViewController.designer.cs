using System;
using System.CodeDom.Compiler;
using Foundation;

namespace DraneTo.Mac
{
	[Register ("ReplaceExistingHomeSiteViewController")]
	partial class ReplaceExistingHomeSiteViewController
	{
		[Outlet]
		AppKit.NSBox _refreshSiteBoxView { get; set; }

		[Outlet]
		AppKit.NSBox _replaceHomeSiteConfirmationBoxView { get; set; }

		[Outlet]
		AppKit.NSBox _siteLimitReachedBoxView { get; set; }

		[Action ("BackToSiteTypeSelectionButtonPressed:")]
		partial void BackToSiteTypeSelectionButtonPressed (Foundation.NSObject sender);

		[Action ("GoToCloudDashboardButtonPressed:")]
		partial void GoToCloudDashboardButtonPressed (Foundation.NSObject sender);

		[Action ("RefreshSIteButtonPressed:")]
		partial void RefreshSIteButtonPressed (Foundation.NSObject sender);

		[Action ("ReplaceExistingHomeSiteCancelButtonPressed:")]
		partial void ReplaceExistingHomeSiteCancelButtonPressed (Foundation.NSObject sender);

		[Action ("ReplaceExistingHomeSiteConfirmationButtonPressed:")]
		partial void ReplaceExistingHomeSiteConfirmationButtonPressed (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (_refreshSiteBoxView != null) {
				_refreshSiteBoxView.Dispose ();
				_refreshSiteBoxView = null;
			}

			if (_replaceHomeSiteConfirmationBoxView != null) {
				_replaceHomeSiteConfirmationBoxView.Dispose ();
				_replaceHomeSiteConfirmationBoxView = null;
			}

			if (_siteLimitReachedBoxView != null) {
				_siteLimitReachedBoxView.Dispose ();
				_siteLimitReachedBoxView = null;
			}
		}
	}
}
