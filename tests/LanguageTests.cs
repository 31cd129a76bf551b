/*
 * Checks language choice from the system UI culture. InCulture sets both the current and the
 * default thread UI culture for the body and restores them in finally, so a failing body still
 * leaves later tests in the original culture.
 */
using System;
using System.Globalization;
using Xunit;

public class LanguageTests
{
	// Runs the body with the system culture set to the given one.
	static void InCulture(string name, Action body)
	{
		var ui = CultureInfo.CurrentUICulture;
		var defaultUi = CultureInfo.DefaultThreadCurrentUICulture;
		// The default thread culture is set too, so threads started during the body pick up the
		// same language.
		CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(name);
		try
		{
			body();
		}
		finally
		{
			CultureInfo.CurrentUICulture = ui;
			CultureInfo.DefaultThreadCurrentUICulture = defaultUi;
		}
	}

	[Fact]
	public void LanguageWithoutStringsFallsBackToEnglishAndDefaultFont()
	{
		InCulture("de-DE", () =>
		{
			using (var run = HostRunner.Run("wait 1", "show"))
			{
				Assert.Contains("PolicyPopup/headerText: Welcome!", run.Output);
				Assert.Equal("Skranji", PolicyPopup.inst.headerText.font.name);
				Assert.DoesNotContain("phrase not found", run.Output);
			}
		});
	}

	[Fact]
	public void RussianTakesTheChalkboardFont()
	{
		InCulture("ru-RU", () =>
		{
			using (var run = HostRunner.Run("wait 1"))
			{
				Assert.Equal("ChalkboardSE-Bold", PolicyPopup.inst.headerText.font.name);
			}
		});
	}

	[Fact]
	public void MissingKeyShowsTheKeyAndLogsOnce()
	{
		using (var run = HostRunner.Run("wait 1"))
		{
			string printed = run.Do("print Localization.GetText no_such_key");
			// The last printed line is the returned text, which falls back to the key itself.
			Assert.Equal("no_such_key", printed.Trim().Split('\n')[^1].Trim());
			// Splitting on the log phrase and dropping the first piece leaves one piece per
			// occurrence, so exactly one log line.
			Assert.Single(printed.Split("phrase not found")[1..]);
		}
	}
}
