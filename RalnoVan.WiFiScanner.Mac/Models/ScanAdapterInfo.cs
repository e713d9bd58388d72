/*
 * Adapter info model with a static lookup that turns a few integer codes into negative status
 * codes.
 */
using CoreFoundation;
using RalnoVan.WiFi.Core.Models;

namespace RalnoVan.WiFiScanner.Mac.Models
{
    public class ScanAdapterInfo : BaseAdapterInfo
	{
		public ScanAdapterInfo() : base()
		{}

		/// <summary>
		/// Any code not listed, such as 0, falls to -1.
		/// </summary>
		internal static int ResolveStatusCode(int code)
		{
			switch (code)
			{
				case 98:
					return -6;
				case 99:
					return -47;
				case 105:
					return -7;
				case 106:
					return -16;
				case 112:
					return -2;
				default:
					return -1;
			}
		}
	}
}
