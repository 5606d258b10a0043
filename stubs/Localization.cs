// Replacement for the UI library's Localization: the language that localized texts are read in.
public static class Localization
{
	public static string language;
}
