// Stand-in for macOS CoreFoundation (Xamarin.Mac binding): only what DraneTo calls.
using System;
using System.Runtime.InteropServices;

namespace CoreFoundation
{
    /// <summary>A string handed to native code: its handle points to the NUL-terminated UTF-8 text.</summary>
    public class CFString : IDisposable
    {
        readonly string itsValue;

        public CFString (string value)
        {
            itsValue = value;
            Handle = Marshal.StringToCoTaskMemUTF8 (value);
        }

        public IntPtr Handle { get; private set; }

        public override string ToString () => itsValue;

        public void Dispose ()
        {
            Marshal.FreeCoTaskMem (Handle);
            Handle = IntPtr.Zero;
        }
    }
}
