/*
 * Shows one of three stacked boxes on the replace-home-site screen and turns its button presses
 * into aggregator events. A ReplaceHomeSiteViewEvent carries a state, published by
 * SelectSiteTypeViewController or by this controller's own dashboard action. The subscription made
 * once MEF imports are satisfied maps that state to one of three NSObjectBaseView objects, and
 * CurrentReplaceHomeSiteView hides the old one and shows the new one. The buttons publish cancel,
 * confirmation and refresh events that the site-type controller handles. All three boxes get one
 * shared frame each time the view is about to appear.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using DraneTo.Mac.Controllers;
using DraneTo.Mac.Events;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.Models;
using System.ComponentModel.Composition;
using RalnoVan.Infrastructure.Mac.Helpers;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Events;

namespace DraneTo.Mac
{
	public partial class ReplaceExistingHomeSiteViewController : BaseViewController, IPartImportsSatisfiedNotification
    {

		#region Private Members

		const int DefaultWidth = 680;
		const int DefaultHeight = 560;
		const int DefaultOrigin = 20;
		const int DefaultHomeSiteManagementText = 20;

		#endregion

		#region Import

		[Import]
		private IEventAggregator _eventAggregator;
		#endregion


		


		#region Properties
		private NSObjectBaseView _replaceHomeSiteConfirmationView;
		/// <summary>
		/// The three box objects are exposed through exported properties that raise KVO
		/// notifications, so anything bound to these keys sees a replacement object.
		/// </summary>
		[Export("ItsReplaceHomeSiteConfirmationView")]
		public NSObjectBaseView ItsReplaceHomeSiteConfirmationView { 
			get => _replaceHomeSiteConfirmationView;
				set 
			{ 
				WillChangeValue("ItsReplaceHomeSiteConfirmationView");
				_replaceHomeSiteConfirmationView = value;
				DidChangeValue("ItsReplaceHomeSiteConfirmationView");
			}
		}

		private NSObjectBaseView _siteLimitReachedView;
		[Export("ItsSiteLimitReachedView")]
		public NSObjectBaseView ItsSiteLimitReachedView {
			get => _siteLimitReachedView;
			set
			{
				WillChangeValue("ItsSiteLimitReachedView");
				_siteLimitReachedView = value;
				DidChangeValue("ItsSiteLimitReachedView");
			}
		}

		private NSObjectBaseView _refreshSiteView;
		[Export("ItsRefreshSiteView")]
		public NSObjectBaseView ItsRefreshSiteView {
			get => _refreshSiteView;
			set
			{
				WillChangeValue("ItsRefreshSiteView");
				_refreshSiteView = value;
				DidChangeValue("ItsRefreshSiteView");
			}
		}

		private NSObjectBaseView _currentReplaceHomeSiteView;
		/// <summary>
		/// Setting a different view hides the previous one, if any, and shows the new one; setting
		/// the same view again returns early and changes nothing.
		/// </summary>
		public NSObjectBaseView CurrentReplaceHomeSiteView { 
			get => _currentReplaceHomeSiteView; 
			set
			{
				if(_currentReplaceHomeSiteView == value)
				{
					return;
				}

				if(_currentReplaceHomeSiteView != null)
				{
					_currentReplaceHomeSiteView.IsVisible = false;
				}
				_currentReplaceHomeSiteView = value;
				_currentReplaceHomeSiteView.IsVisible = true;

			}
		}

		#endregion

		public ReplaceExistingHomeSiteViewController (IntPtr handle) : base (handle)
		{
			// The box objects are created here, before the import-time subscription exists, so an
			// incoming state always selects a non-null object.
			SetupView();
        }

		#region Override Methods

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			SetupLayout();
		}

		#endregion

		#region Private Methods

		void  SetupSubscriptions()
		{
			// The handler changes view visibility, so it is subscribed to run on the UI thread.
			_eventAggregator.GetEvent<ReplaceHomeSiteViewEvent>().SubscribeOnUIThread(SetCurrentReplaceHomeSiteView);
		}

		void SetupView()
		{
            ItsReplaceHomeSiteConfirmationView = new NSObjectBaseView();
            ItsSiteLimitReachedView = new NSObjectBaseView();
            ItsRefreshSiteView = new NSObjectBaseView();
		}

		void SetupLayout()
		{
			// Every box gets the same rect at x 20, y 20, 680 wide and 560 high, so they overlap
			// and only their visibility decides which one shows.
			var rect = new CGRect(DefaultOrigin, DefaultOrigin, DefaultWidth, DefaultHeight);
			_replaceHomeSiteConfirmationBoxView.Frame = rect;
			_siteLimitReachedBoxView.Frame = rect;
            _refreshSiteBoxView.Frame = rect;
		}
		#endregion

		#region Private Methods

		#region EventHandler

		private void SetCurrentReplaceHomeSiteView(ReplaceHomeSiteViewState replaceHomeSiteViewState)
		{
			// Any state other than the three listed falls through and leaves the current box as it
			// is.
			switch (replaceHomeSiteViewState)
			{
                case ReplaceHomeSiteViewState.ReplaceExistingHomeSite:
					CurrentReplaceHomeSiteView = ItsReplaceHomeSiteConfirmationView;
					break;
                case ReplaceHomeSiteViewState.SiteLimitReached:
                    CurrentReplaceHomeSiteView = ItsSiteLimitReachedView;
                    break;
                case ReplaceHomeSiteViewState.RefreshSite:
                    CurrentReplaceHomeSiteView = ItsRefreshSiteView;
                    break;
			}
		}
		#endregion

		#endregion

		#region Actions

		partial void BackToSiteTypeSelectionButtonPressed(NSObject sender)
		{
			// Back and cancel publish the same event; the site-type controller then clears the
			// chosen type and requests the SelectSiteType state.
			_eventAggregator.GetEvent<ReplaceExistingHomeSiteCancelEvent>().Publish(EventArgs.Empty);
		}

		partial void GoToCloudDashboardButtonPressed(NSObject sender)
		{
			// Opens the dashboard URL, then switches this same controller to the refresh box
			// through its own ReplaceHomeSiteViewEvent subscription.
			Constants.CloudDashboardUrl.Browse();
			_eventAggregator.GetEvent<ReplaceHomeSiteViewEvent>().Publish(ReplaceHomeSiteViewState.RefreshSite);
		}

		partial void RefreshSIteButtonPressed(NSObject sender)
		{
			// On this event the site-type controller reloads user settings and then either saves
			// the site or falls back to the replace-confirmation box.
			_eventAggregator.GetEvent<RefreshHomeSiteEvent>().Publish(EventArgs.Empty);
		}

		partial void ReplaceExistingHomeSiteCancelButtonPressed(NSObject sender)
		{
			_eventAggregator.GetEvent<ReplaceExistingHomeSiteCancelEvent>().Publish(EventArgs.Empty);
		}

		partial void ReplaceExistingHomeSiteConfirmationButtonPressed(NSObject sender)
		{
			// The site-type controller handles this by removing the existing home site in the
			// cloud and then saving the new one.
			_eventAggregator.GetEvent<ReplaceExistingHomeSiteConfirmationEvent>().Publish(EventArgs.Empty);
		}

		#endregion

		public void OnImportsSatisfied()
		{
			// MEF calls this after filling _eventAggregator; subscribing in the constructor would
			// use a field that is still null.
			SetupSubscriptions();
		}
	}
}
