/*
 * Platform operations that take native API client pointers. They set popup gravity and fetch
 * player stats through a callback with a status code. They also build a PlatformConfiguration from
 * client settings and create a TokenClient, which can be reset.
 */
using GooglePlayGames.BasicApi.SavedGame;
using System;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	interface IClientImpl {

		void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

		PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

		TokenClient CreateTokenClient(bool reset);
	}
}
