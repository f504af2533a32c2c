/*
 * Reads a text file's lines and turns each line that holds '=' into a Config, splitting at the
 * first '=' and trimming both sides; every other line is dropped.
 */
using System.Collections.Generic;
using System.IO;

namespace DatabaseControl
{
    public static class LoadConfig
    {
        public static string[] ParseFile(string fileName)
        {
            return File.ReadAllLines(fileName);
        }

        // One "Name=Value" a line; lines without '=' are skipped
        public static List<Config> ParseConfigurations(string[] lines)
        {
            List<Config> configs = new List<Config>();

            foreach (string line in lines)
            {
                // For "a = b=c" the first '=' is at index 2, giving name "a" and value "b=c".
                int split = line.IndexOf('=');
                if (split < 0)
                    continue;

                configs.Add(new Config { varName = line.Substring(0, split).Trim(), value = line.Substring(split + 1).Trim() });
            }
            return configs;
        }
    }
}
