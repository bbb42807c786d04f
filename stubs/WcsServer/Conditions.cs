// Stands in for the WHERE clause the WCS server builds from the "condition" text the CalraNor DAO
// classes send: only `column = 'value'`, `!=` / `<>`, joined with `and`; not an SQL engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WcsServer
{
    /// <summary>
    /// 条件文本：列 = '值'（或 != 、&lt;&gt;、数字值），以 and 连接
    /// </summary>
    internal static class Conditions
    {
        private static readonly Regex Term = new Regex(
            @"\G\s*(\w+)\s*(=|!=|<>)\s*(?:'((?:[^']|'')*)'|(-?\d+(?:\.\d+)?))\s*(and\s+|$)",
            RegexOptions.IgnoreCase);

        public static List<(string Column, string Op, string Value)> Parse(string condition)
        {
            List<(string, string, string)> terms = new List<(string, string, string)>();
            if (string.IsNullOrWhiteSpace(condition))
            {
                return terms;
            }
            int position = 0;
            while (position < condition.Length)
            {
                Match match = Term.Match(condition, position);
                if (!match.Success || match.Length == 0)
                {
                    throw new WcsException("条件格式错误：" + condition);
                }
                string value = match.Groups[3].Success ? match.Groups[3].Value.Replace("''", "'") : match.Groups[4].Value;
                terms.Add((match.Groups[1].Value, match.Groups[2].Value, value));
                position = match.Index + match.Length;
                if (match.Groups[5].Length > 0 && position >= condition.Length)
                {
                    throw new WcsException("条件格式错误：" + condition);
                }
            }
            return terms;
        }

        public static bool Match(JsonObject view, List<(string Column, string Op, string Value)> terms)
        {
            // A null cell matches neither = nor !=, as in SQL.
            return terms.All(t => Database.Text(view[t.Column]) is string cell && (cell == t.Value) == (t.Op == "="));
        }
    }
}
