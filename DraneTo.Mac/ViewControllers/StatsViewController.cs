/*
 * Drives a network statistics screen: it keeps Wi-Fi connection details, last-audit bandwidth,
 * live upload and download rates and per-activity requirement results as key-value-observable
 * properties that the view binds to. Imported services and event-aggregator subscriptions feed it.
 * OnImportsSatisfied registers handlers that run on the UI thread, and the handlers write through
 * setters that announce each property and the keys derived from it. Live interface stats move a
 * five-entry sliding window per direction into two column charts built in ViewDidLoad. Changes to
 * rates or audit bandwidth recolor the top panel strokes by comparing current usage with audited
 * bandwidth.
 */
using System;
using System.ComponentModel.Composition;
using AppKit;
using CoreGraphics;
using Foundation;
using RalnoVan.Provisioning.Models;
using RalnoVan.DraneTo.Cloud.Interfaces;
using System.Collections.Generic;
using DraneTo.Mac.Helpers;
using DraneTo.Mac.Controllers;

using RalnoVan.DraneTo.Shared.Models;
using Microcharts;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.DraneTo.Shared.Resources;
using RalnoVan.DraneTo.Shared.Interfaces;
using RalnoVan.WiFi.Core.Interfaces;
using RalnoVan.Infrastructure.Events;
using RalnoVan.DraneTo.Shared.Events;
using RalnoVan.DraneTo.Cloud.Models;
using RalnoVan.WiFiAnalytics.Events;
using RalnoVan.UnilyticsLogger.Interfaces;
using RalnoVan.WiFiScanner.Mac.Services;
using Constants = RalnoVan.DraneTo.Shared.Resources.SharedConstants.Constants;
using CustomTransformer = DraneTo.Mac.Helpers.CustomTransformer;

namespace DraneTo.Mac
{
	[Register("StatsViewController")]
	public partial class StatsViewController : BaseViewController, IPartImportsSatisfiedNotification
	{
		// *** Layout constants. ***
		const int kArrowIconSize = 16;
		const int kArrowHeight = 40;
		const int kVerticalOffset = 20;
		const int kColumnChartHeight = 160;
		const int kColumnChartVerticalOffset = 90;

		const string kKeyForUserInfo = "user_info";

		// *** Imports ***
		[Import] IEventAggregator ItsEventAggregator;
		/// <summary>
		/// Imported services are filled in by the composition container; OnImportsSatisfied runs
		/// only after they are set, which is why event registration waits until then.
		/// </summary>
		[Import] IAuditSummaryService itsAuditSummaryService;
		[Import] UserInfoHandler itsUserInfoHandler;
		[Import] IRequiredBandwidthProvider itsRequiredBandwidthProvider;
		[Import] IWiFiConnectionService itsWiFiConnectionService;
		[Import] NetworkUsageServiceMac itsNetworkUsageServiceMac;
		[Import] IUserAppSettingsService itsUserAppSettingsService;
		[Import] IWiFiAuditService itsWiFiAuditService;
		[Import] IScannerService itsScannerService;
		[Import] NWInterfaceInfoProvider itsNWInterfaceInfoProvider;
		[Import] IUnilyticsLogger itsUnilyticsLogger;

		// *** State ***
		string itsSsid;
		/// <summary>
		/// Backing fields for the bound properties; write them through their properties so
		/// key-value observers are notified.
		/// </summary>
		double itsTxRate;
		String itsSignalQuality;
		string itsConnectedBssid;

		double itsLastAuditUploadBandwidth;
		double itsLastAuditDownloadBandwidth;

		/// <summary>
		/// Live rates in Mbps from the latest interface stats, compared against the last audit's
		/// bandwidth to pick usage colors.
		/// </summary>
		double itsUploadDataRateMbps;
		double itsDownloadDataRateMbps;

		// True if an audit has been run.
		bool hasRunAuditFlag;

		uint itsChannel;

		bool hasWiFiConnectionFlag;
		bool hasActiveConnectionFlag;

		bool isDraneToSubscriberFlag;

		/// <summary>
		/// Set once the ethernet activation event has been logged, so the log entry is sent at most
		/// once per controller instance.
		/// </summary>
		bool hasSentActivateEthernetConnectionMsg;

		[Export("ItsSsid")]
		public string ItsSsid
		{
			get
			{
				return itsSsid;
			}
			set
			{
				// Skipping equal values avoids sending change notifications, and the view
				// refreshes they cause, when nothing changed.
				if (value == itsSsid) return;

				WillChangeValue("ItsSsid");
				itsSsid = value;
				DidChangeValue("ItsSsid");
			}
		}

		SiteType? itsSiteType;
		/// <summary>
		/// Not exported itself, but its setter announces the four exported keys derived from the
		/// site type, so bound icon, name and visibility refresh together.
		/// </summary>
		public SiteType? ItsSiteType
		{
			get
			{
				return itsSiteType;
			}
			set
			{
				if (value == itsSiteType) return;

				// Every Will call comes before the write and every matching Did call after it, so
				// observers see the old and new values of each dependent key.
				WillChangeValue("ItsSiteType");
				WillChangeValue("MGSiteTypeIcon");
				WillChangeValue("ItsShowSiteTypeIcon");
				WillChangeValue("ItsSiteTypeName");
				WillChangeValue("ItsSiteTypeAvailable");
				itsSiteType = value;
				DidChangeValue("ItsSiteType");
				DidChangeValue("MGSiteTypeIcon");
				DidChangeValue("ItsShowSiteTypeIcon");
				DidChangeValue("ItsSiteTypeName");
				DidChangeValue("ItsSiteTypeAvailable");
			}
		}

		/// <summary>
		/// Maps WORK, HOME and OTHER to their icon characters; a null site type or any other enum
		/// value gives an empty attributed string, so the icon slot renders blank.
		/// </summary>
		[Export("MGSiteTypeIcon")]
		public NSAttributedString MGSiteTypeIcon
		{
			get
			{
				char? value = null;

				if (ItsSiteType != null)
				{
					switch (ItsSiteType)
					{
						case SiteType.WORK: value = Constants.BUSINESS_ICON_CHAR;
							break;
						case SiteType.HOME: value = Constants.HOME_ICON_CHAR;
							break;
						case SiteType.OTHER: value = Constants.STANDARD_ICON_CHAR;
							break;
						default:
							break;
					}
				}

				if (value != null)
					return Utilities.GetFontAttributedText(value.ToString(), UIConstants.FOURTY_FIVE_DEGREE_ARROW_ICON_FONT_SIZE);
				else
					return new NSAttributedString("");
			}
		}

		/// <summary>
		/// Returns the enum member name, for example "HOME", or an empty string when no site type
		/// is known.
		/// </summary>
		[Export("ItsSiteTypeName")]
		public string ItsSiteTypeName
		{
			get
			{
				string itsSiteTypeName = "";
				if (ItsSiteType != null)
				{
					itsSiteTypeName = ItsSiteType.ToString();
				}

				return itsSiteTypeName;
			}
		}

		[Export("ItsSiteTypeAvailable")]
		public bool ItsSiteTypeAvailable
		{
			get
			{
				return ItsSiteType != null;
			}
		}

		/// <summary>
		/// The site-type icon shows only while Wi-Fi is connected and a site type exists; both
		/// setters announce this key so it stays current.
		/// </summary>
		[Export("ItsShowSiteTypeIcon")]
		public bool ItsShowSiteTypeIcon
		{
			get
			{
				if (ItsHasWiFiConnectionFlag)
				{
					return ItsSiteTypeAvailable;
				}

				return false;
			}
		}

		/// <summary>
		/// Its setter also announces ItsTxRateBandwidthColorBrush, whose getter recomputes the
		/// color from this rate and the last audit upload bandwidth.
		/// </summary>
		[Export("ItsTxRate")]
		public double ItsTxRate
		{
			get { return itsTxRate; }
			set
			{
				if (value == itsTxRate) return;

				WillChangeValue("ItsTxRate");
				WillChangeValue("ItsTxRateBandwidthColorBrush");
				itsTxRate = value;
				DidChangeValue("ItsTxRate");
				DidChangeValue("ItsTxRateBandwidthColorBrush");
			}
		}

		[Export("ItsSignalQuality")]
		public String ItsSignalQuality
		{
			get { return itsSignalQuality; }
			set
			{
				if (value == itsSignalQuality) return;

				WillChangeValue("ItsSignalQuality");
				itsSignalQuality = value;
				DidChangeValue("ItsSignalQuality");
			}
		}

		/// <summary>
		/// The getter maps a null BSSID to an empty string, so bindings never receive null.
		/// </summary>
		[Export("ItsConnectedBssid")]
		public String ItsConnectedBssid
		{
			get { return itsConnectedBssid ?? ""; }
			set
			{
				if (value == itsConnectedBssid) return;

				WillChangeValue("ItsConnectedBssid");
				itsConnectedBssid = value;
				DidChangeValue("ItsConnectedBssid");
			}
		}

		/// <summary>
		/// Besides notifying, the setter pushes the value into the upload chart once that chart
		/// exists (it is null before ViewDidLoad) and recomputes the upload usage color, since that
		/// color depends on this bandwidth.
		/// </summary>
		[Export("ItsLastAuditUploadBandwidth")]
		public double ItsLastAuditUploadBandwidth
		{
			get { return itsLastAuditUploadBandwidth; }
			set
			{
				if (itsLastAuditUploadBandwidth == value) return;

				WillChangeValue("ItsLastAuditUploadBandwidth");
				itsLastAuditUploadBandwidth = value;
				DidChangeValue("ItsLastAuditUploadBandwidth");
			
				if (null != uploadColumnChart)
				{
					uploadColumnChart.ItsLastAuditUsageBandwidth = itsLastAuditUploadBandwidth;
				}

				UpdateUploadBandwidthRatioColorBrush();
			}
		}

		[Export("ItsLastAuditDownloadBandwidth")]
		public double ItsLastAuditDownloadBandwidth
		{
			get { return itsLastAuditDownloadBandwidth; }
			set
			{
				if (itsLastAuditDownloadBandwidth == value) return;

				WillChangeValue("ItsLastAuditDownloadBandwidth");
				itsLastAuditDownloadBandwidth = value;
				DidChangeValue("ItsLastAuditDownloadBandwidth");

				if (null != downloadColumnChart)
				{
					downloadColumnChart.ItsLastAuditUsageBandwidth = itsLastAuditDownloadBandwidth;
				}

				UpdateDownloadBandwidthRatioColorBrush();
			}
		}
		/// <summary>
		/// Not exported; its setter announces the formatted string key and recolors the upload
		/// usage stroke, because the color compares this rate with audited bandwidth.
		/// </summary>
		public double ItsUploadDataRateMbps 
		{
			get { return itsUploadDataRateMbps; }
			set
			{
				if (itsUploadDataRateMbps == value) return;

				WillChangeValue("ItsUploadDataRateMbps");
				WillChangeValue("ItsUsageUploadDataRateMbps");
				itsUploadDataRateMbps = value;
				DidChangeValue("ItsUploadDataRateMbps");
				DidChangeValue("ItsUsageUploadDataRateMbps");
				UpdateUploadBandwidthRatioColorBrush();
			}
		}

		[Export("ItsUsageUploadDataRateMbps")]
		public string ItsUsageUploadDataRateMbps
		{
			get
			{
				// Formats with one decimal place; for example 12.345 gives "12.3 Mbps" and 0 gives
				// "0.0 Mbps".
				return ItsUploadDataRateMbps.ToString("0.0") + " Mbps";
			}
		}

		public double ItsDownloadDataRateMbps
		{
			get { return itsDownloadDataRateMbps; }
			set
			{
				if (itsDownloadDataRateMbps == value) return;

				WillChangeValue("ItsDownloadDataRateMbps");
				WillChangeValue("ItsUsageDownloadDataRateMbps");
				itsDownloadDataRateMbps = value;
				DidChangeValue("ItsDownloadDataRateMbps");
				DidChangeValue("ItsUsageDownloadDataRateMbps");
				UpdateDownloadBandwidthRatioColorBrush();
			}
		}

		[Export("ItsUsageDownloadDataRateMbps")]
		public string ItsUsageDownloadDataRateMbps
		{
			get
			{
				return ItsDownloadDataRateMbps.ToString("0.0") + " Mbps";
			}
		}

		// True if an audit has been run.
		[Export("ItsHasRunAuditFlag")]
		public bool ItsHasRunAuditFlag
		{
			get { return hasRunAuditFlag; }
			set
			{
				// This setter has no equality check, so observers are notified on every
				// assignment, even with an unchanged value.
				WillChangeValue("ItsHasRunAuditFlag");
				hasRunAuditFlag = value;
				DidChangeValue("ItsHasRunAuditFlag");
			}
		}

		/// <summary>
		/// Only the derived ItsConnectedBand key is announced, because the channel itself is not
		/// exported to bindings.
		/// </summary>
		public uint ItsChannel
		{
			get { return itsChannel; }
			set
			{
				WillChangeValue("ItsConnectedBand");
				itsChannel = value;
				DidChangeValue("ItsConnectedBand");
			}
		}

		[Export("ItsConnectedBand")]
		public string ItsConnectedBand
		{
			get
			{
				// Channel 0 means no channel was reported; channels 15 and above count as 5 GHz,
				// so channel 6 gives "2.4 Ghz" and channel 36 gives "5.0 Ghz".
				if (itsChannel == 0) return "Unknown";

				if(itsChannel >= 15) return "5.0 Ghz";

				return "2.4 Ghz";
			}
		}

		/// <summary>
		/// These icon properties return single characters rendered in the icon font by
		/// Utilities.GetFontAttributedText; the character, not its letter meaning, selects the
		/// glyph.
		/// </summary>
		[Export("MGBackArrowIcon")]
		public NSAttributedString MGBackArrowIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("7", kArrowIconSize);
			}
		}

		[Export("MGForwardArrowIcon")]
		public NSAttributedString MGForwardArrowIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("6", kArrowIconSize);
			}
		}

		[Export("MGUpArrowIcon")]
		public NSAttributedString MGUpArrowIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("G", kArrowIconSize);
			}
		}

		[Export("MGDownArrowIcon")]
		public NSAttributedString MGDownArrowIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("H", kArrowIconSize);
			}
		}

		[Export("MGCrossIcon")]
		public NSAttributedString MGCrossIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("I", kArrowIconSize);
			}
		}

		/// <summary>
		/// Picks between two glyphs by the security requirement result; NotApplicable falls to the
		/// same glyph as No.
		/// </summary>
		[Export("MGWiFiSecurityIcon")]
		public NSAttributedString MGWiFiSecurityIcon
		{
			get
			{
				if (ItsIsWiFiSecure == MeetsRequirement.Yes)
				{
					return Utilities.GetFontAttributedText("r", UIConstants.KWSFPWUFSMAC_WIFI_ICON_FONT_SIZE);
				}
				else
				{
					return Utilities.GetFontAttributedText("p", UIConstants.KWSFPWUFSMAC_WIFI_ICON_FONT_SIZE);
				}
			}
		}

		[Export("MGSignalIcon")]
		public NSAttributedString MGSignalIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("o", UIConstants.KWSFPWUFSMAC_WIFI_ICON_FONT_SIZE);
			}
		}

		[Export("MGMailIcon")]
		public NSAttributedString MGMailIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("0", 20);
			}
		}

		[Export("MGMusicIcon")]
		public NSAttributedString MGMusicIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("S", 20);
			}
		}

		[Export("MGHDIcon")]
		public NSAttributedString MGHDIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("a", 20);
			}
		}

		[Export("MGFourKIcon")]
		public NSAttributedString MGFourKIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("d", 20);
			}
		}

		[Export("MGVideoGameIcon")]
		public NSAttributedString MGVideoGameIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("e", 20);
			}
		}

		[Export("MGVideoChatIcon")]
		public NSAttributedString MGVideoChatIcon
		{
			get
			{
				return Utilities.GetFontAttributedText("c", 20);
			}
		}

		[Export("ItsTxRateBandwidthColorBrush")]
		public NSColor ItsTxRateBandwidthColorBrush
		{
			get
			{
				// Reading this getter has side effects: it pushes the computed color into both the
				// transmit and receive strokes of the top panel, so the panel updates only when a
				// binding or caller reads the property.
				NSColor colorBrush = CustomTransformer.TxRateToBandwidthRatioColorTransformer.GetColorBrush(this.ItsTxRate, this.ItsLastAuditUploadBandwidth);

				_topPanelView.TxRateStrokeColor = colorBrush;
				_topPanelView.RxRateStrokeColor = colorBrush;

				return colorBrush;
			}
		}

		/// <summary>
		/// Stored rather than computed, because UpdateUploadBandwidthRatioColorBrush sets it
		/// alongside the top panel stroke color.
		/// </summary>
		NSColor itsUploadUsageBandwidthColorBrush;
		[Export("ItsUploadUsageBandwidthColorBrush")]
		public NSColor ItsUploadUsageBandwidthColorBrush
		{
			get
			{
				return itsUploadUsageBandwidthColorBrush;
			}
			set
			{
				WillChangeValue("ItsUploadUsageBandwidthColorBrush");
				itsUploadUsageBandwidthColorBrush = value;
				DidChangeValue("ItsUploadUsageBandwidthColorBrush");
			}
		}

		NSColor itsDownloadUsageBandwidthColorBrush;
		[Export("ItsDownloadUsageBandwidthColorBrush")]
		public NSColor ItsDownloadUsageBandwidthColorBrush
		{
			get
			{
				return itsDownloadUsageBandwidthColorBrush;
			}
			set
			{
				WillChangeValue("ItsDownloadUsageBandwidthColorBrush");
				itsDownloadUsageBandwidthColorBrush = value;
				DidChangeValue("ItsDownloadUsageBandwidthColorBrush");
			}
		}

		[Export("MachineName")]
		public string MachineName
		{
			get
			{
				// Any exception while reading the host name yields an empty string instead of
				// failing the binding.
				try
				{
					return Environment.MachineName;
				}
				catch (Exception)
				{
					return string.Empty;
				}

			}
		}

		[Export("ItsIsDraneToSubscriberFlag")]
		public bool ItsIsDraneToSubscriberFlag
		{
			get { return isDraneToSubscriberFlag; }
			set
			{
				WillChangeValue("ItsIsDraneToSubscriberFlag");
				isDraneToSubscriberFlag = value;
				DidChangeValue("ItsIsDraneToSubscriberFlag");
			}
		}

		/// <summary>
		/// Only a Yes result reads as "Secured"; both No and NotApplicable show "Not Secured".
		/// </summary>
		[Export("ItsWiFiSecurityString")]
		public string ItsWiFiSecurityString
		{
			get
			{
				if (ItsIsWiFiSecure == MeetsRequirement.Yes)
				{
					return "Secured";
				}
				else
				{
					return "Not Secured";
				}
			}
		}
		
		/// <summary>
		/// Only a Yes result reads as "Strong"; No and NotApplicable both show "Weak".
		/// </summary>
		[Export("ItsSignalStrengthString")]
		public string ItsSignalStrengthString
		{
			get
			{
				if (ItsIsGoodSignalStrength == MeetsRequirement.Yes)
				{
					return "Strong";
				}
				else
				{
					return "Weak";
				}
			}
		}

		/// <summary>
		/// Setting the security result also announces the text and icon keys that are derived from
		/// it.
		/// </summary>
		MeetsRequirement itsIsWiFiSecure;
		[Export("ItsIsWiFiSecure")]
		public MeetsRequirement ItsIsWiFiSecure
		{
			get
			{
				return itsIsWiFiSecure;
			}
			set
			{
				WillChangeValue("ItsIsWiFiSecure");
				WillChangeValue("ItsWiFiSecurityString");
				WillChangeValue("MGWiFiSecurityIcon");
				itsIsWiFiSecure = value;
				DidChangeValue("ItsIsWiFiSecure");
				DidChangeValue("ItsWiFiSecurityString");
				DidChangeValue("MGWiFiSecurityIcon");
			}
		}

		MeetsRequirement itsIsGoodSignalStrength;
		[Export("ItsIsGoodSignalStrength")]
		public MeetsRequirement ItsIsGoodSignalStrength
		{
			get
			{
				return itsIsGoodSignalStrength;
			}
			set
			{
				WillChangeValue("ItsIsGoodSignalStrength");
				WillChangeValue("ItsSignalStrengthString");
				itsIsGoodSignalStrength = value;
				DidChangeValue("ItsIsGoodSignalStrength");
				DidChangeValue("ItsSignalStrengthString");
			}
		}

		/// <summary>
		/// Each activity result below is set from GetMeetsBandwidthRequirement whenever audit
		/// metrics change.
		/// </summary>
		MeetsRequirement itsIsBandwidthSufficientForEmailBowsing;
		[Export("ItsIsBandwidthSufficientForEmailBowsing")]
		public MeetsRequirement ItsIsBandwidthSufficientForEmailBowsing
		{
			get
			{
				return itsIsBandwidthSufficientForEmailBowsing;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientForEmailBowsing");
				itsIsBandwidthSufficientForEmailBowsing = value;
				DidChangeValue("ItsIsBandwidthSufficientForEmailBowsing");
			}
		}

		MeetsRequirement itsIsBandwidthSufficientForMusic;
		[Export("ItsIsBandwidthSufficientForMusic")]
		public MeetsRequirement ItsIsBandwidthSufficientForMusic
		{
			get
			{
				return itsIsBandwidthSufficientForMusic;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientForMusic");
				itsIsBandwidthSufficientForMusic = value;
				DidChangeValue("ItsIsBandwidthSufficientForMusic");
			}
		}

		MeetsRequirement itsIsBandwidthSufficientForHDVideo;
		[Export("ItsIsBandwidthSufficientForHDVideo")]
		public MeetsRequirement ItsIsBandwidthSufficientForHDVideo
		{
			get
			{
				return itsIsBandwidthSufficientForHDVideo;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientForHDVideo");
				itsIsBandwidthSufficientForHDVideo = value;
				DidChangeValue("ItsIsBandwidthSufficientForHDVideo");
			}
		}

		MeetsRequirement itsIsBandwidthSufficientFor4KVideo;
		[Export("ItsIsBandwidthSufficientFor4KVideo")]
		public MeetsRequirement ItsIsBandwidthSufficientFor4KVideo
		{
			get
			{
				return itsIsBandwidthSufficientFor4KVideo;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientFor4KVideo");
				itsIsBandwidthSufficientFor4KVideo = value;
				DidChangeValue("ItsIsBandwidthSufficientFor4KVideo");
			}
		}

		MeetsRequirement itsIsBandwidthSufficientForVideoGame;
		[Export("ItsIsBandwidthSufficientForVideoGame")]
		public MeetsRequirement ItsIsBandwidthSufficientForVideoGame
		{
			get
			{
				return itsIsBandwidthSufficientForVideoGame;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientForVideoGame");
				itsIsBandwidthSufficientForVideoGame = value;
				DidChangeValue("ItsIsBandwidthSufficientForVideoGame");
			}
		}

		MeetsRequirement itsIsBandwidthSufficientForVideoChat;
		[Export("ItsIsBandwidthSufficientForVideoChat")]
		public MeetsRequirement ItsIsBandwidthSufficientForVideoChat
		{
			get
			{
				return itsIsBandwidthSufficientForVideoChat;
			}
			set
			{
				WillChangeValue("ItsIsBandwidthSufficientForVideoChat");
				itsIsBandwidthSufficientForVideoChat = value;
				DidChangeValue("ItsIsBandwidthSufficientForVideoChat");
			}
		}

		/// <summary>
		/// The scan button is enabled exactly when the site topology has been reported initialized.
		/// </summary>
		[Export("ItsIsScanButtonEnable")]
		public bool ItsIsScanButtonEnable => ItsIsSiteInitializedFlag;

		bool isSiteInitializedFlag;

		public bool ItsIsSiteInitializedFlag
		{
			get
			{
				return isSiteInitializedFlag;
			}
			set
			{
				// The equality check keeps repeated initialization events from re-notifying the
				// scan button binding.
				if(isSiteInitializedFlag == value)
				return;

				WillChangeValue("ItsIsScanButtonEnable");
				isSiteInitializedFlag = value;
				DidChangeValue("ItsIsScanButtonEnable");
			}
		}

		[Export("ItsHasWiFiConnectionFlag")]
		public bool ItsHasWiFiConnectionFlag
		{
			get
			{
				return hasWiFiConnectionFlag;
			}
			set
			{
				if (value == hasWiFiConnectionFlag) return;

				WillChangeValue("ItsHasWiFiConnectionFlag");
				WillChangeValue("ItsShowSiteTypeIcon");
				WillChangeValue("MGWiFiSecurityIcon");
				
				hasWiFiConnectionFlag = value;
				DidChangeValue("ItsHasWiFiConnectionFlag");
				DidChangeValue("ItsShowSiteTypeIcon");
				DidChangeValue("MGWiFiSecurityIcon");

				// The top panel draws its dotted line exactly while a Wi-Fi connection is present.
				_topPanelView.ItsIsDrawDottedLine = value;
			}
		}

		[Export("ItsHasActiveConnectionFlag")]
		public bool ItsHasActiveConnectionFlag
		{
			get
			{
				return hasActiveConnectionFlag;
			}
			set
			{
				// The check reads the field on the calling thread; the field itself changes only
				// when the main-thread block runs, so a read made right after the setter can still
				// see the old value.
				if (value == hasActiveConnectionFlag) return;
				
				// The field write, its notification and the panel update run together on the main
				// thread, because bindings and views must be touched there.
				InvokeOnMainThread(
					() => {
						WillChangeValue("ItsHasActiveConnectionFlag");
						hasActiveConnectionFlag = value;
						DidChangeValue("ItsHasActiveConnectionFlag");
						_topPanelView.ItsIsActiveConnectionFlag = value;
					}
				);
			}
		}

		/// <summary>
		/// Outlets are connected from the interface file after construction and are null until the
		/// view loads.
		/// </summary>
		[Outlet]
		ColumnChartBoxView _columnChartView { get; set; }

		[Outlet]
		NSTextField _deviceNameTextField { get; set; }

		[Outlet]
		NSTextField _internetTextField { get; set; }

		[Outlet]
		NSTextField _routerTextField { get; set; }

		[Outlet]
		NSTextField _statsDeviceIcon { get; set; }

		[Outlet]
		NSTextField _statsInternetIcon { get; set; }

		[Outlet]
		NSTextField _statsRouterIcon { get; set; }

		[Outlet]
		NSTextField _statsWifiIcon { get; set; }

		[Outlet]
		StatsTopPanelBoxView _topPanelView { get; set; }

		/// <summary>
		/// The native-handle constructor is needed when the controller is created from the
		/// interface file.
		/// </summary>
		public StatsViewController (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Icons are set before the charts are built; both need the outlets, which exist only
			// once the view has loaded.
			SetInterfaceIcons ();
			SetColumnChartView ();

		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
		}

		/// <summary>
		/// Fills the four interface icons with icon-font glyphs; the first three use the stats font
		/// size and the Wi-Fi icon uses the arrow size.
		/// </summary>
		void SetInterfaceIcons()
		{
			_statsDeviceIcon.AttributedStringValue = Utilities.GetFontAttributedText ("p", UIConstants.KWSFPWUFSMAC_STATS_INTERFACE_FONT_SIZE);
			_statsRouterIcon.AttributedStringValue = Utilities.GetFontAttributedText ("q", UIConstants.KWSFPWUFSMAC_STATS_INTERFACE_FONT_SIZE);
			_statsInternetIcon.AttributedStringValue = Utilities.GetFontAttributedText ("r", UIConstants.KWSFPWUFSMAC_STATS_INTERFACE_FONT_SIZE);
			_statsWifiIcon.AttributedStringValue = Utilities.GetFontAttributedText ("o", kArrowIconSize);
		}

		/// <summary>
		/// Each list is a fixed-length window of chart entries, oldest first; the update methods
		/// keep its count at five.
		/// </summary>
		List<ChartEntry> uploadChartValues = new List<ChartEntry>();
		List<ChartEntry> downloadChartValues = new List<ChartEntry>();

		/// <summary>
		/// Null until SetColumnChartView runs, which is why the audit bandwidth setters check them
		/// before use.
		/// </summary>
		ColumnChart uploadColumnChart;
		ColumnChart downloadColumnChart;

		void SetColumnChartView(){

			// Seeding five zero entries gives the charts a full window at start and ensures the
			// last-index lookups in the update methods always find an entry.
			for (int i = 0; i < 5; i++) {
				uploadChartValues.Add(new ChartEntry(0));
				downloadChartValues.Add(new ChartEntry(0));
			}

			// The upload chart sits at y = 90 and the download chart at y = 160, the chart height
			// reused as an offset, with both charts 160 points tall.
			uploadColumnChart = CreateColumnCartWith(itsLastAuditUploadBandwidth, uploadChartValues, kColumnChartVerticalOffset );
			downloadColumnChart = CreateColumnCartWith(itsLastAuditDownloadBandwidth, downloadChartValues, kColumnChartHeight);
		
			_columnChartView.AddSubview (uploadColumnChart);
			_columnChartView.AddSubview (downloadColumnChart);
		}

		/// <summary>
		/// Wraps the entries in a bar chart with a transparent bar area and no animation, then
		/// places it in a ColumnChart that carries the audit bandwidth value.
		/// </summary>
		ColumnChart CreateColumnCartWith(double audtiUsageValue, List<ChartEntry> chartEntries, int originY){
			var barChart = new BarChart
			{
				Entries = chartEntries 
				,BarAreaAlpha = 0
				, IsAnimated = false
			};

			// Inset 20 points from each side; for a box 400 points wide the chart is 360 wide, and
			// it resizes with its superview.
			return new ColumnChart
			{
				Frame = new CGRect(20, originY, _columnChartView.Bounds.Width -40, kColumnChartHeight),
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
				Chart = barChart,
				ItsLastAuditUsageBandwidth = audtiUsageValue
			};
		}

		/// <summary>
		/// Order matters: audit bandwidth is stored first, because the requirement checks that
		/// follow read ItsLastAuditUploadBandwidth and ItsLastAuditDownloadBandwidth.
		/// </summary>
		void OnLastAuditResultUpdatedEvent(AuditResult lastAuditResult)
		{
			UpdateLastAuditBandwidthMetrics (lastAuditResult);
			UpdateRequirmentsMetCount ();
			UpdateDataPlanRequirementColorBrushes ();

		}

		/// <summary>
		/// Compares ranks from the security-order table for the connected network's security string
		/// and the required one; Yes if the current rank is at least the required rank.
		/// </summary>
		MeetsRequirement GetWiFiSecurityStatus(string requiredSerity)
		{
			var currentSecurityLevelDict = Constants.WIFI_SECURITY_ORDER;

			try
			{
				// Null-conditional access makes the key null when there is no connected BSSID or
				// security info, and the lookup below then ends in the catch.
				string currentSecurityLevel = itsWiFiConnectionService?.ItsConnectedBssid?.ItsSecurityInfo?.ItsSecurityString;

				if (currentSecurityLevelDict[currentSecurityLevel] >= currentSecurityLevelDict[requiredSerity])
				{
					return MeetsRequirement.Yes;
				}
				else
				{
					return MeetsRequirement.No;
				}
			}
			catch (Exception) { }

			// Reached only when a lookup throws, for example on a missing or null key, so unknown
			// security reports NotApplicable rather than a Yes or No.
			return MeetsRequirement.NotApplicable;
			
		}

		/// <summary>
		/// Recomputes all six activity results from the currently stored audit bandwidth, each
		/// through its notifying setter.
		/// </summary>
		void UpdateRequirmentsMetCount()
		{
			ItsIsBandwidthSufficientForEmailBowsing = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_EMAIL_BROWSING_ACTIVITY_KEY);
			ItsIsBandwidthSufficientForMusic = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_MUSIC_ACTIVITY_KEY);
			ItsIsBandwidthSufficientForHDVideo = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_HD_VIDEO_ACTIVITY_KEY);
			ItsIsBandwidthSufficientFor4KVideo = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_FOUR_K_VIDEO_ACTIVITY_KEY);
			ItsIsBandwidthSufficientForVideoGame = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_VIDEO_GAME_ACTIVITY_KEY);
			ItsIsBandwidthSufficientForVideoChat = GetMeetsBandwidthRequirement (UIConstants.KWSFPWUFSMAC_VIDEO_CHAT_ACTIVITY_KEY);
		}

		/// <summary>
		/// Judges one activity against the last audit: NotApplicable if the user's activity list or
		/// the required bandwidth is missing, if the activity is not in the list, or if Wi-Fi is
		/// disconnected. Otherwise the result is Yes only when both audited speeds meet the
		/// requirement.
		/// </summary>
		MeetsRequirement GetMeetsBandwidthRequirement(string itsActivityKey)
		{
			List<string> itsActivityLevels = itsWiFiAuditService.ItsUserNetworkActivities?.ItsActivityLevels;

			Bandwidth bandWidth = itsRequiredBandwidthProvider.GetRequiredBandwidth (new List<string> (){ itsActivityKey });

			if (itsActivityLevels is null || bandWidth is null || (!itsActivityLevels.Contains (itsActivityKey)) || !itsWiFiAuditService.ItsConnectedToWiFiFlag)
			{
				return MeetsRequirement.NotApplicable;
			}

			// Both directions must pass; with a requirement of 3 up and 5 down, an audit of 10 up
			// and 4 down gives No.
			if (!(ItsLastAuditUploadBandwidth >= bandWidth.ItsUploadSpeed) || !(ItsLastAuditDownloadBandwidth >= bandWidth.ItsDownloadSpeed))
			{
				return MeetsRequirement.No;
			}

			return MeetsRequirement.Yes;
		}

		/// <summary>
		/// Every handler is subscribed on the UI thread, so the property setters and view updates
		/// they trigger run there.
		/// </summary>
		void RegisterForEvents()
		{
			ItsEventAggregator.GetEvent<WiFiConnectionDetailsEvent>().SubscribeOnUIThread(OnWiFiConnectionDetailsEvent);
			ItsEventAggregator.GetEvent<LastAuditMetricsChangedEvent>().SubscribeOnUIThread(OnLastAuditResultUpdatedEvent);
			ItsEventAggregator.GetEvent<NetworkStatsNewSegmentEvent>().SubscribeOnUIThread(OnNetworkStatsNewSegment);
			ItsEventAggregator.GetEvent<NetworkStatsUpdatedEvent>().SubscribeOnUIThread(OnNetworkStatsUpdated);
			ItsEventAggregator.GetEvent<SiteTypeUpdatedEvent>().SubscribeOnUIThread(OnSiteTypeUpdated);
			ItsEventAggregator.GetEvent<SiteTypeUpdatedByUserEvent>().SubscribeOnUIThread(OnSiteTypeUpdatedByUser);
			ItsEventAggregator.GetEvent<UserAppSettingsUpdatedEvent>().SubscribeOnUIThread(OnUserAppSettingUpdated);
			ItsEventAggregator.GetEvent<SiteTopologyInitializedEvent>().SubscribeOnUIThread(OnSiteTopologyInitialized);
			ItsEventAggregator.GetEvent<InterfaceOperationalStatusEvent>().SubscribeOnUIThread(OnInterfaceOpertionalEventStatus);
		}

		/// <summary>
		/// A new segment first shifts the chart window, then writes the current rates into its
		/// newest entry.
		/// </summary>
		void OnNetworkStatsNewSegment(InterfaceStats interfaceStats)
		{
			if (interfaceStats is null) return;

			// The shift must come first so the rate update overwrites the freshly added entry
			// rather than the previous segment's value.
			UpdateChartForLastTransmitReceivedData(interfaceStats);
			UpdateUploadDownloadDataRate(interfaceStats);
		}

		/// <summary>
		/// Within a segment, only the newest chart entry and the displayed rates change; the window
		/// does not shift.
		/// </summary>
		void OnNetworkStatsUpdated(InterfaceStats interfaceStats)
		{
			if (interfaceStats is null) return;

			UpdateUploadDownloadDataRate(interfaceStats);
		}

		void OnUserAppSettingUpdated(EventArgs arg)
		{
			// Handle the correct requirment icon glyphs.
			UpdateDataPlanRequirementColorBrushes();
		}
		
		/// <summary>
		/// After the site is ready the scan button is enabled, and the stored audit for the current
		/// site id is loaded through the same path as a live audit update.
		/// </summary>
		void OnSiteTopologyInitialized(bool isInitialized)
		{
			ItsIsSiteInitializedFlag = isInitialized;
			OnLastAuditResultUpdatedEvent(itsAuditSummaryService.GetAuditResult(itsWiFiAuditService.ItsSiteId));
		}

		/// <summary>
		/// Stores the live rates through their setters, which recolors the usage strokes, then
		/// replaces the newest entry in each window, keeping its color, and reassigns the lists to
		/// the charts.
		/// </summary>
		private void UpdateUploadDownloadDataRate(InterfaceStats interfaceStats)
		{
			try
			{
				ItsUploadDataRateMbps = interfaceStats.ItsDataRateSentMbps;
				ItsDownloadDataRateMbps = interfaceStats.ItsDataRateReceivedMbps;

				// The lists never shrink below the five seeded entries, so the last index is
				// always valid here.
				int uploadLastIndex = uploadChartValues.Count - 1;
				int downloadLastIndex = downloadChartValues.Count - 1;

				uploadChartValues[uploadLastIndex] = GetChartEntryFromMbps(ItsUploadDataRateMbps, uploadChartValues[uploadLastIndex].Color);
				downloadChartValues[downloadLastIndex] = GetChartEntryFromMbps(ItsDownloadDataRateMbps, downloadChartValues[downloadLastIndex].Color);

				// Assigning the lists back to Entries hands the updated values to the charts.
				uploadColumnChart.Chart.Entries = uploadChartValues;
				downloadColumnChart.Chart.Entries = downloadChartValues;
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Both site-type events, automatic and user-driven, set the same property; the automatic
		/// one may carry null to clear the type.
		/// </summary>
		private void OnSiteTypeUpdated(SiteType? siteType)
		{
			ItsSiteType = siteType;
		}
		private void OnSiteTypeUpdatedByUser(SiteType siteType)
		{
			ItsSiteType = siteType;
		}

		/// <summary>
		/// Slides each window by one: a new entry holding the segment's rate, tinted with the
		/// previous newest entry's color, is appended, and the oldest entry is removed, so the
		/// count stays five.
		/// </summary>
		void UpdateChartForLastTransmitReceivedData(InterfaceStats interfaceStats)
		{
			if (interfaceStats is null)
				return;
			
			try
			{
				var uploadChartValue = GetChartEntryFromMbps(interfaceStats.ItsDataRateSentMbps, uploadChartValues[uploadChartValues.Count - 1].Color);
				var downloadChartValue = GetChartEntryFromMbps(interfaceStats.ItsDataRateReceivedMbps, downloadChartValues[downloadChartValues.Count - 1].Color);

				uploadChartValues.Add(uploadChartValue);
				uploadChartValues.RemoveAt(0);

				downloadChartValues.Add(downloadChartValue);
				downloadChartValues.RemoveAt(0);
			}
			catch (Exception) { }

		}

		/// <summary>
		/// Chart entries hold float values, so the Mbps rate is narrowed from double.
		/// </summary>
		ChartEntry GetChartEntryFromMbps(double usageInMbps, SkiaSharp.SKColor tintColor)
		{
			return new ChartEntry((float)usageInMbps) { Color = tintColor };
		}

		/// <summary>
		/// Copies connection details into the bound properties, mapping missing transmit rate to 0
		/// and missing signal quality or BSSID to an empty string.
		/// </summary>
		private void OnWiFiConnectionDetailsEvent(WiFiConnectionDetails wiFiConnectionDetails)
		{
			if (wiFiConnectionDetails is null)
				return;

			ItsSsid = wiFiConnectionDetails.ItsSsid;
			ItsTxRate = wiFiConnectionDetails.ItsTxRate ?? 0;
			ItsSignalQuality = wiFiConnectionDetails.ItsSignalQuality?.ToString() ?? "";
			ItsConnectedBssid = wiFiConnectionDetails.ItsBssid?.ToString() ?? "";
			ItsChannel = wiFiConnectionDetails.ItsChannel;
			ItsHasWiFiConnectionFlag = wiFiConnectionDetails.ItsIsConnectedFlag;

			// Runs after the Wi-Fi flag is updated, since both follow-up steps read the fresh
			// connection state.
			OnActivateEthernetConnection();
			UpdateDataPlanRequirementColorBrushes();
		}

		/// <summary>
		/// Logs the ethernet activation event once, when an active connection exists without Wi-Fi.
		/// </summary>
		private void OnActivateEthernetConnection()
		{
			if (ItsHasActiveConnectionFlag && !ItsHasWiFiConnectionFlag && !hasSentActivateEthernetConnectionMsg)
			{
				itsUnilyticsLogger?.LogAsync(UILogConstants.ACTIVATE_ETHERNET_CONNECTION_EVENT, null, new Dictionary<string, string>()
				{ {UILogConstants.DEVICE_DETAILS, UILogConstants.ACTIVATE_ETHERNET_CONNECTION_EVENT_MESSAGE} });

				// The flag is never cleared, so later ethernet-only periods in the same controller
				// are not logged again.
				hasSentActivateEthernetConnectionMsg = true;
			}
		}

		/// <summary>
		/// Despite its name, this sets the signal-strength and security requirement results, whose
		/// setters refresh the derived text and icon keys.
		/// </summary>
		private void UpdateDataPlanRequirementColorBrushes()
		{
			TeamSettings teamSettings = itsUserAppSettingsService.GetTeamSettings();

			// Without team settings there are no thresholds, so both results become NotApplicable.
			if (teamSettings is null)
			{
				ItsIsGoodSignalStrength = MeetsRequirement.NotApplicable;
				ItsIsWiFiSecure = MeetsRequirement.NotApplicable;
				return;
			}

			ItsIsGoodSignalStrength = GetSignalTestResult(teamSettings?.ItsTestCriteria?.ItsTestThresholds?.ItsMinimumSignal);
			ItsIsWiFiSecure = GetWiFiSecurityStatus(teamSettings?.ItsTestCriteria?.ItsTestThresholds?.ItsMinimumSecurity);
		}

		/// <summary>
		/// NotApplicable when there is no connected BSSID, no signal quality or no threshold;
		/// otherwise compares the connected BSSID's RSSI with the minimum.
		/// </summary>
		private MeetsRequirement GetSignalTestResult(double? minRequiredSignalStrength)
		{
			if (itsWiFiConnectionService?.ItsConnectedBssid == null || ItsSignalQuality == null || minRequiredSignalStrength is null)
				return MeetsRequirement.NotApplicable;

			// Yes when the minimum is not greater than or equal to the RSSI, that is when RSSI is
			// strictly above it; with a minimum of -70, an RSSI of -60 gives Yes and -75 gives No.
			if (!(minRequiredSignalStrength >= itsWiFiConnectionService?.ItsConnectedBssid?.ItsRssi))
			{
				return MeetsRequirement.Yes;
			}
			else
			{
				return MeetsRequirement.No;
			}

		}

		private void UpdateLastAuditBandwidthMetrics(AuditResult lastAuditResult)
		{
			// A null audit result clears the audit flag and sets both bandwidths to 0, so the
			// charts and usage colors reset through the setters.
			ItsHasRunAuditFlag = lastAuditResult != null;
			ItsLastAuditUploadBandwidth = lastAuditResult?.ItsAvailableBandwidth?.ItsUploadSpeed ?? 0;
			ItsLastAuditDownloadBandwidth = lastAuditResult?.ItsAvailableBandwidth?.ItsDownloadSpeed ?? 0;
		}

		/// <summary>
		/// Records whether the network interface is up; its setter updates the top panel on the
		/// main thread.
		/// </summary>
		void OnInterfaceOpertionalEventStatus(bool isInterfaceOperational)
		{
			ItsHasActiveConnectionFlag = isInterfaceOperational;

			// When the interface goes down both live rates drop to 0, which also recolors the
			// usage strokes.
			if (!isInterfaceOperational)
			{
				ItsDownloadDataRateMbps = 0;
				ItsUploadDataRateMbps = 0;
			}
		}

		/// <summary>
		/// Publishes the switch to the audit state before the scan request, so listeners are
		/// already in audit mode when the scan starts.
		/// </summary>
		[Action("RunScanButtonPressed:")]
		void HandleRunScanButton(NSObject sender)
		{
			ItsEventAggregator.GetEvent<AppStateChangedEvent>().Publish(AppState.WiFiAudit);
			ItsEventAggregator.GetEvent<ScanRequestEvent>().Publish(EventArgs.Empty);
		}

		/// <summary>
		/// Reads the same details as OnWiFiConnectionDetailsEvent directly from the connection
		/// service; the channel is left unchanged.
		/// </summary>
		private void SetWifiProperties()
		{
			if (itsWiFiConnectionService is null)
				return;

			ItsSsid = itsWiFiConnectionService.ItsSsid;
			ItsTxRate = itsWiFiConnectionService.ItsTxRate ?? 0;
			ItsSignalQuality = itsWiFiConnectionService.ItsSignalQuality?.ToString() ?? "";
			ItsConnectedBssid = itsWiFiConnectionService.ItsConnectedBssid?.ToString() ?? "";
			ItsHasWiFiConnectionFlag = itsWiFiConnectionService.ItsConnectedToWiFiFlag;
		}

		/// <summary>
		/// Picks a color from the ratio of live download rate to audited download bandwidth and
		/// applies it to both the top panel stroke and the bound brush property.
		/// </summary>
		void UpdateDownloadBandwidthRatioColorBrush()
		{
			NSColor colorBrush = CustomTransformer.UsagesBandwidthRatioToColorTransformer.GetColorBrush(ItsDownloadDataRateMbps, ItsLastAuditDownloadBandwidth);

			_topPanelView.UsageDownloadStrokeColor = colorBrush;
			ItsDownloadUsageBandwidthColorBrush = colorBrush;
		}

		/// <summary>
		/// Upload counterpart of the download recolor, using the live upload rate and audited
		/// upload bandwidth.
		/// </summary>
		void UpdateUploadBandwidthRatioColorBrush()
		{
			NSColor colorBrush = CustomTransformer.UsagesBandwidthRatioToColorTransformer.GetColorBrush(ItsUploadDataRateMbps, ItsLastAuditUploadBandwidth);

			_topPanelView.UsageUploadStrokeColor = colorBrush;
			ItsUploadUsageBandwidthColorBrush = colorBrush;
		}

		/// <summary>
		/// Called by the composition container once all imports are set; handlers must be
		/// registered before the initial state loads so no update published in between is missed.
		/// </summary>
		public void OnImportsSatisfied()
		{
			RegisterForEvents();
			LoadInitialState();
		}

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call harmless.
		/// </summary>
		void DisposeViewElements()
		{
			if (null != _columnChartView)
			{
				_columnChartView.Dispose();
				_columnChartView = null;
			}

			if (null != _deviceNameTextField)
			{
				_deviceNameTextField.Dispose();
				_deviceNameTextField = null;
			}

			if (null != _internetTextField)
			{
				_internetTextField.Dispose();
				_internetTextField = null;
			}

			if (null != _routerTextField)
			{
				_routerTextField.Dispose();
				_routerTextField = null;
			}

			if (null != _statsDeviceIcon)
			{
				_statsDeviceIcon.Dispose();
				_statsDeviceIcon = null;
			}

			if (null != _statsInternetIcon)
			{
				_statsInternetIcon.Dispose();
				_statsInternetIcon = null;
			}

			if (null != _statsRouterIcon)
			{
				_statsRouterIcon.Dispose();
				_statsRouterIcon = null;
			}

			if (null != _statsWifiIcon)
			{
				_statsWifiIcon.Dispose();
				_statsWifiIcon = null;
			}

			if (null != _topPanelView)
			{
				_topPanelView.Dispose();
				_topPanelView = null;
			}
		}
	}
}
