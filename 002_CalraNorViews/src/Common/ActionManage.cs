/*
 * Checks whether the logged-in user holds a permission, by looking up the module name joined to
 * the action code in the user's action id list; with no user or an empty list the answer is false.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Panels;
using CalraNor.Views.Panels.Controls;
using CalraNor.Views.Panels.ControlTool;
using CalraNor.Views.Tables.Table;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// @Description:action action相关调用方法
	/// </summary>
    public class ActionManage
    {
        public static bool CheckPermission(string moduleName,string actionCode)
        {
            if (RenbeviaParams.Instance.User == null) return false;
            var actions= RenbeviaParams.Instance.User.GetActionIdList();
            if (actions == null || actions.Count <= 0) return false;
            // Example: module "Users" with code "Add" matches only the id "UsersAdd".
            if (actions.Contains(moduleName + actionCode)) return true;
            else return false;
        }
    }
}
