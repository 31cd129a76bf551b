using Xunit;

public class HostTests
{
	[Fact]
	public void SceneStartsOnTheMainMenu()
	{
		using (var run = HostRunner.Run("wait 1", "show"))
		{
			Assert.Same(MainMenu.inst, ViewManager.inst.CurrentView);
			Assert.True(MainMenu.inst.gameObject.activeSelf);
			Assert.Contains("view: MainMenu", run.Output);
		}
	}
}
