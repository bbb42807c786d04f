/*
 * Lets a subclass own the main home panel. The constructor makes sure a PanelMain is registered
 * under "MainHome" and hands itself to it. SetMainControl can later swap that entry for any
 * control and open it with the localized home title.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Panels.Controls;

using System.Text;
using System.Windows.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CalraNor.Common;
using CalraNor.Views.Common.Session;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// 对于主页的管理，包括了显示其他界面或消息记录等
	/// </summary>
    public abstract class BaseMainHomeManage
    {
        MainControl main;
        
        /// <summary>
        /// 初始化
        /// </summary>
        public BaseMainHomeManage()
        {
            main = RenbeviaParams.Instance.AppMainWindow;
            if (!main.GetWindowManage().IsControlExist("MainHome"))
            {
                main.GetWindowManage().AddControl("MainHome", new PanelMain(), false);
            }
            // Precondition: the "MainHome" entry must still be a PanelMain here, otherwise the
            // as-cast yields null and the next call throws.
            PanelMain panelMain = main.GetWindowManage().GetControlByName("MainHome") as PanelMain;
            panelMain.SetMainHomeManage(this);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public abstract void Init(PanelMain main);

        public void SetMainControl(UserControl control)
        {
            if (main == null) return;
            if (control == null)
            {
                return;
            }
            // The add below is called with replace off, so the old entry is removed first for the
            // new control to take its place.
            if (main.GetWindowManage().IsControlExist("MainHome"))
            {
                main.GetWindowManage().RemoveControl("MainHome");
            }
            main.GetWindowManage().AddControl("MainHome", control, false);
            main.LoadNewPanelControlByPanel(control, "MainHome", LanguagesHelper.GetString("HomePage", "主页"), true, true, true);
            
        }
    }
}
