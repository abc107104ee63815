// Replacement for Simple Localization (an asset-store package): the current language. No localization
// tables ship with these scripts and no job shows localized text, so Read finds none to load.
namespace Assets.SimpleLocalization
{
    public static class LocalizationManager
    {
        public static string Language { get; set; }

        public static void Read(string path)
        {
        }
    }
}
