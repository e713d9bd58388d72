// Stand-in for macOS AppKit (Xamarin.Mac binding): the enums DraneTo uses.
using System;

namespace AppKit
{
    /// <summary>
    /// These enums keep only some of AppKit's members, so any other AppKit value has no name here.
    /// </summary>
    public enum NSCellStateValue : long
    {
        Mixed = -1,
        Off = 0,
        On = 1,
    }

    public enum NSApplicationActivationPolicy : long
    {
        Regular = 0,
        Accessory = 1,
    }

    public enum NSWindowButton : ulong
    {
        MiniaturizeButton = 1,
        ZoomButton = 2,
    }

    public enum NSAlertStyle : ulong
    {
        Warning = 0,
        Informational = 1,
    }

    public enum NSTextAlignment : ulong
    {
        Center = 1,
        Natural = 4,
    }

    public enum NSUnderlineStyle : long
    {
        Single = 1,
    }

    public enum NSLineCapStyle : ulong
    {
        Butt = 0,
    }

    [Flags]
    public enum NSViewResizingMask : ulong
    {
        WidthSizable = 2,
        HeightSizable = 16,
    }

    public enum NSProgressIndicatorStyle : ulong
    {
        Bar = 0,
        Spinning = 1,
    }
}
