/*
 * Parses tab-separated key records into a dictionary keyed by the first column, and
 * deterministically picks a key of level 2 or higher from a string. Each line becomes one
 * RandomData entry, with level, expire and trial dates, and query and report counts all parsed in
 * the invariant culture. GetRandomData looks up one entry, and GetSecondKey maps any input onto
 * one key of the sorted level-2 set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Utilities
{
    /// <summary>
    /// 認証キーの項目
    /// </summary>
    public class RandomData
    {
        public string Key { get; set; } = string.Empty;
        /// <summary>
        /// An entry that was never filled in has level -1 and the minimum SQL date for both dates.
        /// </summary>
        public int Level { get; set; } = -1;
        public DateTime ExpireDate { get; set; } = SqlClass.MinDate;
        public DateTime TrialDate { get; set; } = SqlClass.MinDate;
        public int Query { get; set; }
        public int Report { get; set; }
    }

    /// <summary>
    /// 認証キーの表 (1行1項目: キー, Level, ExpireDate, TrialDate, Query, Report をタブで区切る)
    /// </summary>
    public class RandomTable
    {
        private readonly Dictionary<string, RandomData> table = new Dictionary<string, RandomData>();

        public RandomTable(string text)
        {
            // Splitting on both CR and LF with empty entries removed accepts either line ending,
            // and a null text gives an empty table.
            foreach (var line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var cols = line.Split('\t');
                // Lines with fewer than six columns are skipped, but a bad number or date in a
                // six-column line throws from Parse; if a key repeats, the last line wins.
                if (cols.Length < 6) continue;
                table[cols[0]] = new RandomData
                {
                    Key = cols[0],
                    Level = int.Parse(cols[1], CultureInfo.InvariantCulture),
                    ExpireDate = DateTime.Parse(cols[2], CultureInfo.InvariantCulture),
                    TrialDate = DateTime.Parse(cols[3], CultureInfo.InvariantCulture),
                    Query = int.Parse(cols[4], CultureInfo.InvariantCulture),
                    Report = int.Parse(cols[5], CultureInfo.InvariantCulture),
                };
            }
        }

        /// <summary>
        /// キーの項目 (表にないキーは KeyNotFoundException)
        /// </summary>
        public RandomData GetRandomData(string key)
        {
            return table[key];
        }

        /// <summary>
        /// temp で選んだ認証キー(Level 2) (表にないときは InvalidOperationException)
        /// </summary>
        public string GetSecondKey(string temp)
        {
            // Ordinal sorting makes the list independent of dictionary order and the current
            // culture, so the same temp picks the same key while the table is unchanged.
            var keys = table.Values.Where(x => x.Level >= 2).Select(x => x.Key).OrderBy(x => x, StringComparer.Ordinal).ToList();
            if (keys.Count == 0) throw new InvalidOperationException();
            // The first 8 hex digits of the hash are read as a 32-bit number and taken modulo the
            // key count; for example, a hash starting 0000000a with 3 keys gives 10 % 3 = 1, the
            // second key.
            var index = (int)(Convert.ToUInt32(CipherClass.GetMD5Hash(temp).Substring(0, 8), 16) % (uint)keys.Count);
            return keys[index];
        }
    }
}
