using System;
using System.ComponentModel.Composition;
using AppKit;
using Foundation;
using RalnoVan.Infrastructure.Events;
using RalnoVan.Infrastructure.Interfaces;
using RalnoVan.Provisioning.Events;
using RalnoVan.Provisioning.Models;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Shared.Interfaces;
using DraneTo.Mac.Controllers;

namespace DraneTo.Mac
{
	[Register ("AboutViewController")]
	public class AboutViewController : BaseViewController, IPartImportsSatisfiedNotification
	{
		#region Constants

		/// <summary>
		/// Team name compared exactly, with letter case, to decide whether the team name is shown.
		/// </summary>
		const string ItsSoloTeamName = "solo";

		#endregion

		#region Fields

		private string _itsUserName;
		private string _itsUserEmail;
		private string _itsTeamName;
		private string _itsOffering;
		private string _itsSubscriptionTerm;
		private string _itsApplicationVersionString;
		private string _itsCopyrightMessage;
		private bool _itsIsFreeSubscriptionFlag;
		private bool _itsShowTeamNameFlag = false;
		private bool _itsTokenRefreshingFlag;

		/// <summary>
		/// Filled by MEF composition. These are null until composition runs, so code that uses them
		/// must run from OnImportsSatisfied or later.
		/// </summary>
		[Import]
		private IEventAggregator ItsEventAggregator;
		[Import]
		private UserInfoHandler ItsUserInfoHandler;
		[Import]
		private IAppInfoBase ItsAppInfoBase;
		[Import]
		private IUserInfoProvider ItsUserInfoProvider;

		#endregion

		#region Properties

		[Export ("ItsUserName")]
		public string ItsUserName
		{
			get { return _itsUserName; }
			set
			{
				// Equal values return early so no change notification fires. Otherwise the
				// Will/DidChangeValue pair lets bound controls re-read the value.
				if (value == _itsUserName)
				{
					return;
				}

				WillChangeValue ("ItsUserName");
				_itsUserName = value;
				DidChangeValue ("ItsUserName");

			}
		}

		[Export ("ItsUserEmail")]
		public string ItsUserEmail
		{
			get { return _itsUserEmail; }
			set
			{
				if (value == _itsUserEmail)
				{
					return;
				}

				WillChangeValue ("ItsUserEmail");
				_itsUserEmail = value;
				DidChangeValue ("ItsUserEmail");
			}
		}

		[Export ("ItsTeamName")]
		public string ItsTeamName
		{
			get { return _itsTeamName; }
			set
			{
				if (value == _itsTeamName)
				{
					return;
				}

				WillChangeValue ("ItsTeamName");
				_itsTeamName = value;
				DidChangeValue ("ItsTeamName");
			}
		}

		[Export ("ItsOffering")]
		public string ItsOffering
		{
			get { return _itsOffering; }
			set
			{
				if (value == _itsOffering)
				{
					return;
				}

				WillChangeValue ("ItsOffering");
				_itsOffering = value;
				DidChangeValue ("ItsOffering");
			}
		}

		[Export ("ItsSubscriptionTerm")]
		public string ItsSubscriptionTerm
		{
			get { return _itsSubscriptionTerm; }
			set
			{
				if (value == _itsSubscriptionTerm)
				{
					return;
				}

				WillChangeValue ("ItsSubscriptionTerm");
				_itsSubscriptionTerm = value;
				DidChangeValue ("ItsSubscriptionTerm");
			}
		}

		[Export ("ItsApplicationVersionString")]
		public string ItsApplicationVersionString
		{ 
			// The getter ignores the stored field and recomputes from ItsAppInfoBase on every
			// read. The setter only stores the value and raises notifications so bindings re-read.
			get
			{
				return GetVersionString();
			}
			set
			{
				if (_itsApplicationVersionString == value)
				{
					return;
				}

				WillChangeValue ("ItsApplicationVersionString");
				_itsApplicationVersionString = value;
				DidChangeValue ("ItsApplicationVersionString");
			}
		}

		[Export ("ItsCopyrightMessage")]
		public string ItsCopyrightMessage
		{
			get 
			{
				// Like the version getter, this recomputes on every read and never returns the
				// stored field.
				return GetCopyrightYear();
			}
			set
			{
				if (_itsCopyrightMessage == value)
				{
					return;
				}

				WillChangeValue ("ItsCopyrightMessage");
				_itsCopyrightMessage = value;
				DidChangeValue ("ItsCopyrightMessage");
			}
		}

		[Export("ItsTokenRefreshingFlag")]
		public bool ItsTokenRefreshingFlag
		{
			get { return _itsTokenRefreshingFlag; }
			set
			{
				if (value == _itsTokenRefreshingFlag)
				{
					return;
				}

				// Also notifies for the computed subscriber-view property, which is derived from
				// this flag and raises no notifications of its own.
				WillChangeValue("ItsTokenRefreshingFlag");
				WillChangeValue("ItsIsShowSignifiSubscriberView");

				_itsTokenRefreshingFlag = value;

				DidChangeValue("ItsTokenRefreshingFlag");
				DidChangeValue("ItsIsShowSignifiSubscriberView");
			}
		}

		[Export ("ItsIsShowSignifiSubscriberView")]
		public bool ItsIsShowSignifiSubscriberView => !ItsTokenRefreshingFlag;

		[Export ("ItsIsFreeSubscriptionFlag")]
		public bool ItsIsFreeSubscriptionFlag
		{
			get { return _itsIsFreeSubscriptionFlag; }
			set
			{
				if (value == _itsIsFreeSubscriptionFlag)
				{
					return;
				}

				WillChangeValue ("ItsIsFreeSubscriptionFlag");
				_itsIsFreeSubscriptionFlag = value;
				DidChangeValue ("ItsIsFreeSubscriptionFlag");
			}
		}

		/// <summary>
		/// Not exported to Objective-C and raises no change notification, so bindings cannot
		/// observe it.
		/// </summary>
		public bool ItsShowTeamNameFlag
		{
			get { return _itsShowTeamNameFlag; }
			set
			{
				if (value == _itsShowTeamNameFlag)
				{
					return;
				}

				_itsShowTeamNameFlag = value;
			}
		}

		#endregion

		#region Constructors

		public AboutViewController (IntPtr handle) : base (handle)
		{
		}

		#endregion

		#region View Overrides

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			ResetWindowButtons();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Disables the zoom and minimize buttons on the hosting window. Any exception is
		/// swallowed, including the one thrown when View.Window is still null.
		/// </summary>
		private void ResetWindowButtons()
		{
			try
			{
				View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Enabled = false;
				View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Enabled = false;
			}
			catch(Exception ex)
			{
			}
		}

		private string GetCopyrightYear()
		{
			try
			{
				// Returns empty text on any failure, including ItsAppInfoBase not yet imported.
				return ItsAppInfoBase.GetCopyright();
			}
			catch (Exception ex) 
			{
				return string.Empty;
			}
		}

		private string GetVersionString()
		{
			try
			{
				var version = ItsAppInfoBase.GetVersion();

				// E.g. Major 2, Minor 5, Build 1034 gives "Version 2.5.1034". The Revision part is
				// dropped.
				return string.Format ("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
			}
			catch (Exception ex) 
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Reads ItsUser and ItsSelectedTeam without null checks, so a loaded user with a selected
		/// team is required.
		/// </summary>
		private void SetUserInformation()
		{
			ItsUserName = ItsUserInfoHandler.ItsUser.ItsFullName;
			ItsUserEmail = ItsUserInfoHandler.ItsUser.ItsEmail;
			// E.g. "solo" gives false and hides the team. Any other name, even "Solo", gives true.
			ItsShowTeamNameFlag = ItsUserInfoHandler.ItsUser.ItsSelectedTeam.ItsName != ItsSoloTeamName;
			ItsTeamName = ItsUserInfoHandler.ItsUser.ItsSelectedTeam.ItsName;
			ItsOffering = this.ItsUserInfoProvider.GetOffering();
			ItsIsFreeSubscriptionFlag = this.ItsUserInfoProvider.IsFreeSubscriptionFlag();
			ItsSubscriptionTerm = this.ItsUserInfoProvider.GetTerm();
		}

		private void SetupCollectionAndSubscribe()
		{
			ItsEventAggregator.GetEvent<RefreshUserEvent>().Subscribe(HandleRefreshUserEvent);
			this.ItsEventAggregator.GetEvent<RefreshUserTokenCompletedEvent> ().Subscribe (HandleRefreshUserTokenComplete);
		}

		/// <summary>
		/// The event's User argument is ignored. Fields are reread from ItsUserInfoHandler.
		/// </summary>
		private void HandleRefreshUserEvent(User currentUser)
		{
			this.SetUserInformation();
		}

		private void HandleRefreshUserTokenComplete(EventArgs args)
		{
			// Clears the flag set by RefreshUserTokenButtonPressed, so the subscriber-view
			// property becomes true again.
			this.ItsTokenRefreshingFlag = false;
		}

		private void SetAppVersionAndCopyrightMessage()
		{
			// The getters recompute these values anyway, so these assignments mainly raise
			// notifications for bound controls.
			ItsCopyrightMessage = this.GetCopyrightYear();
			ItsApplicationVersionString = this.GetVersionString();
		}

		#endregion

		#region IPartImportsSatisfiedNotification Implementation

		public void OnImportsSatisfied()
		{
			SetupCollectionAndSubscribe();
			SetUserInformation ();
			SetAppVersionAndCopyrightMessage();
		}

		#endregion

		#region Native Methods

		[Action ("AboutLogInButtonPressed:")]
		private void AboutLogInButtonPressed(NSObject sender)
		{
			// The null-conditional operator skips closing when the view has no window. The
			// sign-out request is still published.
			View.Window?.Close();

			this.ItsEventAggregator.GetEvent<SignOutRequestEvent>().Publish(EventArgs.Empty);
		}

		[Action ("AboutOKButtonPressed:")]
		private void AboutOKButtonPressed(NSObject sender)
		{
			View.Window?.Close();
		}

		[Action ("RefreshUserTokenButtonPressed:")]
		private void RefreshUserTokenButtonPressed(NSObject sender)
		{
			// The flag is set before publishing, so a completion handled synchronously inside
			// Publish still ends with the flag cleared.
			this.ItsTokenRefreshingFlag = true;

			this.ItsEventAggregator.GetEvent<RefreshUserTokenRequestEvent> ().Publish (EventArgs.Empty);
		}

		#endregion
	}
}
