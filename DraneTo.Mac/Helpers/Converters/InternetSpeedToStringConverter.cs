/*
 * Formats a speed given in Kbps as text, switching to Mbps above 1024 and showing one decimal only
 * when the value is fractional.
 */
using System;
using Foundation;

namespace DraneTo.Mac
{
	[Register("InternetSpeedToStringConverter")]
	public class InternetSpeedToStringConverter : NSValueTransformer
	{

		public InternetSpeedToStringConverter(IntPtr handle) : base(handle) { }

		public override NSObject TransformedValue(NSObject value)
		{
			if (value == null)
				return null;
			double speed;
			try
			{
				// Input that cannot be parsed becomes 0, which shows as "0 Kbps".
				speed = Convert.ToDouble(value.ToString());
			}
			catch
			{
				speed = 0;
			}
			var unit = "Kbps";
			// For example, 1536 becomes "1.5 Mbps", while exactly 1024 stays "1024 Kbps".
			if (speed > 1024)
			{
				unit = "Mbps";
				speed = speed / 1024;
			}
			// The "0.#" format rounds, so 2.04 still shows as "2".
			var formattedSpeed = IsDeciValue(speed) ? speed.ToString("0.#") : speed.ToString("0");
			var transText = formattedSpeed + " " + unit;
			return base.TransformedValue(NSObject.FromObject(transText));

		}

		private bool IsDeciValue(double speed)
		{
			return speed % 1 != 0;
		}
	}
}
