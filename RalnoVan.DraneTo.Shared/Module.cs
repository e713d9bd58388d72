
/// <summary>
/// Declares Module, whose only member is an empty static Initialize method.
/// </summary>
internal class Module
{
    private static void Initialize()
    {
    }
}
