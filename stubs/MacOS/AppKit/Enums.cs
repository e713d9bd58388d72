// Stand-in for macOS AppKit (Xamarin.Mac binding): the enums DraneTo uses.
using System;

namespace AppKit
{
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
        Prohibited = 2,
    }

    public enum NSWindowButton : ulong
    {
        CloseButton = 0,
        MiniaturizeButton = 1,
        ZoomButton = 2,
        ToolbarButton = 3,
        DocumentIconButton = 4,
    }

    public enum NSAlertStyle : ulong
    {
        Warning = 0,
        Informational = 1,
        Critical = 2,
    }

    public enum NSTextAlignment : ulong
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Justified = 3,
        Natural = 4,
    }

    public enum NSUnderlineStyle : long
    {
        None = 0,
        Single = 1,
        Thick = 2,
        Double = 9,
    }

    public enum NSLineCapStyle : ulong
    {
        Butt = 0,
        Round = 1,
        Square = 2,
    }

    [Flags]
    public enum NSViewResizingMask : ulong
    {
        NotSizable = 0,
        MinXMargin = 1,
        WidthSizable = 2,
        MaxXMargin = 4,
        MinYMargin = 8,
        HeightSizable = 16,
        MaxYMargin = 32,
    }

    public enum NSProgressIndicatorStyle : ulong
    {
        Bar = 0,
        Spinning = 1,
    }
}
