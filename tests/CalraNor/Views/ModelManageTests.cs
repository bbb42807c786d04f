/*
 * Checks that ModelManage writes the layout mode into the shared RenbeviaParams singleton and
 * keeps the SQL display flag. The prior layout is saved first, and the finally block restores it
 * and turns SQL display off, since both settings outlive the test.
 */
using CalraNor;
using CalraNor.Common.Model;
using CalraNor.Views.Common.Types;
using Xunit;

namespace Tests.CalraNor.Views
{
    public class ModelManageTests
    {
        [Fact]
        public void LayoutModeGoesWhereTheToolBarReadsItAtLogin()
        {
            LayoutMode before = RenbeviaParams.Instance.Layout;
            try
            {
                ModelManage.Instance.SetLayoutMode(LayoutMode.RIGHT);
                ModelManage.Instance.SetShowSql(true);

                Assert.Equal(LayoutMode.RIGHT, RenbeviaParams.Instance.Layout);
                Assert.True(ModelManage.Instance.IsShowSql);
            }
            finally
            {
                ModelManage.Instance.SetLayoutMode(before);
                ModelManage.Instance.SetShowSql(false);
            }
        }
    }
}
