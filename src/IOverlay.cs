/// <summary>
/// Marks a popup drawn over the current one: ViewManager never makes it the current popup.
/// </summary>
public interface IOverlay
{
}
