using GooglePlayGames.BasicApi.Multiplayer;
namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Invitation received listener.
	/// </summary>
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
