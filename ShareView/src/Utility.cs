using ShareView;
using TalviVel;

namespace TalviVelUtility
{
    public class Utility
    {
        /// <summary>
        /// The string for key in the current language, from the [String] section of
        /// Language\&lt;language&gt;.ini beside the program. The fallback is given while there is no
        /// main panel yet, and when the file or the key is missing.
        /// </summary>
        public static string GetLanguageString(string key, string fallback)
        {
            if (InitWindow.MainPanel == null)
            {
                return fallback;
            }
            GetIniFile languageIni = new GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Language\\" + InitWindow.MainPanel.Language + ".ini");
            string value = languageIni.GetStrValue("String", key, fallback);
            languageIni.Dispose();
            return value;
        }
    }
}
