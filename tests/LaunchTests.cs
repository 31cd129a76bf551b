/*
 * Checks the first-start and upgrade flows across two launches on one prefs folder. The first
 * runner makes the changes and is disposed, which quits it and writes prefs. The second, started
 * with RunIn on the same folder, checks that nothing repeats.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void FreshStartRunsPolicyThenAdsAndSignIn()
	{
		string dir;
		using (var run = HostRunner.Run("wait 1", "key Escape", "wait 1"))
		{
			dir = run.PrefsDir;
			Assert.Same(PolicyPopup.inst, ViewManager.inst.CurrentPopup);
			// While the policy popup is up, even after Escape, nothing is printed by ads.
			Assert.DoesNotContain("[ads]", run.Output);
			run.Do("wait 5", "tap PolicyPopup.Close", "wait 2");
			Assert.Equal(1, PlayerPrefs.GetInt("policy_popup_shown_"));
			Assert.Null(ViewManager.inst.CurrentPopup);
			Assert.Contains("[ads] initialize", run.Output);
			Assert.Contains("GM, userName = LocalPlayer", run.Output);
		}
		using (var again = HostRunner.RunIn(dir, "wait 1"))
		{
			Assert.Null(ViewManager.inst.CurrentPopup);
			Assert.Contains("GM, userName = LocalPlayer", again.Output);
		}
	}

	[Fact]
	public void UpgradeExchangesHintsForCoinsOnce()
	{
		var seed = new HostRunner { SeedPrefs = () =>
		{
			// A stored version code of 150 with five hints triggers the exchange, which the test
			// expects to yield 70 coins and zero hints.
			PlayerPrefs.SetInt("version_code", 150);
			PlayerPrefs.SetInt("hints", 5);
			PlayerPrefs.SetInt("policy_popup_shown_", 1);
		} };
		using (var run = seed.Begin("wait 1"))
		{
			Assert.Same(TransferHintsPopup.inst, ViewManager.inst.CurrentPopup);
			Assert.Equal(70, PlayerProgressManager.inst.Coins);
			Assert.Equal(0, PlayerPrefs.GetInt("hints"));
			Assert.DoesNotContain("[ads]", run.Output);
			run.Do("tap TransferHintsPopup.Close", "wait 2");
			Assert.Contains("GM, userName = LocalPlayer", run.Output);
		}
		// seed is the runner Begin returned, so its PrefsDir is the folder the first launch used.
		using (var again = HostRunner.RunIn(seed.PrefsDir, "wait 1"))
		{
			Assert.Null(ViewManager.inst.CurrentPopup);
			Assert.Equal(70, PlayerProgressManager.inst.Coins);
		}
	}
}
