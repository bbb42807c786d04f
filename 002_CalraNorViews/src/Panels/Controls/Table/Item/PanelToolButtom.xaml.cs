/*
 * Runs a table's bottom tool bar, which holds a page-size combo box, page navigation buttons and
 * import/export buttons, each forwarding to the TableDataManager handed in by Register. Register
 * stores that manager and uses the mode constant to collapse the import button, the export button,
 * both or neither. Changing the page size writes the parsed number into the manager, refreshes it,
 * keeps the combo box in step and posts a status message through the manager's control. Import
 * first asks the hosting PanelControl's table through DoOverrideImport and stops if that returns
 * false.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.Controls.Table.Manager;
using CalraNor.Views.Panels.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Panels.Controls.Table.Item
{
    /// <summary>
    /// PanelToolButtom.xaml 的交互逻辑
    /// </summary>
    public partial class PanelToolButtom : UserControl
    {
        /// <summary>
        /// 仅可导出
        /// </summary>
        public const int ONLY_EXPORT = 0;
        /// <summary>
        /// 可导入可导出
        /// </summary>
        public const int IMPORT_EXPORT = 1;
        /// <summary>
        /// 不可导入，不可导出
        /// </summary>
        public const int NONE = 2;
        /// <summary>
        /// Hides only the export button; any mode value outside these four constants leaves both
        /// buttons visible.
        /// </summary>
        public const int ONLY_IMPORT = 3;

        /// <summary>
        /// Set by Register; every click and page-size handler dereferences it, so Register has to
        /// run before the user can interact with the bar.
        /// </summary>
        private TableDataManager manage;
        public PanelToolButtom()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            Dictionary<string, ComboxItemBean> datas = new Dictionary<string, ComboxItemBean>();
            datas.Add("25", new ComboxItemBean("25", "25"));
            datas.Add("50", new ComboxItemBean("50", "50"));
            datas.Add("75", new ComboxItemBean("75", "75"));
            datas.Add("100", new ComboxItemBean("100", "100"));
            // Keys and displayed values are the same numeric strings, so the value read back in
            // the selection handler parses with int.Parse.
            ComBoxPageSize.InitComBoBox(datas, 0);
            ComBoxPageSize.RegisterSelectedHandler(ComBoxList_SelectionChanged);
        }

        private void ComBoxList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string pageSize = ComBoxPageSize.GetValue();
            manage.PageSize = int.Parse(pageSize);
            // PageSize is assigned before Refresh so the reload uses the new size; the combo box
            // is then synced and a status message is built from the same text.
            manage.Refresh();
            SetCurrentPageSize(int.Parse(pageSize));
            manage.GetControl().SetMessage(LanguagesHelper.GetString("ModifyPageNum", "修改当前页数为") + pageSize, MessageLevel.LEVEL_NORMAL);
        }

        public void SetCurrentPageSize(int pageSize)
        {
            ComBoxPageSize.SetValue(pageSize);
        }

        public void Register(TableDataManager manage, int mode)
        {
            this.manage = manage;
            SetViewTools(mode);
        }

        private void BtnImport_Click(object sender, RoutedEventArgs e)
        {
            PanelControl control = manage.GetControl() as PanelControl;
            // Without a PanelControl or its table, import goes ahead with no check; otherwise
            // DoOverrideImport returning false cancels it.
            if (control != null && control.table != null)
            {
                bool isOverride = control.table.DoOverrideImport();
                if (!isOverride)
                {
                    return;
                }
            }
            manage.DoImport();
        }

        private void BtnExport_Click(object sender, RoutedEventArgs e)
        {
            manage.DoExport();
        }

        private void BtnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            manage.DoFirstPage();
        }

        private void BtnLastPage_Click(object sender, RoutedEventArgs e)
        {
            manage.DoLastPage();
        }

        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            manage.DoNextPage();
        }

        private void BtnFinalPage_Click(object sender, RoutedEventArgs e)
        {
            manage.DoFinalPage();
        }

        private void SetViewTools(int mode)
        {
            switch (mode)
            {
                case ONLY_EXPORT:
                    BtnImport.Visibility = Visibility.Collapsed;
                    break;
                case IMPORT_EXPORT:
                    break;
                case NONE:
                    BtnImport.Visibility = Visibility.Collapsed;
                    BtnExport.Visibility = Visibility.Collapsed;
                    break;
                case ONLY_IMPORT:
                    BtnExport.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
