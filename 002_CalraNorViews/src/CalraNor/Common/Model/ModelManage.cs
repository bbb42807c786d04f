using System.Windows;
using System.Windows.Threading;
using CalraNor.Common.Log;
using CalraNor.Views.Common.Types;

namespace CalraNor.Common.Model
{
    /// <summary>
    /// 界面模式设置：SQL显示、异常捕获、面板布局以及工具栏、快捷栏、菜单栏的显示
    /// </summary>
    public class ModelManage
    {
        private static ModelManage instance;
        public static ModelManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModelManage();
                }
                return instance;
            }
        }

        private bool isCatchHooked = false;

        private ModelManage()
        {
        }

        /// <summary>
        /// 是否显示SQL
        /// </summary>
        public bool IsShowSql { get; private set; }

        /// <summary>
        /// 是否捕获界面线程未处理的异常
        /// </summary>
        public bool IsCatchError { get; private set; }

        public void SetShowSql(bool flag)
        {
            IsShowSql = flag;
        }

        public void SetCatchError(bool flag)
        {
            IsCatchError = flag;
            // The handler is hooked once, on the first request, and then follows the flag.
            if (flag && !isCatchHooked)
            {
                HookUnhandledException();
            }
        }

        /// <summary>
        /// 设置默认布局，登录后由工具栏 SetDefaultLayout 应用
        /// </summary>
        public void SetLayoutMode(LayoutMode mode)
        {
            RenbeviaParams.Instance.Layout = mode;
        }

        /// <summary>
        /// The bars themselves are hidden, not their docking panels: login and logout switch the
        /// docking panels, so the setting stays in force across them.
        /// </summary>
        public void SetToolsBarShow(MainControl main, bool flag)
        {
            main.ToolsTop.Visibility = ToVisibility(flag);
        }

        public void SetShortcutShow(MainControl main, bool flag)
        {
            main.PanelShortcut.Visibility = ToVisibility(flag);
        }

        public void SetMenuShow(MainControl main, bool flag)
        {
            main.MenuTop.Visibility = ToVisibility(flag);
        }

        private static Visibility ToVisibility(bool flag)
        {
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        private void HookUnhandledException()
        {
            if (Application.Current == null)
            {
                return;
            }
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            isCatchHooked = true;
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (!IsCatchError)
            {
                return;
            }
            // The error is logged and the program keeps running.
            Logger.LogError("ModelManage.CatchError", "Catch an unhandled exception : " + e.Exception.Message);
            e.Handled = true;
        }
    }
}
