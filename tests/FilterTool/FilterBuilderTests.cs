/*
 * Tests FilterBuilder. DoAddConditionClick validates a rule and stores it under the key
 * "name:index", GetComboKeyList returns the stored keys in insertion order, CheckReceive applies a
 * key's rule to a line, and BtnClearConditionClick empties the store. In these cases "@=:" means
 * contains, "@!:" means does not contain, and "@r:" means regex match.
 */
using FilterTool.Views.Ui;
using Xunit;

namespace Tests.Filters
{
    public class FilterBuilderTests
    {
        private static FilterBuilderArgs Args(string name, string condition, string index, string rule = "@=:")
        {
            return new FilterBuilderArgs { RuleName = name, Condition = condition, Index = index, Rule = rule };
        }

        /// <summary>
        /// Index 0 or empty tests the whole line, and n of 1 or more tests the n-th field counted
        /// from 1; for example, index 2 on "x E42 y" tests "E42". A missing field fails even under
        /// "@!:".
        /// </summary>
        [Theory]
        [InlineData("@=:", "ERR", "", "a ERR b", true)]       // empty index: whole line
        [InlineData("@=:", "ERR", "0", "a ok b", false)]
        [InlineData("@!:", "ERR", "0", "a ok b", true)]
        [InlineData("@!:", "ERR", null, "ERR", false)]
        [InlineData("@r:", @"^E\d+$", "2", "x E42 y", true)]  // n-th whitespace-separated field
        [InlineData("@r:", @"^E\d+$", "0", "x E42 y", false)]
        [InlineData("@=:", "c", "3", "a  b\tc", true)]         // runs of spaces and tabs separate fields
        [InlineData("@=:", "b", "3", "a  b\tc", false)]
        [InlineData("@!:", "zzz", "4", "a b c", false)]        // no such field: no match
        public void CheckReceiveAppliesRuleToLineOrField(string rule, string condition, string index, string line, bool expected)
        {
            FilterBuilder builder = new FilterBuilder();
            Assert.True(builder.DoAddConditionClick(Args("r", condition, index, rule)));

            // An empty or null index is stored as 0, so rule "r" with index "" gets the key "r:0".
            string key = "r:" + (string.IsNullOrEmpty(index) ? "0" : index);
            Assert.Equal(new[] { key }, builder.GetComboKeyList());
            Assert.Equal(expected, builder.CheckReceive(key, line));
        }

        /// <summary>
        /// The rejected inputs are an empty or null name, an empty condition, an index that is not
        /// a non-negative integer, a regex that does not parse ("["), and an unknown rule prefix.
        /// </summary>
        [Theory]
        [InlineData("", "x", "0", "@=:")]
        [InlineData(null, "x", "0", "@=:")]
        [InlineData("n", "", "0", "@=:")]
        [InlineData("n", "x", "a", "@=:")]
        [InlineData("n", "x", "-1", "@=:")]
        [InlineData("n", "x", "1.5", "@=:")]
        [InlineData("n", "[", "0", "@r:")]
        [InlineData("n", "x", "0", "@?:")]
        public void RejectedRuleIsNotStored(string name, string condition, string index, string rule)
        {
            FilterBuilder builder = new FilterBuilder();

            Assert.False(builder.DoAddConditionClick(Args(name, condition, index, rule)));
            Assert.Empty(builder.GetComboKeyList());
        }

        [Fact]
        public void SameKeyReplacesRuleAndClearDropsAll()
        {
            FilterBuilder builder = new FilterBuilder();
            Assert.True(builder.DoAddConditionClick(Args("a", "x", "")));
            Assert.True(builder.DoAddConditionClick(Args("b", "y", "2")));
            // Index "0" hits the key a:0 made by the first rule's empty index, so it replaces that
            // rule. The key order stays a:0, b:2, and a:0 now means "does not contain z".
            Assert.True(builder.DoAddConditionClick(Args("a", "z", "0", "@!:")));

            Assert.Equal(new[] { "a:0", "b:2" }, builder.GetComboKeyList());
            Assert.True(builder.CheckReceive("a:0", "x"));
            Assert.False(builder.CheckReceive("a:0", "z"));
            // An unknown key gives false rather than throwing.
            Assert.False(builder.CheckReceive("c:0", "x"));

            builder.BtnClearConditionClick();
            Assert.Empty(builder.GetComboKeyList());
            // After clearing, a line that matched b:2 before now gives false.
            Assert.False(builder.CheckReceive("b:2", "q y"));
        }
    }
}
