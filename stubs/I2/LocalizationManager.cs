// Stand-in for I2 Localization's LocalizationManager (not the asset): the current language, stored.
namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string CurrentLanguage { get; set; } = "English";
	}
}
