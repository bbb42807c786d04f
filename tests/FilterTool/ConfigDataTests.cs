/*
 * Checks that ConfigData's static rule list survives a save and load through its file, and that a
 * broken or absent file loads as an empty list. Classes that touch this static list and the file
 * at SavePath join the "ConfigData" collection. Its parallelization is disabled, so those tests do
 * not run alongside other collections.
 */
using System.IO;
using FilterTool.Views.Config;
using FilterTool.Views.Ui;
using Xunit;

namespace Tests.Filters
{
    /// <summary>ConfigData is static and saves beside the test assembly.</summary>
    [CollectionDefinition("ConfigData", DisableParallelization = true)]
    public class ConfigDataCollection
    {
    }

    [Collection("ConfigData")]
    public class ConfigDataTests
    {
        [Fact]
        public void SavedRulesLoadBackWithSameKeyReplaced()
        {
            ConfigData.Configs.Clear();
            ConfigData.AddConfig(new FilterBuilderArgs { RuleName = "n", Condition = "x", Index = "", Rule = "@=:" });
            ConfigData.AddConfig(new FilterBuilderArgs { RuleName = "m", Condition = "y", Index = "2", Rule = "@!:" });
            // An empty index counts as "0", so the first and third rules share key n:0. The
            // expected result keeps "n" in first place with the third rule's values, so the later
            // add replaces the earlier rule in place rather than appending.
            ConfigData.AddConfig(new FilterBuilderArgs { RuleName = "n", Condition = "z+", Index = "0", Rule = "@r:" });
            ConfigData.Save();

            ConfigData.Configs.Clear();
            ConfigData.Load();

            Assert.Collection(ConfigData.Configs,
                c => Assert.Equal(("n", "z+", "0", "@r:"), (c.RuleName, c.Condition, c.Index, c.Rule)),
                c => Assert.Equal(("m", "y", "2", "@!:"), (c.RuleName, c.Condition, c.Index, c.Rule)));
            File.Delete(ConfigData.SavePath);
        }

        [Fact]
        public void DamagedOrMissingFileLoadsNoRules()
        {
            // The rule added beforehand must be gone after Load, so Load empties the list even
            // when the file fails to parse or is missing.
            ConfigData.AddConfig(new FilterBuilderArgs { RuleName = "n", Condition = "x", Rule = "@=:" });
            File.WriteAllText(ConfigData.SavePath, "[{\"RuleName\":");
            ConfigData.Load();
            Assert.Empty(ConfigData.Configs);

            ConfigData.AddConfig(new FilterBuilderArgs { RuleName = "n", Condition = "x", Rule = "@=:" });
            File.Delete(ConfigData.SavePath);
            ConfigData.Load();
            Assert.Empty(ConfigData.Configs);
        }
    }
}
