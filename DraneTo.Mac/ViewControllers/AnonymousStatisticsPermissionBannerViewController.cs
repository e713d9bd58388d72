/*
 * Controls the banner that asks the user to share anonymous usage data. After imports are
 * satisfied, it sets the banner flag to false and subscribes on the UI thread to
 * ShowAnonymousUsageDataWindowEvent. That event's boolean payload sets the flag for bindings. The
 * buttons publish AnonymousUsageDataWindowResponseEvent with true for approval and false for
 * decline. A button press does not change the flag itself.
 */
using System;
using System.ComponentModel.Composition;
using AppKit;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Events;

namespace DraneTo.Mac
{
	[System.ComponentModel.Composition.Export]
	[Register("AnonymousStatisticsPermissionBannerViewController")]
	public class AnonymousStatisticsPermissionBannerViewController : NSViewController, IPartImportsSatisfiedNotification
	{
		#region fields
		[Import]
		IEventAggregator ItsEventAggregator;

		bool _itsShowAnonymousPermissionBannerFlag;
		#endregion

		#region Property

		/// <summary>
		/// Hides the base View with a direct cast. Any other loaded view type throws
		/// InvalidCastException.
		/// </summary>
		public AnonymousStatisticsPermissionBannerView View
		{
			get { return (AnonymousStatisticsPermissionBannerView)base.View; }
		}

		[Export("ItsShowAnonymousPermissionBannerFlag")]
		public bool ItsShowAnonymousPermissionBannerFlag
		{
			get { return _itsShowAnonymousPermissionBannerFlag; }
			// Private setter: only the event handler and OnImportsSatisfied change it. Equal
			// values raise no notification.
			private set
			{
				if (value == _itsShowAnonymousPermissionBannerFlag)
				{
					return;
				}

				WillChangeValue("ItsShowAnonymousPermissionBannerFlag");
				_itsShowAnonymousPermissionBannerFlag = value;
				DidChangeValue("ItsShowAnonymousPermissionBannerFlag");
			}
		}
		#endregion

		#region Constructors

		public AnonymousStatisticsPermissionBannerViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AnonymousStatisticsPermissionBannerViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Loads the AnonymousStatisticsPermissionBannerView nib from the main bundle.
		/// </summary>
		public AnonymousStatisticsPermissionBannerViewController() : base("AnonymousStatisticsPermissionBannerView", NSBundle.MainBundle)
		{
		}

		#endregion

		#region Helper Methods

		private void Initialize()
		{
			// Delivery on the UI thread keeps the flag change and the bound UI updates on the main
			// thread.
			ItsEventAggregator.GetEvent<ShowAnonymousUsageDataWindowEvent>().SubscribeOnUIThread(HandleShowAnonymousUsageDataBannerEvent, false, null);
		}

		private void HandleShowAnonymousUsageDataBannerEvent(bool showBanner)
		{
			ItsShowAnonymousPermissionBannerFlag = showBanner;
		}

		#endregion

		#region IPartImportsSatisfiedNotification

		public void OnImportsSatisfied()
		{
			// Set before subscribing, so the banner starts hidden until an event says otherwise.
			ItsShowAnonymousPermissionBannerFlag = false;
			Initialize();
		}

		#endregion

		#region Delegate method

		[Action("NoThanksButtonPressed:")]
		private void NoThanksButtonPressed(NSObject sender)
		{
			ItsEventAggregator.GetEvent<AnonymousUsageDataWindowResponseEvent>().Publish(false);
		}

		[Action("UserApprovalButtonPressed:")]
		private void UserApprovalButtonPressed(NSObject sender)
		{
			ItsEventAggregator.GetEvent<AnonymousUsageDataWindowResponseEvent>().Publish(true);
		}
		#endregion
	}
}
