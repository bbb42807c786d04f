using System;

namespace CalraNor.Views.Common.Beans
{
    /// <summary>
    /// The first constructor leaves IsCache false.
    /// </summary>
    public class RecordBean
    {
        /// <summary>
        /// 面板名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 面板标题
        /// </summary>
        public string Title { get; set; }
        
        /// <summary>
        /// 是否正常指令进入 （数据从历史窗口切换回来，非正常操作数据进入，不需要清空后退的数据） 需提供初始化
        /// </summary>
        public Boolean NormalAction { get; set; }

        /// <summary>
        /// 重置窗口
        /// </summary>
        public Boolean OnlyPanel { get; set; }

        /// <summary>
        /// 是否缓存
        /// </summary>
        public Boolean IsCache { get; set; }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name">面板名称</param>
        /// <param name="title">面板标题</param>
        public RecordBean(string name,string title)
        {
            this.Name = name;
            this.Title = title;
            this.NormalAction = true;
            this.OnlyPanel = false;
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="name"></param>
        /// <param name="title"></param>
        /// <param name="cleanForwardQueue"></param>
        /// <param name="onlyPanel"></param>
        /// <param name="isCache"></param>
        public RecordBean(string name, string title, bool cleanForwardQueue, bool onlyPanel,bool isCache)
        {
            this.Name = name;
            this.Title = title;
            // The cleanForwardQueue argument is stored as NormalAction.
            this.NormalAction = cleanForwardQueue;
            this.OnlyPanel = onlyPanel;
            this.IsCache = isCache;
        }
    }
}
