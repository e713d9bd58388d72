namespace RalnoVan.DraneTo.Shared.Interfaces
{
    /// <summary>
    /// Schedules a task once a day
    /// </summary>
    public interface IDailyTaskScheduler
    {
    }
}
