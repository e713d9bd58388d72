using RalnoVan.DraneTo.Shared.Constants;

internal class Module
{
    private static void Initialize()
    {
    }
}
