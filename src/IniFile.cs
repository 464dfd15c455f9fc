/*
 * Reads and writes key=value lines grouped under [section] headers in a text file, rereading the
 * whole file on each call. Both public methods rely on FindKey to find the key's line and the
 * insertion point inside its section. Writes then rewrite every line, so other entries, blank
 * lines and their order are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FingerClient
{
    /// <summary>
    /// INI配置文件读写
    /// </summary>
    public class IniFile
    {
        private string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// 读取值，文件、节或键不存在时为空
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path)) return "";
            List<string> lines = new List<string>(File.ReadAllLines(path));
            int sectionEnd;
            int index = FindKey(lines, Section, Key, out sectionEnd);
            // The value is everything after the first '=', trimmed, so a line "Url=a=b" reads as
            // "a=b".
            return index < 0 ? "" : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }
        /// <summary>
        /// 写入值，不存在的节或键自动添加，其他行保留
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int sectionEnd;
            int index = FindKey(lines, Section, Key, out sectionEnd);
            string line = Key + "=" + Value;
            // A key missing from an existing section goes after that section's last non-blank
            // line: for "[Base]", "A=1", "", "[Other]", a new key is inserted at index 2, before
            // the blank line. A missing section is appended with its key at the end of the file.
            if (index >= 0) lines[index] = line;
            else if (sectionEnd >= 0) lines.Insert(sectionEnd, line);
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(line);
            }
            File.WriteAllLines(path, lines.ToArray());
        }
        /// <summary>
        /// 查找键所在行，sectionEnd为节内最后一个非空行之后的位置（节不存在时为-1）
        /// </summary>
        private static int FindKey(List<string> lines, string Section, string Key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    // A header after the matched section ends the search, so only the first
                    // section whose name matches (ignoring case) is searched.
                    if (inSection) break;
                    inSection = string.Equals(line.Trim('[', ']').Trim(), Section, StringComparison.OrdinalIgnoreCase);
                    if (inSection) sectionEnd = i + 1;
                }
                else if (inSection && line != "")
                {
                    sectionEnd = i + 1;
                    int equal = line.IndexOf('=');
                    if (equal > 0 && string.Equals(line.Substring(0, equal).Trim(), Key, StringComparison.OrdinalIgnoreCase)) return i;
                }
            }
            return -1;
        }
    }
}
