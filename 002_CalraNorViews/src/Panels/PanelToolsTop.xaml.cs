/*
 * Top toolbar that switches which side panels of the main window are visible and moves every open
 * view between panel and window mode. SetDefaultLayout and the layout image clicks both go through
 * DoChangePanelLayout. That method sets the visibility of PanelNaviga and PanelList, asks the main
 * window to rearrange through SetOpenOrder and highlights the chosen image's border. The window
 * and panel buttons walk the task bar items or the owned windows and reload each view through the
 * main window. All of this dereferences main, which Tools_Loaded assigns.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using CalraNor.Common.Log;
using static CalraNor.Common.Utils.ThreadUtil;
using CalraNor.Views.Items;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Types;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelToolsTop.xaml 的交互逻辑
    /// </summary>
    public partial class PanelToolsTop : UserControl
    {

        //主窗口
        public MainControl main = null;

        public PanelToolsTop()
        {
            InitializeComponent();
        }

        private void Tools_Loaded(object sender, RoutedEventArgs e)
        {
            // Every layout and mode method below uses main, so calling them before this runs
            // throws.
            main = RenbeviaParams.Instance.AppMainWindow;
        }

        #region 面板控制
        /// <summary>
        /// 设置默认的布局
        /// </summary>
        public void SetDefaultLayout()
        {
            // Maps the stored layout mode onto its image, so the startup layout takes the same
            // path, highlight included, as a user click. A mode not listed here changes nothing.
            switch (RenbeviaParams.Instance.Layout)
            {
                case LayoutMode.LEFT:
                    {
                        DoChangePanelLayout(ImgShowLeft);
                        break;
                    }
                case LayoutMode.RIGHT:
                    {
                        DoChangePanelLayout(ImgShowRight);
                        break;
                    }
                case LayoutMode.LEFT_AND_RIGHT:
                    {
                        DoChangePanelLayout(ImgShowAll);
                        break;
                    }
                case LayoutMode.NONE:
                    {
                        DoChangePanelLayout(ImgShowNone);
                        break;
                    }
            }
        }

        /// <summary>
        /// 面板布局响应
        /// </summary>
        private void BtnShowOrHidden_Click(object sender, RoutedEventArgs e)
        {
            //获取控件对象
            Image btn = sender as Image;
            // Only Image senders are handled; anything else is ignored.
            if (btn == null)
            {
                return;
            }
            DoChangePanelLayout(btn);
        }
        
        /// <summary>
        /// 改变面板布局
        /// </summary>
        /// <param name="image"></param>
        private void DoChangePanelLayout(Image image)
        {
            //显示导航
            if (image == ImgShowLeft)
            {
                main.PanelNaviga.Visibility = Visibility.Visible;
                main.PanelList.Visibility = Visibility.Collapsed;
            }
            //显示列表
            else if (image == ImgShowRight)
            {
                main.PanelNaviga.Visibility = Visibility.Collapsed;
                main.PanelList.Visibility = Visibility.Visible;
            }
            //显示所有面板
            else if (image == ImgShowAll)
            {
                main.PanelNaviga.Visibility = Visibility.Visible;
                main.PanelList.Visibility = Visibility.Visible;
            }
            //不显示所有面板
            else if (image == ImgShowNone)
            {
                main.PanelNaviga.Visibility = Visibility.Collapsed;
                main.PanelList.Visibility = Visibility.Collapsed;
            }
            else
            {
                // An unrecognised image returns before SetOpenOrder and before any highlight
                // changes.
                return;
            }

            //模式需要变化 ----设置后，返回上面代码执行
            main.SetOpenOrder();

            //设置背景色
            try
            {
                // All four parents are cleared before the chosen one turns light green, so only
                // one layout button stays highlighted. Each image's parent is treated as the
                // Border whose background marks the selection, and failures are only logged.
                ImgShowLeft.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowRight.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowAll.Parent.SetValue(Border.BackgroundProperty, null);
                ImgShowNone.Parent.SetValue(Border.BackgroundProperty, null);
                //设置当前动作 
                image.Parent.SetValue(Border.BackgroundProperty, Brushes.LightGreen);
            }
            catch (System.Exception e)
            {
                Logger.LogError("MainWindow.LoadNewPanelControlByNewWindow", "Catch an exception : " + e.Message);
            }
        }

        /// <summary>
        /// 面板窗体模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgShowWindow_Click(object sender, MouseButtonEventArgs e)
        {
            // For each task bar item, looks up a WindowControl registered in main under the item's
            // name, which may be null, and reloads the item's control in window mode.
            foreach (TaskListItem item in main.TaskBar.ListTask.Items)
            {
                WindowControl window = main.FindName(item.ItemName.Name) as WindowControl;
                main.ReLoadByWindow(item.GetControl(), item.ItemName.Name, item.ItemName.Content.ToString(), window, true);
            }

            //全部设置好之后判断应该按照什么方式加载
            if (WindowManage.Instance.IsOpenCenter)
            {
                // Only after every view has moved are the windows arranged, either centred or in
                // order, depending on WindowManage.Instance.IsOpenCenter.
                main.SetOpenCenter();
            }
            else
            {
                main.SetOpenOrder();
            }
        }

        /// <summary>
        /// 窗体面板切换
        /// </summary>
        private void ImgShowPanel_Click(object sender, MouseButtonEventArgs e)
        {

            // For each owned window, the first child of its title bar content is taken as the view
            // and reloaded into the panel under the window's Name and title text. A first child
            // that is not a UserControl is passed on as null.
            foreach (WindowControl window in main.mainWindow.OwnedWindows)
            {

                UserControl control = window.TitleBar.PanelContent.Children[0] as UserControl;
                main.ReLoadByPanel(control, window.Name, window.TitleBar.WindowName.Text, window, true);
            }

        }
        #endregion

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgSetting_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }


    }
}
