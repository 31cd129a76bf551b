// Stands in for the Google Analytics plugin (GoogleAnalyticsV4 and Fields). Nothing is sent: screens,
// events, transactions, items and tracker values are printed as "[analytics] ..." lines.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>A tracker field's name; CUSTOM_DIMENSION + index names a custom dimension ("&amp;cd1").</summary>
public sealed class Field
{
	private readonly string parameter;

	public Field(string parameter)
	{
		this.parameter = parameter;
	}

	public override string ToString()
	{
		return parameter;
	}
}

public static class Fields
{
	public static readonly Field CUSTOM_DIMENSION = new Field("&cd");
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string trackingCode;
	public string bundleIdentifier;
	public string bundleVersion;

	private static void Print(string what)
	{
		Console.WriteLine("[analytics] " + what);
	}

	private static string Num(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>In a dry run the real tracker builds hits but sends none; here nothing is ever sent.</summary>
	public void SetDryRun(bool value)
	{
		Print("dry run " + value);
	}

	public void SetUserIDOverride(string userID)
	{
		Print("user " + userID);
	}

	public void SetOnTracker(string fieldName, object value)
	{
		Print("set " + fieldName + " " + value);
	}

	public void LogScreen(string title)
	{
		Print("screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Print("event " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Print("transaction " + transID + " " + affiliation + " " + Num(revenue) + " " + Num(tax) + " " + Num(shipping) + " " + currencyCode);
	}

	public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		Print("item " + transID + " " + name + " " + sku + " " + category + " " + Num(price) + " " + quantity + " " + currencyCode);
	}
}
