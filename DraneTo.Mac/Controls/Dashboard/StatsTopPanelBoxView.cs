/*
 * Box view that draws short, thick colored bars after its own drawing, marking usage and
 * connection-rate stats. Each of the six settable properties stores its new value and, only when
 * the value changed, marks BorderRect for redraw so that DrawRect runs again. The
 * active-connection flag chooses between two layouts: four bars at y 44 and 54, or two bars at y
 * 13. The dotted flag affects only the rate bars. StraightLine, SolidLine and DottedLine are
 * helpers that each stroke one segment in a given color.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using DraneTo.Mac.Helpers;

namespace DraneTo.Mac
{
	[Register("StatsTopPanelBoxView")]
	public class StatsTopPanelBoxView : NSBox
	{
		NSColor _TxrateStrokeColorBacker;
		public NSColor TxRateStrokeColor
		{
			get => _TxrateStrokeColorBacker;
			set
			{
				// Skipping an unchanged value avoids a needless redraw.
				if (_TxrateStrokeColorBacker == value)
					return;
				_TxrateStrokeColorBacker = value;
				// Marks BorderRect dirty so that the next DrawRect repaints the bars with the new
				// color.
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		NSColor _RxrateStrokeColorBacker;
		public NSColor RxRateStrokeColor
		{
			get => _RxrateStrokeColorBacker;
			set
			{
				if (_RxrateStrokeColorBacker == value)
					return;
				_RxrateStrokeColorBacker = value;
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		NSColor _UsageUploadStrokeColorBacker;
		public NSColor UsageUploadStrokeColor
		{
			get => _UsageUploadStrokeColorBacker;
			set
			{
				if (_UsageUploadStrokeColorBacker == value)
					return;
				_UsageUploadStrokeColorBacker = value;
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		NSColor _UsageDownloadStrokeColorBacker;
		public NSColor UsageDownloadStrokeColor
		{
			get => _UsageDownloadStrokeColorBacker;
			set
			{
				if (_UsageDownloadStrokeColorBacker == value)
					return;
				_UsageDownloadStrokeColorBacker = value;
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		bool _ItsIsDrawDottedLine;
		public bool ItsIsDrawDottedLine
		{
			get => _ItsIsDrawDottedLine;
			set
			{
				if (_ItsIsDrawDottedLine == value)
					return;
				_ItsIsDrawDottedLine = value;
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		private bool isActiveConnection;
		public bool ItsIsActiveConnectionFlag
		{
			get => isActiveConnection;
			set
			{
				if (isActiveConnection == value)
					return;
				isActiveConnection = value;
				SetNeedsDisplayInRect(BorderRect);
			}
		}

		/// <summary>
		/// Native constructor used when the view is created from a nib. Initialize then sets the
		/// default colors.
		/// </summary>
		public StatsTopPanelBoxView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Writes the backing fields directly, so no redraw is requested during construction. All
		/// four colors start as dark green.
		/// </summary>
		private void Initialize()
		{
			_TxrateStrokeColorBacker = SignifiColorBrushesMac._darkGreenBrush;
			_RxrateStrokeColorBacker = SignifiColorBrushesMac._darkGreenBrush;
			_UsageDownloadStrokeColorBacker = SignifiColorBrushesMac._darkGreenBrush;
			_UsageUploadStrokeColorBacker = SignifiColorBrushesMac._darkGreenBrush;
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			// The base box draws first, so the bars drawn after it appear on top.
			base.DrawRect(dirtyRect);
			DrawUsageLines();
			DrawConectionRateLines();
		}


		private void DrawUsageLines()
		{
			if (ItsIsActiveConnectionFlag)
			{
				// In the active layout the download bar spans x 14 to 23 at y 44 and the upload
				// bar spans x 26 to 36 at y 54, so the two bars are staggered.
				var usageDownloadLine = new SolidLine(new CGPoint(14, 44), new CGPoint(23, 44), UsageDownloadStrokeColor);
				usageDownloadLine.DrawLine();

				var usageUploadLine = new SolidLine(new CGPoint(26, 54), new CGPoint(36, 54), UsageUploadStrokeColor);
				usageUploadLine.DrawLine();
				return;
			}

			// With no active connection only one usage bar is drawn, and it uses the upload color
			// rather than the download color.
			var usageNoActiveConnection = new SolidLine(new CGPoint(5, 13), new CGPoint(15, 13), UsageUploadStrokeColor);
			usageNoActiveConnection.DrawLine();
		}

		private void DrawConectionRateLines()
		{
			if (ItsIsActiveConnectionFlag)
			{
				var txRateStart = new CGPoint(38, 44);
				var txRateEnd = new CGPoint(49, 44);

				var rxRateStart = new CGPoint(51, 54);
				var rxRateEnd = new CGPoint(62, 54);

				// Dash pattern shared by both rate bars when the dotted style is on.
				nfloat[] ldash = { 1f, 31f };

				// Both branches are typed as SolidLine, so the DrawLine call dispatches to
				// DottedLine's override when the dotted style is on.
				SolidLine txLine = ItsIsDrawDottedLine ? new DottedLine(txRateStart, txRateEnd, TxRateStrokeColor, ldash) : new SolidLine(txRateStart, txRateEnd, TxRateStrokeColor);
				SolidLine rxLine = ItsIsDrawDottedLine ? new DottedLine(rxRateStart, rxRateEnd, RxRateStrokeColor, ldash) : new SolidLine(rxRateStart, rxRateEnd, RxRateStrokeColor);
				txLine.DrawLine();
				rxLine.DrawLine();

				return;
			}
			// In the inactive layout a second bar spans x 57 to 68 at y 13, again in the upload
			// usage color rather than a rate color.
			var uploadLine = new SolidLine(new CGPoint(57, 13), new CGPoint(68, 13), UsageUploadStrokeColor);
			uploadLine.DrawLine();
		}
	}



	/// <summary>
	/// Base for the line helpers. It holds the endpoints and the width, and subclasses supply
	/// DrawLine.
	/// </summary>
	public abstract class StraightLine
	{
		#region Properties
		public abstract void DrawLine();

		/// <summary>
		/// Stays 0 until SolidLine's Initialize sets it to 11.
		/// </summary>
		private int _lineWidth;
		public int LineWidth
		{
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}

		private CGPoint _startingPoint;
		public CGPoint StartingPoint
		{
			get { return _startingPoint; }
			set { _startingPoint = value; }
		}

		private CGPoint _endingPoint;
		public CGPoint EndingPoint
		{
			get { return _endingPoint; }
			set { _endingPoint = value; }
		}
		#endregion
	}

	/// <summary>
	/// Strokes one straight segment from StartingPoint to EndingPoint in BackgroundColor, using
	/// butt caps so the bar ends exactly at its endpoints.
	/// </summary>
	public class SolidLine : StraightLine
	{

		#region Properties
		/// <summary>
		/// Created in Initialize. Calling DrawLine twice on one object appends a second segment to
		/// this same path and strokes both.
		/// </summary>
		protected NSBezierPath _path;

		private NSColor _backgroundColor;
		public NSColor BackgroundColor
		{
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		private NSLineCapStyle _lineCapStyle;
		public NSLineCapStyle LineCapStyle
		{
			get { return _lineCapStyle; }
			set { _lineCapStyle = value; }
		}
		#endregion

		#region Default constructor
		/// <summary>
		/// Initialize is virtual and runs from this constructor, before any subclass constructor
		/// body. An override therefore cannot rely on subclass fields such as DottedLine's dash
		/// array.
		/// </summary>
		public SolidLine(CGPoint startingPoint, CGPoint endingPoint, NSColor backgroundColor)
		{
			BackgroundColor = backgroundColor;

			StartingPoint = startingPoint;
			EndingPoint = endingPoint;

			Initialize();
		}
		#endregion

		#region Public methods
		protected virtual void Initialize()
		{
			_path = new NSBezierPath();

			// With an 11-point width and butt caps, a segment from (14,44) to (23,44) paints a 9
			// by 11 rectangle from y 38.5 to y 49.5.
			LineWidth = 11;
			LineCapStyle = NSLineCapStyle.Butt;
		}

		public override void DrawLine()
		{
			_path.MoveTo(StartingPoint);
			_path.LineTo(EndingPoint);

			_path.LineWidth = LineWidth;

			_path.LineCapStyle = LineCapStyle;

			// Sets the stroke color of the current graphics context, so DrawLine must run inside a
			// drawing pass such as DrawRect.
			BackgroundColor.SetStroke();
			_path.Stroke();
		}
		#endregion
	}


	public class DottedLine : SolidLine
	{

		#region Default constructor
		public DottedLine(CGPoint startingPoint, CGPoint endingPoint, NSColor backgroundColor, nfloat[] lineDash) : base(startingPoint, endingPoint, backgroundColor)
		{
			_lineDash = lineDash;
		}
		#endregion

		#region Private members
		readonly nfloat[] _lineDash;
		#endregion

		#region Public methods
		public override void DrawLine()
		{
			// The dash is set on the path before base.DrawLine strokes it, so the pattern applies
			// to this stroke.
			_path.SetLineDash(_lineDash, 1);
			base.DrawLine();
		}
		#endregion
	}
}
