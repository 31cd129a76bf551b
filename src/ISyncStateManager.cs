/*
 * Sync login state: initialization check, login status, user id and access token, and an
 * asynchronous login that reports success.
 */
using System;

public interface ISyncStateManager
{
  bool IsInitialized();
  bool IsLoggedInForSync();
  string GetUserId();
  string GetAccessToken();
  void LoginForSync(Action<bool> resultCallback);
}
