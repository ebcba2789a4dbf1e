/*
 * Loads one CSV text asset lazily, on the first Get or GetLanguageIndex. The header's columns
 * after the first become the language list, and each later row's first column becomes a key mapped
 * to its remaining cells. Get finds the current language's column index and returns that key's
 * cell. It falls back to the key itself whenever the language, the key or the cell is missing or
 * empty.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Dortefen.Localize
{
    /// <summary>
    /// ローカライズ文字列の管理
    /// The strings come from one CSV text asset: a header row "KEY,&lt;language&gt;,..." and then one
    /// row per key with one column per language. Fields may be quoted ("a, b", "say ""hi""", line
    /// breaks inside quotes).
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// ローカライズテキストのパス(Resources 以下)
        /// </summary>
        public const string ResourcePath = "Localization/Localization";

        /// <summary>
        /// 言語名(ヘッダーの順)
        /// </summary>
        private static List<string> languageList;

        /// <summary>
        /// キーごとの各言語の文字列
        /// </summary>
        private static Dictionary<string, List<string>> textMap;

        /// <summary>
        /// 現在の言語
        /// </summary>
        public static string language { get; set; } = "English";

        /// <summary>
        /// 現在の言語の文字列を返す。キーか訳が無ければキーそのもの
        /// </summary>
        public static string Get(string key)
        {
            Load();
            // The index is looked up on each call, so changing language takes effect at once. A
            // language not in the header gives -1, and every lookup then returns the key.
            int index = languageList.IndexOf(language);
            List<string> texts;
            // A row with fewer cells than the header has no cell at that index, so the key comes
            // back rather than an exception.
            if (index < 0 || !textMap.TryGetValue(key, out texts) || index >= texts.Count || string.IsNullOrEmpty(texts[index]))
            {
                return key;
            }
            return texts[index];
        }

        /// <summary>
        /// 言語の番号(ヘッダーの言語列の順、0 始まり)。無ければ -1
        /// </summary>
        public static int GetLanguageIndex(string language)
        {
            Load();
            return languageList.IndexOf(language);
        }

        /// <summary>
        /// 初回だけテキストを読み込む
        /// </summary>
        private static void Load()
        {
            // Both collections are created before the asset is read. If the asset is missing, the
            // error is logged once, and later calls return keys, or -1 for a language index.
            if (textMap != null)
            {
                return;
            }
            languageList = new List<string>();
            textMap = new Dictionary<string, List<string>>();

            TextAsset asset = Resources.Load<TextAsset>(ResourcePath);
            if (asset == null)
            {
                Debug.LogError("Localization: not found " + ResourcePath);
                return;
            }

            List<List<string>> rows = ParseCsv(asset.text);
            if (rows.Count == 0)
            {
                return;
            }
            // A header "KEY,English,Japanese" gives the list [English, Japanese], so English is
            // index 0 and Japanese is index 1.
            languageList = rows[0].GetRange(1, rows[0].Count - 1);
            for (int i = 1; i < rows.Count; i++)
            {
                List<string> row = rows[i];
                // A blank line parses as a single empty field and is skipped. For a duplicate key,
                // the later row replaces the earlier one.
                if (string.IsNullOrEmpty(row[0]))
                {
                    continue;
                }
                textMap[row[0]] = row.GetRange(1, row.Count - 1);
            }
        }

        /// <summary>
        /// CSV を行と列に分ける
        /// </summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool isQuoted = false;

            // A leading byte order mark is not part of the first key.
            int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (isQuoted)
                {
                    // Inside quotes, a doubled quote adds one literal quote, while a single quote
                    // ends the quoted part. Commas and line breaks inside quotes stay in the
                    // field.
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            isQuoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    // A quote also opens quoting in the middle of a field, and the text that
                    // follows still goes into that field.
                    isQuoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    // "\r\n" counts as a single line end, and a lone '\r' or '\n' also ends the
                    // row.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(c);
                }
            }
            // Keeps a last line that has no line break after it, while a trailing line break adds
            // no empty row. For example, "K,A\nx,1" gives [[K, A], [x, 1]].
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
