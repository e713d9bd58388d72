// Stand-in for macOS Foundation (Xamarin.Mac binding): the attributes that map C# members to Objective-C names.
using System;

namespace Foundation
{
    /// <summary>Gives a class its Objective-C name: the name storyboards and xibs use in customClass.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public string Name { get; set; }
    }

    /// <summary>Exposes a member to Objective-C under a selector: key-value coding and bindings read it by that name.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string selector) { Selector = selector; }

        public string Selector { get; set; }
    }

    /// <summary>A property that a storyboard or xib sets to one of its objects.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class OutletAttribute : ExportAttribute
    {
        public OutletAttribute() { }
    }

    /// <summary>A method that a control's action in a storyboard or xib calls, by selector.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector) { }
    }
}
