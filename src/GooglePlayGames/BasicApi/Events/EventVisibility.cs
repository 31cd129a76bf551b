/*
 * Visibility states of an event, with explicit values starting at 1.
 */
namespace GooglePlayGames.BasicApi.Events
{
	public enum EventVisibility {
		Hidden = 1,
		Revealed = 2
	} 
}
