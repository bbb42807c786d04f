/*
 * Keeps the back and forward navigation history of shown panels in two stacks of RecordBean.
 * Action records a panel when it is shown. Back moves the current record to the forward stack and
 * reloads the one below it, and Forward reloads the latest forward record; both go through
 * AppMainWindow.LoadNewPanelControl.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Panels.ControlTool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace CalraNor.Views.Common
{
    /// <summary>
    /// 打开过的窗口的记录
	/// </summary>
    public class WindowRecord
    {
        private static WindowRecord instance;

        /// <summary>
        /// Created lazily on first access, so one history is shared by all callers.
        /// </summary>
        public static WindowRecord Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WindowRecord();
                }
                return instance;
            }
        }

        #region 退后操作
        /// <summary>
        /// 添加一个退后操作
        /// </summary>
        /// <param name="panelName"></param>
        /// <param name="panelTitle"></param>
        /// <param name="cleanForwardQueue"></param>
        /// <param name="onlyPanel"></param>
        /// <param name="isCache"></param>
        public void Action(string panelName, string panelTitle, bool cleanForwardQueue, bool onlyPanel,bool isCache)
        {
            if (cleanForwardQueue)
            {
                //清空前进记录队列
                forwardQueue.Clear();
            }
            // Only the top record is compared, so showing the same panel twice in a row records it
            // once, while A, B, A records three entries.
            if (backQueue.Count < 1)
            {
                backQueue.Push(new RecordBean(panelName, panelTitle, cleanForwardQueue, onlyPanel ,isCache));
            }
            else
            {
                RecordBean cache = backQueue.Peek();
                if (!cache.Name.Equals(panelName))
                {
                    backQueue.Push(new RecordBean(panelName, panelTitle, cleanForwardQueue, onlyPanel,isCache));
                }
            }
        }
        
        /// <summary>
        /// 输入了备选队列后，后台队列可为空
        /// </summary>
        private Stack<RecordBean> backQueue = new Stack<RecordBean>();

        /// <summary>
        /// 备选队列应该只有在初始化时才为空
        /// </summary>
        private Stack<RecordBean> forwardQueue = new Stack<RecordBean>();

        /// <summary>
        /// 退后
        /// </summary>
        public void Back()
        {
            //如果退回到主界面，则return
            if (backQueue.Count <= 1)
            {
                return;
            }

            // Example: with back stack Home, A, B and B on top, B moves to the forward stack and A
            // is popped for reloading, which leaves Home.
            RecordBean _bean = backQueue.Pop();
            // Pushing to the forward stack before the second pop lets the restore branches below
            // put both records back in their old order.
            forwardQueue.Push(_bean);
            //先进行退后操作
            if (backQueue.Count<1) {
                return;
            }
            _bean = backQueue.Pop();
            //跳转之前的记录
            if (WindowManage.Instance.IsControlExist(_bean.Name))
            {
                if (RenbeviaParams.Instance.AppMainWindow == null) {
                    // Nothing loads, so both records go back as they were.
                    backQueue.Push(_bean);
                    backQueue.Push(forwardQueue.Pop());
                    return;
                }
                //加载操作将作为添加一个新的记录
                RenbeviaParams.Instance.AppMainWindow.LoadNewPanelControl(_bean.Name, _bean.Title,
                    false,_bean.OnlyPanel,_bean.IsCache);
            }
            else
            {
                // A panel no longer registered is dropped, as Forward does; the shown one stays current.
                backQueue.Push(forwardQueue.Pop());
            }
        }

        /// <summary>
        /// 前进
        /// </summary>
        public void Forward()
        {
            // Forward pops its record first; when the panel is no longer registered or
            // AppMainWindow is null, that record is discarded and neither stack gets it back.
            if (forwardQueue.Count < 1)
            {
                return;
            }
            RecordBean _bean = forwardQueue.Pop();
            if (WindowManage.Instance.IsControlExist(_bean.Name))
            {
                if (RenbeviaParams.Instance.AppMainWindow == null)
                {
                    return;
                }
                //通过MainControl进行加载调用而不是直接加载，可以对PanelMenu中显示内容进行控制
                RenbeviaParams.Instance.AppMainWindow.LoadNewPanelControl(_bean.Name, _bean.Title,
                    false, _bean.OnlyPanel, _bean.IsCache);
            }
        }
        #endregion

    }
}
