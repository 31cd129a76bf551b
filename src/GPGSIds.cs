/// <summary>
/// Holds the achievement identifiers as string constants, one per achievement. Callers can then
/// refer to each achievement by a named field instead of repeating its ID string.
/// </summary>
public static class GPGSIds
{
  public const string achievement_pearl = "ACHIEVEMENT_PEARL_ID";
  public const string achievement_amber = "ACHIEVEMENT_AMBER_ID";
  public const string achievement_indigo = "ACHIEVEMENT_INDIGO_ID";
  public const string achievement_emerald = "ACHIEVEMENT_EMERALD_ID";
  public const string achievement_malachite = "ACHIEVEMENT_MALACHITE_ID";
  public const string achievement_tourmaline = "ACHIEVEMENT_TOURMALINE_ID";
  public const string achievement_ruby = "ACHIEVEMENT_RUBY_ID";
  public const string achievement_titanium = "ACHIEVEMENT_TITANIUM_ID";
  public const string achievement_aquamarine = "ACHIEVEMENT_AQUAMARINE_ID";
}
