namespace DraneTo.Mac
{
  public partial class AppDelegate
  {
    /// <summary>
    /// Rebuilds the team menu for the current user and ticks the selected team, as DisplayRouter does
    /// </summary>
    void RefreshTeamMenu()
    {
      // Does nothing for a signed-out user, because DisplayRouter only rebuilds for authenticated
      // users.
      DisplayRouter();
    }

    /// <summary>
    /// The sign-in server's environment (setting Environment)
    /// </summary>
    static string GetCurrentEnvironment()
    {
      return ApplicationConfiguration.Read("Environment");
    }
  }
}
