using System.Collections.Generic;
using System.ComponentModel;

namespace CalraNor.Views.Panels.ControlTool
{
    /// <summary>
    /// 树节点，TreeDialog 的绑定数据源
    /// </summary>
    public class TreeModel : INotifyPropertyChanged
    {
        private string name;
        private bool isChecked;
        private bool isExpanded;

        public event PropertyChangedEventHandler PropertyChanged;

        public TreeModel()
        {
            Children = new List<TreeModel>();
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, nameof(Name)); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { SetValue(ref isChecked, value, nameof(IsChecked)); }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { SetValue(ref isExpanded, value, nameof(IsExpanded)); }
        }

        /// <summary>
        /// 父节点，根节点为null
        /// </summary>
        public TreeModel Parent { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public IList<TreeModel> Children { get; }

        /// <summary>
        /// 设置所有子孙节点的选中状态
        /// </summary>
        public void SetChildrenChecked(bool value)
        {
            foreach (TreeModel child in Children)
            {
                child.IsChecked = value;
                child.SetChildrenChecked(value);
            }
        }

        /// <summary>
        /// 向上设置父节点的选中状态：选中时所有上级都选中；取消时只有当父节点下
        /// 已没有选中的子节点才取消父节点，并继续向上
        /// </summary>
        public void SetParentChecked(bool value)
        {
            if (Parent == null)
            {
                return;
            }
            if (!value)
            {
                foreach (TreeModel sibling in Parent.Children)
                {
                    if (sibling.IsChecked)
                    {
                        return;
                    }
                }
            }
            Parent.IsChecked = value;
            Parent.SetParentChecked(value);
        }

        /// <summary>
        /// 设置所有子孙节点的展开状态
        /// </summary>
        public void SetChildrenExpanded(bool value)
        {
            foreach (TreeModel child in Children)
            {
                child.IsExpanded = value;
                child.SetChildrenExpanded(value);
            }
        }

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
