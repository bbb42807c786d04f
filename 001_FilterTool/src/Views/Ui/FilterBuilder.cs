/*
 * Holds validated filter rules keyed by "RuleName:Index" and tests lines against them.
 * DoAddConditionClick checks the arguments, parses the field index and compiles any regex up
 * front, then stores a FilterRule under the lock. CheckReceive fetches the rule under the lock and
 * tests it after releasing it. This works because FilterRule has only readonly fields set once in
 * its constructor. GetKey is shared with ConfigData so saved conditions and live rules use the
 * same key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FilterTool.Views.Ui
{
    /// <summary>
    /// 过滤条件集合, 按 "RuleName:Index" 保存; 过滤在工作线程上读取, 故加锁
    /// </summary>
    public class FilterBuilder
    {
        private readonly object _locker = new object();

        private readonly Dictionary<string, FilterRule> _rules = new Dictionary<string, FilterRule>();

        /// <summary>
        /// 添加条件, 同一键值替换原条件
        /// </summary>
        /// <returns>名称或条件为空, 序号不是非负整数, 规则类型未知或正则表达式无效时为 false</returns>
        public bool DoAddConditionClick (FilterBuilderArgs args)
        {
            if (args == null || string.IsNullOrEmpty(args.RuleName) || string.IsNullOrEmpty(args.Condition))
            {
                return false;
            }

            // An empty index means the whole line, the same as "0".
            string index = string.IsNullOrEmpty(args.Index) ? "0" : args.Index;
            // NumberStyles.None rejects signs, spaces and separators, so "-1", " 2" and "1,000"
            // fail, and values beyond int range fail too; "3" gives field 3.
            if (!int.TryParse(index, NumberStyles.None, CultureInfo.InvariantCulture, out int field))
            {
                return false;
            }

            Regex regex = null;
            switch (args.Rule)
            {
                case FilterTools.RuleContains:
                case FilterTools.RuleNotContains:
                    break;
                case FilterTools.RuleRegex:
                    try
                    {
                        // Compiling here makes an invalid pattern fail the add instead of failing
                        // on every checked line.
                        regex = new Regex(args.Condition);
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }

            lock (_locker)
            {
                // Indexer assignment replaces an existing rule with the same key, where Add would
                // throw.
                _rules[GetKey(args)] = new FilterRule(args.Rule, args.Condition, field, regex);
            }
            return true;
        }

        /// <summary>
        /// 清空条件
        /// </summary>
        public void BtnClearConditionClick ()
        {
            lock (_locker)
            {
                _rules.Clear();
            }
        }

        /// <summary>
        /// 条件键值列表 (副本)
        /// </summary>
        public List<string> GetComboKeyList ()
        {
            lock (_locker)
            {
                // The copy is taken inside the lock, so callers can enumerate it while other
                // threads add or clear rules.
                return new List<string>(_rules.Keys);
            }
        }

        /// <summary>
        /// 该行是否符合键值对应的条件; 没有该键值时为 false
        /// </summary>
        public bool CheckReceive (string ruleKey, string line)
        {
            FilterRule rule;
            lock (_locker)
            {
                if (!_rules.TryGetValue(ruleKey, out rule))
                {
                    return false;
                }
            }
            // The test runs outside the lock, so a slow regex does not hold up adds or other
            // checks.
            return rule.Check(line);
        }

        /// <summary>
        /// 条件键值 "RuleName:Index", 空序号记为 "0"
        /// </summary>
        internal static string GetKey (FilterBuilderArgs args)
        {
            return args.RuleName + ":" + (string.IsNullOrEmpty(args.Index) ? "0" : args.Index);
        }

        private class FilterRule
        {
            private readonly string _rule;
            private readonly string _condition;
            private readonly int _field;
            private readonly Regex _regex;

            public FilterRule (string rule, string condition, int field, Regex regex)
            {
                _rule = rule;
                _condition = condition;
                _field = field;
                _regex = regex;
            }

            /// <summary>
            /// 序号0测试整行, n测试第n个字段; 行中没有第n个字段时不符合
            /// </summary>
            public bool Check (string line)
            {
                string text = line;
                if (_field > 0)
                {
                    // A null separator array splits on any whitespace, and RemoveEmptyEntries
                    // collapses runs. For "a  b\tc", field 2 gives "b" and field 4 gives false.
                    string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (_field > fields.Length)
                    {
                        return false;
                    }
                    text = fields[_field - 1];
                }

                switch (_rule)
                {
                    case FilterTools.RuleContains:
                        // string.Contains(string) is ordinal and case-sensitive.
                        return text.Contains(_condition);
                    case FilterTools.RuleNotContains:
                        // A line too short for the field has already returned false, so "not
                        // contains" never matches such a line.
                        return !text.Contains(_condition);
                    default:
                        // Only the regex rule reaches here, because DoAddConditionClick rejects
                        // unknown types; for that rule _regex was set.
                        return _regex.IsMatch(text);
                }
            }
        }
    }
}
