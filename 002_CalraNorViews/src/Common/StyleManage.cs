/*
 * Holds the shared look of the main window. On first use it paints the main area white and the
 * toolbar, shortcut panel and menu bars with one brush parsed from a hex string. It caches icons
 * loaded by file name from the Resources folder, and it keeps a name-to-control map in which each
 * panel can be registered once. If the main window is not yet set when this runs, the painting
 * fails and is only logged.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Panels.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
namespace CalraNor.Views.Common
{
    /// <summary>
	/// 样式管理
    /// </summary>
    public class StyleManage
    {

        MainControl main;
        private Dictionary<string, UserControl> styleObjectMap = new Dictionary<string, UserControl>();
        private Dictionary<string, BitmapImage> iconList = new Dictionary<string, BitmapImage>();
        private Brush background = null;
        private static StyleManage instance;

        /// <summary>
        /// Created lazily on first access.
        /// </summary>
        public static StyleManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StyleManage();
                }
                return instance;
            }
        }

        /// <summary>
        /// constructor 读取配置文件并配置
        /// </summary>
        public StyleManage()
        {
            main = RenbeviaParams.Instance.AppMainWindow;
            BrushConverter convert = new BrushConverter();
            try
            {
                // background is assigned before any control is touched, so GetBackgroundImage
                // returns White even when the painting below fails and is logged.
                background = Brushes.White;
                main.MainContrl.Background = background;
                Brush brush = (Brush)convert.ConvertFromString("#55C0C0C0");
                main.ToolsTop.MainToolBar.Background = brush;
                main.PanelShortcuts.Background = brush;
                main.MenuTop.MenuRoot.Background = brush;
                main.MenuTop.MenuLogin.Background = brush;
                main.MenuTop.MenuOther.Background = brush;
               
            }
            catch (Exception e)
            {
                Logger.LogError("PanelToolsTop", "Load background error:" + e.Message);
            }

        }
        /// <summary>
        /// 获取默认背景
        /// </summary>
        /// <returns></returns>
        public Brush GetBackgroundImage()
        {
            return background;
        }

        /// <summary>
        /// 根据名称在icon集合中取图片
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public BitmapImage GetIconByName(string name)
        {
            // Blank names give null. A loaded image is cached by name, while a failed load is
            // logged, returns null and is not cached, so it is tried again on every call.
            if (Util.IsNull(name))
            {
                return null;
            }
            else if (iconList.ContainsKey(name))
            {
                return iconList[name];
            }
            else
            {
                try
                {
                    //这种路径需要系统环境变量和网络环境变量配置对应，否则找不到资源文件
                    BitmapImage image = new BitmapImage(new Uri(Path.GetFullPath("./Resources/" + name)));
                    // The path is resolved against the current working directory: "a.png" becomes
                    // <working dir>\Resources\a.png, so starting from another folder looks
                    // somewhere else.
                    iconList.Add(name, image);
                    return image;
                }
                catch (Exception e)
                {
                    Logger.LogError("GetIconByName", "Load Icon error:" + e.Message);

                    return null;
                }
            }

        }

        /// <summary>
        /// 获取标题栏背景颜色
        /// </summary>
        /// <returns></returns>
        public Brush GetTitleBackground()
        {
            // A new brush is built on every call.
            BrushConverter convert = new BrushConverter();
            return convert.ConvertFromString("#DDDDDD") as Brush;
        }
        /// <summary>
        /// 获取对话框的背景颜色
        /// </summary>
        /// <returns></returns>
        public Brush GetDialogTitleBackground()
        {
            BrushConverter convert = new BrushConverter();
            return convert.ConvertFromString("#F4F4F4") as Brush;
        }
        /// <summary>
        /// 控件是否存在
        /// </summary>
        /// <param name="controlName"></param>
        public bool IsControlExit(string controlName)
        {
            if (styleObjectMap.ContainsKey(controlName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加控件到样式管理map中
        /// </summary>
        /// <param name="controlName"></param>
        /// <param name="control"></param>
        public void AddControl(string controlName,UserControl control)
        {
            // Dictionary.Add throws ArgumentException for a name already present;
            // AddPanelToStyleManageMap checks first and keeps the existing control.
            styleObjectMap.Add(controlName,control);
        }

        public void AddPanelToStyleManageMap(string controlName,UserControl control)
        {
            if (IsControlExit(controlName))
            {
                return;
            }
            AddControl(controlName, control);
        }
    }
}
