/*
 * Initializes AppKit and hands control to the Cocoa main event loop.
 */
using AppKit;

static class Program
{
    static void Main(string[] args)
    {
        NSApplication.Init();

        NSApplication.Main(args);
    }
}
