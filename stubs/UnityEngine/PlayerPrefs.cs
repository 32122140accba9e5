// Stand-in for UnityEngine's PlayerPrefs: integer preferences kept in PlayerPrefs.txt under
// Application.persistentDataPath (one "key<TAB>value" a line), so they survive a restart.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Read().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        // The file is read on every call, so a new persistentDataPath starts from its own file.
        static Dictionary<string, int> Read()
        {
            Dictionary<string, int> values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.LastIndexOf('\t');
                    values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
                }
            }
            return values;
        }
    }
}
