namespace DraveTo.Core.ViewModels
{
    /// <summary>
    /// Marker of the view models that a page resolves from the container
    /// </summary>
    public interface IViewModel
    {
    }
}
