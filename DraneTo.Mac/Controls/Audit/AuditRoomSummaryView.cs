/*
 * Registers an NSView subclass under the native name AuditRoomSummaryView so nibs can create it.
 * It adds nothing beyond the two native constructors.
 */
using AppKit;
using Foundation;
using RalnoVan.DraneTo.Shared.Enums;
using RalnoVan.WiFi;
using DraneTo.Mac.Helpers;
using System;

namespace DraneTo.Mac
{
	[Register("AuditRoomSummaryView")]
	public class AuditRoomSummaryView : NSView
	{

		public AuditRoomSummaryView(IntPtr handle) : base(handle) { }

		[Export("initWithCoder:")]
		public AuditRoomSummaryView(NSCoder coder) : base(coder) { }


	}
}
