/*
 * Keeps the process-wide registry of panels by name, created on first access of Instance.
 * Construction registers four core panels as ignored, which ShutDown keeps while it drops every
 * other entry, and then loads the two open-mode flags from config. Adding never overwrites an
 * existing name unless replacement is asked for, and lookups return null for unknown names.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Panels.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// 所有界面类的管理
	/// </summary>
    public class WindowManage
    {
        Dictionary<string, UserControl> panels;
        /// <summary>
        /// Names that survive ShutDown; only AddIgnoreControl adds to this list, and a repeated key
        /// is listed again.
        /// </summary>
        List<string> ignore;

        /// <summary>
        /// These defaults stay in place when reading the config throws; BaseMenuManage copies these
        /// flags and later sets them again.
        /// </summary>
        public bool IsOpenByWindow = true;
        public bool IsOpenCenter = false;

        private static WindowManage instance;

        private WindowManage()
        {
            InitControlsMap();
        }

        public static WindowManage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowManage();
                }
                return instance;
            }
        }

        /// <summary>
        /// 界面容器初始化
        /// </summary>
        private void InitControlsMap()
        {
            panels = new Dictionary<string, UserControl>();
            ignore = new List<string>();
            InitControls();
            ReadConfiguration();
        }

        /// <summary>
        /// 初始化基本组件
        /// </summary>
        private void InitControls()
        {
            // Login, MainHome, MainLog and ServerInfo are created here, before any manager asks
            // for them by name.
            AddIgnoreControl("Login", new PanelLogin());
            AddIgnoreControl("MainHome", new PanelMain());
            AddIgnoreControl("MainLog", new PanelMainLogger());
            AddIgnoreControl("ServerInfo", new PanelServerInfo());            
        }

        /// <summary>
        /// 关闭清理
        /// </summary>
        public void ShutDown()
        {
            // The keys are copied to an array first, because a Dictionary cannot be changed while
            // it is being enumerated.
            string[] keys = panels.Keys.ToArray();
            foreach (string key in keys)
            {
                if (!ignore.Contains(key))
                {
                    panels.Remove(key);
                }
            }
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="control"></param>
        /// <param name="isReplace"></param>
        public void AddControl(string key, UserControl control,bool isReplace=false)
        {
            // With isReplace false, an existing entry is kept and the new control is discarded.
            if (panels.ContainsKey(key)) {
                if(isReplace)
                    panels[key] = control;
                else { return; }
            }
            else
                panels.Add(key, control);
        }

        /// <summary>
        /// 添加需要忽略的界面
        /// </summary>
        /// <param name="key"></param>
        /// <param name="control"></param>
        public void AddIgnoreControl(string key, UserControl control)
        {
            // The key is marked ignored even when a control with that name already exists, in
            // which case the existing control stays.
            ignore.Add(key);
            AddControl(key, control);
        }

        /// <summary>
        /// 判断界面是否打开
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsControlExist(string key)
        {
            if (panels.ContainsKey(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除控件
        /// </summary>
        /// <param name="key"></param>
        public void RemoveControl(string key)
        {
            if (panels.ContainsKey(key))
            {
                panels.Remove(key);
            }
        }

        /// <summary>
        /// 根据键获取控件,若不存在返回null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public UserControl GetControlByName(string key)
        {
            if (panels.ContainsKey(key))
            {
                return panels[key];
            }
            return null;
        }

        /// <summary>
        /// 设置获取对象map为空
        /// </summary>
        public void SetMapNull()
        {
            // Unlike ShutDown, this also drops the ignored core panels.
            panels.Clear();
        }

        /// <summary>
        /// 读取配置文件中的一些信息
        /// </summary>
        private void ReadConfiguration()
        {
            string METHOD = "WindowManage.ReadConfguration";
            try
            {
                // If the first read succeeds and the second throws, only IsOpenByWindow is
                // updated; the error is logged and IsOpenCenter keeps its default.
                IsOpenByWindow = CalraNor.Common.ConfigHelper.GetConfigBool("IsOpenByWindow");
                IsOpenCenter = CalraNor.Common.ConfigHelper.GetConfigBool("IsOpenCenter");
            }
            catch (Exception E)
            {
                Logger.LogError(METHOD, "【WindowManage】： Read Configuration Failed : Exception : " + E.Message);
            }
        }
    }
}
