using System.Globalization;
using Xunit;

public class LanguageTests
{
	[Fact]
	public void LanguageWithoutStringsFallsBackToEnglishAndDefaultFont()
	{
		var ui = CultureInfo.CurrentUICulture;
		var defaultUi = CultureInfo.DefaultThreadCurrentUICulture;
		CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("de-DE");
		try
		{
			using (var run = HostRunner.Run("wait 1", "show"))
			{
				Assert.Contains("PolicyPopup/headerText: Welcome!", run.Output);
				Assert.Equal("Skranji", PolicyPopup.inst.headerText.font.name);
				Assert.DoesNotContain("phrase not found", run.Output);
			}
		}
		finally
		{
			CultureInfo.CurrentUICulture = ui;
			CultureInfo.DefaultThreadCurrentUICulture = defaultUi;
		}
	}
}
