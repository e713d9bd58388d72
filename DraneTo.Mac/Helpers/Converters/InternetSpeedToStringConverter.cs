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
			double dremander;
			try
			{
				dremander = Convert.ToDouble(value.ToString());
			}
			catch
			{
				dremander = 0;
			}
			var divBaud = "Kbps";
			if (dremander > 1024)
			{
				divBaud = "Mbps";
				dremander = dremander / 1024;
			}
			var formattedSpeed = IsDeciValue(dremander) ? dremander.ToString("0.#") : dremander.ToString("0");
			var transText = formattedSpeed + " " + divBaud;
			return base.TransformedValue(NSObject.FromObject(transText));

		}

		private bool IsDeciValue(double dr)
		{
			return dr % 5 < 1;
		}
	}
}
