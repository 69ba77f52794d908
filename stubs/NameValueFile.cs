// Helper of the stand-ins: reads the 'Name=Value' lines that stand in for the instrument's stored data.
using System;
using System.Collections.Generic;
using System.IO;

namespace Keysight.Stubs
{
    internal static class NameValueFile
    {
        /// <summary>
        /// Reads the Name=Value lines of a file; names ignore case.
        /// </summary>
        /// <param name="path">The file to read, or null/empty for none.</param>
        /// <returns>The values by name; empty when there is no such file.</returns>
        internal static Dictionary<string, string> Read(string path)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return values;
            }

            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    values[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }

            return values;
        }
    }
}
