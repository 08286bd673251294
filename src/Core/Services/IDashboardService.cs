namespace DraveTo.Core.Services
{
    // DashboardService's contract; the home and settings view models take it, no member is called
    public interface IDashboardService
    {
    }
}
