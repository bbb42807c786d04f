using NPOI.SS.UserModel;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;

namespace CalraNor.Views.Panels.ControlTool
{
    /// <summary>
    /// 表格接口
    /// </summary>
    public interface ITable
    {
        void Init();

        /// <summary>
        /// Returns the WPF control that shows this table.
        /// </summary>
        UserControl GetUserControl();

        /// <summary>
        /// 获取面板名称
        /// </summary>
        /// <returns></returns>
        string GetPanelName();

        void DoRefresh();

        /// <summary>
        /// 导入检测
        /// </summary>
        bool DoImportChecked(DataSet ds);

        /// <summary>
        /// 导出某一行
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="iRow"></param>
        /// <param name="sheet"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        bool DoExport(List<Dictionary<string, object>> dt, IRow iRow, ISheet sheet, long rowIndex);

        /// <summary>
        /// 是否覆盖
        /// </summary>
        /// <returns></returns>
        bool DoOverrideImport();
    }
}
