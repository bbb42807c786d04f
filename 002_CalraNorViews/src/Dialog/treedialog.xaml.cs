/*
 * Shows a checkable tree built from dictionary data and returns the ids of checked nodes. SetData
 * turns each top-level dictionary into an expanded TreeModel, reading fields by the key names
 * passed in, and SetChildren recurses into child arrays. Assigning ItemsSourceData binds the
 * result to the TreeView. Clicking a checkbox focuses its row and cascades its state to
 * descendants and ancestors through TreeModel. Context-menu handlers check, uncheck, expand or
 * collapse whole subtrees, and GetAllCheckIds collects the id of every node whose IsChecked is
 * true.
 */
using Newtonsoft.Json.Linq;
using CalraNor.Views.Common;
using CalraNor.Views.Dialog;
using CalraNor.Views.Items;
using CalraNor.Views.Panels.ControlTool;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CalraNor.Views.Dialog
{
    /// <summary>
    /// TreeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TreeDialog : UserControl
    {
        /// <summary>
        /// Root nodes; ItemsSourceData assigns this field and the TreeView's ItemsSource together.
        /// </summary>
        private IList<TreeModel> _itemsSourceData;
        public IList<TreeModel> ItemsSourceData
        {
            get => _itemsSourceData;
            set
            {
                _itemsSourceData = value;
                //树控件的绑定
                tvZsmTree.ItemsSource = _itemsSourceData;

            }
        }
        //将选中的子节点的选中状态设置成TRUE
        public int SetCheckedById(string id, IList<TreeModel> treeList)
        {
            // Depth-first search that tests a node before its children. The first match is checked
            // and ends the search with 1, so only one node changes if ids repeat. A result of 0
            // means no match in this subtree.
            foreach (TreeModel dr in treeList)
            {
                if (dr.Id.Equals(id))
                {
                    dr.IsChecked = true;
                    return 1;
                }

                if (SetCheckedById(id, dr.Children) == 1)
                {
                    return 1;
                }
            }
            return 0;
        }

        //将选中的子节点的选中状态设置成TRUE
        public int SetCheckedById(string id)
        {
            // Same search from the bound roots; the foreach throws if SetData has not yet assigned
            // ItemsSourceData, because the list is then null.
            foreach (TreeModel dr in ItemsSourceData)
            {
                if (dr.Id.Equals(id))
                {
                    dr.IsChecked = true;
                    return 1;
                }

                if (SetCheckedById(id, dr.Children) == 1)
                {
                    return 1;
                }
            }
            return 0;
        }

        public IList<TreeModel> CheckedItemsIgnoreRelation()
        {

            return GetCheckedItemsIgnoreRelation(_itemsSourceData);
        }

        //获取所有选中
        private IList<TreeModel> GetCheckedItemsIgnoreRelation(IList<TreeModel> list)
        {
            // Pre-order collection: a node comes before its checked descendants, so root R checked
            // with checked child C gives [R, C], even when R's other children are unchecked.
            IList<TreeModel> checkedList = new List<TreeModel>();

            foreach (TreeModel dr in list)
            {
                if (dr.IsChecked)
                {
                    checkedList.Add(dr);
                }
                foreach (TreeModel dr1 in GetCheckedItemsIgnoreRelation(dr.Children))
                {
                    checkedList.Add(dr1);
                }
            }

            return checkedList;
        }



        public TreeDialog()
        {
            InitializeComponent();
            tvZsmTree.Background = StyleManage.Instance.GetBackgroundImage();
        }

        private void menuSelectAllChild_Click(object sender, RoutedEventArgs e)
        {
            // Right-clicking a row focuses it, which makes it SelectedItem, so this acts on the
            // node under the context menu.
            if (this.tvZsmTree.SelectedItem != null)
            {
                TreeModel tm = (TreeModel)this.tvZsmTree.SelectedItem;
                tm.IsChecked = true;
                tm.SetChildrenChecked(true);
            }
        }

        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            // The cast assumes ItemsSource holds only TreeModel items; SetChildrenExpanded carries
            // the state below each root.
            foreach (TreeModel dr in this.tvZsmTree.ItemsSource)
            {
                dr.IsExpanded = true;
                dr.SetChildrenExpanded(true);
            }
        }

        private void menuUnExpandAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (TreeModel dr in this.tvZsmTree.ItemsSource)
            {
                dr.IsExpanded = false;
                dr.SetChildrenExpanded(false);
            }
        }

        private void menuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (TreeModel dr in this.tvZsmTree.ItemsSource)
            {
                dr.IsChecked = true;
                dr.SetChildrenChecked(true);
            }
        }

        private void menuUnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (TreeModel dr in this.tvZsmTree.ItemsSource)
            {
                dr.IsChecked = false;
                dr.SetChildrenChecked(false);
            }
        }

        /// <summary>
        /// 右键选中
        /// </summary>
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                // Focusing the TreeViewItem selects it, so the context-menu commands that follow
                // act on the clicked node.
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact type only, so subclasses of T are not found; returns null if the
            // top of the visual tree is reached with no match.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        //选中check
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                // Focus must come first: it selects this row, and eachCheckedNode reads the new
                // state from SelectedItem.
                treeViewItem.Focus();

                eachCheckedNode();

                e.Handled = true;
            }
        }

        //选择上级和下级
        private void eachCheckedNode()
        {
            if (this.tvZsmTree.SelectedItem != null)
            {
                TreeModel tm = (TreeModel)this.tvZsmTree.SelectedItem;
                // Pushes the node's state down to its children and then up to its parents; the
                // rules for each direction are in TreeModel.
                tm.SetChildrenChecked(tm.IsChecked);
                tm.SetParentChecked(tm.IsChecked);

            }
        }

        //填充树
        private void SetChildren(String id, String name, String children, String check, TreeModel tree, List<Dictionary<String, object>> menuList)
        {

            // Builds one child TreeModel per dictionary, links it to its parent in both
            // directions, and recurses into its children array.
            foreach (Dictionary<string, object> item in menuList)
            {
                TreeModel treeTemp = new TreeModel();
                // Indexing throws KeyNotFoundException if a dictionary lacks the id or name key,
                // and ToString throws if the value is null.
                treeTemp.Id = item[id].ToString();
                treeTemp.Name = item[name].ToString();
                treeTemp.Parent = tree;
                tree.Children.Add(treeTemp);

                //是否选中
                if (item.ContainsKey(check) && item[check] != null)
                {
                    // The cast throws unless the value is a boxed bool. A checked node also marks
                    // its ancestors through SetParentChecked, but an unchecked one leaves them
                    // unchanged.
                    bool chk = (bool)item[check];
                    treeTemp.IsChecked = chk;

                    if (chk)
                    {
                        treeTemp.SetParentChecked(chk);
                    }
                }

                //存在子节点
                if (item.ContainsKey(children) && item[children] != null)
                {
                    // Json.NET leaves nested arrays as JArray inside object-valued dictionaries.
                    // Any other type shows a prompt, and the return skips the remaining siblings
                    // at this level only; the caller's loop continues.
                    JArray ar = item[children] as JArray;
                    if (ar == null)
                    {
                        DialogTools.ShowPromptDialog("数据解析失败");
                        return;
                    }
                    List<Dictionary<string, object>> childrenItems = ar.ToObject<List<Dictionary<string, object>>>();

                    SetChildren(id, name, children, check, treeTemp, childrenItems);
                }

            }
        }
        /// <summary>
        /// 返回所有选中的ID列表
        /// </summary>
        /// <returns></returns>
        public String[] GetAllCheckIds()
        {
            // Ids keep the pre-order of GetCheckedItemsIgnoreRelation, and a parent and its child
            // both appear when both are checked.
            List<String> ids = new List<string>();
            IList<TreeModel> data = CheckedItemsIgnoreRelation();
            foreach (TreeModel item in data)
            {
                ids.Add(item.Id);
            }
            return ids.ToArray();
        }

        /// <summary>
        /// 设置数据，将数值类的集合转化为UI 集合 需要根据ID Name Children Check获取对应字段并转化为集合
        /// </summary>
        /// <param name="id">系统中的ID字段</param>
        /// <param name="name">系统中的name字段</param>
        /// <param name="children">系统中Children字段</param>
        /// <param name="check">系统中check字段</param>
        /// <param name="menuList">集合数据</param>
        public void SetData(String id, String name, String children, String check, List<Dictionary<String, object>> menuList)
        {

            // A null list leaves whatever tree was bound before in place.
            if (menuList == null)
            {
                return;
            }

            IList<TreeModel> treeData = new List<TreeModel>();

            //转化成树
            foreach (Dictionary<string, object> item in menuList)
            {
                TreeModel tree = new TreeModel();
                tree.Id = item[id].ToString();
                tree.Name = item[name].ToString();

                // Only roots start expanded; nodes built by SetChildren keep TreeModel's default.
                tree.IsExpanded = true;

                //存在子节点
                if (item.ContainsKey(children) && item[children] != null)
                {
                    JArray ar = item[children] as JArray;
                    if (ar == null)
                    {
                        DialogTools.ShowPromptDialog("数据解析失败");
                        // The return comes before ItemsSourceData is assigned, so on bad data the
                        // earlier tree stays bound and the partial one is dropped.
                        return;
                    }
                    List<Dictionary<string, object>> childrenItems = ar.ToObject<List<Dictionary<string, object>>>();

                    SetChildren(id, name, children, check, tree, childrenItems);
                }

                treeData.Add(tree);
            }

            // Binding happens once, after the whole tree is built, through the property setter.
            ItemsSourceData = treeData;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes this dialog through the main window's dialog stack; nothing happens if no
            // main window is registered.
            if (RenbeviaParams.Instance.AppMainWindow != null)
            {
                RenbeviaParams.Instance.AppMainWindow.CloseDialogByStack();
            }
        }
    }
}
