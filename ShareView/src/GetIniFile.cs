using System;
using System.IO;
using System.Text;

namespace TalviVel
{
    /// <summary>
    /// Reads an INI file of "[section]" lines and "key=value" lines. Section and key names are
    /// matched without regard to case, as Windows does.
    /// </summary>
    public class GetIniFile
    {
        private string[] mLines;

        /// <summary>
        /// A missing file reads as an empty one, so every lookup gives its default.
        /// </summary>
        public GetIniFile(string path)
        {
            mLines = File.Exists(path) ? File.ReadAllLines(path, Encoding.UTF8) : new string[0];
        }

        /// <summary>
        /// The value of key in section, trimmed, or defaultValue when the section or key is
        /// missing.
        /// </summary>
        public string GetStrValue(string section, string key, string defaultValue)
        {
            bool inSection = false;
            foreach (string rawLine in mLines)
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int separator = line.IndexOf('=');
                if (inSection && separator > 0 && string.Equals(line.Substring(0, separator).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(separator + 1).Trim();
                }
            }
            return defaultValue;
        }

        public void Dispose()
        {
            mLines = new string[0];
        }
    }
}
