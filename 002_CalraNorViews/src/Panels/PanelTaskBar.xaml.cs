/*
 * Manages the task bar list of open views. Each TaskListItem is shown in ListTask and indexed by
 * control name in map, and AddItem and RemoveItemByName change both together. Lookup, close and
 * show-type methods go through map, while the count and index access read ListTask directly. The
 * drag handlers let the user reorder the list by dropping the selected item at a slot computed
 * from the main window's recorded pointer height, and they tint the border while a drag is over
 * the list.
 */
using CalraNor.Common.Types;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;

namespace CalraNor.Views.Panels
{
    /// <summary>
    /// PanelTaskBar.xaml 的交互逻辑
    /// </summary>
    public partial class PanelTaskBar : UserControl
    {

        //主窗口
        private MainControl main;

        /// <summary>
        /// Name-to-item index, kept in step with ListTask.Items by AddItem and RemoveItemByName;
        /// reordering by drag does not touch it.
        /// </summary>
        Dictionary<string, TaskListItem> map = new Dictionary<string, TaskListItem>();
        Stack<TaskListItem> hiddenItemList = new Stack<TaskListItem>();
         
        public PanelTaskBar()
        {
            InitializeComponent();

            // main is taken in the constructor, so RenbeviaParams must already hold the main
            // window when this panel is built. ListTask_Drop reads list_item_position_top from it.
            main = RenbeviaParams.Instance.AppMainWindow;
 
        }

        /// <summary>
        /// 添加任务栏列表项
        /// </summary>
        /// <param name="controlName"></param>
        public void AddItem(string controlName, TaskListItem item)
        {
            // A null item is ignored, so neither the list nor map gets an entry.
            if (item == null)
            {
                return;
            }

            ListTask.Items.Add(item);
            // A controlName already in map makes Dictionary.Add throw here, after the item has
            // already been added to ListTask.
            map.Add(controlName, item);
        }

        /// <summary>
        /// 删除任务栏列表项
        /// </summary>
        /// <param name="itemName"></param>
        public void RemoveItemByName(string itemName)
        {
            //列表项名的不能为空
            if (itemName == null || itemName.Equals(""))
            {
                return;
            }
            // An unknown name makes map's indexer throw KeyNotFoundException before anything is
            // removed; it is logged, and both list and map stay unchanged.
            try
            {
                //删除列表项
                ListTask.Items.Remove(map[itemName]);
                map.Remove(itemName);
            }
            catch (Exception e)
            {
                Logger.LogError("[RemoveItemByName]", "catch a exception: " + e.Message);
            }

        }
        
        /// <summary>
        /// 获取任务栏项数
        /// </summary>
        /// <returns></returns>
        public int GetItemCount()
        {
            if (ListTask.Items != null &&  ListTask.Items.Count > 0)
            {
                return ListTask.Items.Count;
            }
            else
            {
                return 0;
            }
        }
 
        /// <summary>
        /// 获取任务栏指定项
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object GetItemById(int id)
        {
            // Only emptiness is checked; an id outside 0 to Count-1 throws from the indexer and is
            // not caught here.
            if (ListTask.Items != null && ListTask.Items.Count > 0)
            {
                return ListTask.Items[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置任务栏选中项
        /// </summary>
        /// <param name="nextItem"></param>
        public void SetSelectIndex(TaskListItem nextItem)
        {
            ListTask.SelectedItem = nextItem;
        }

        /// <summary>
        /// 关闭所有视图
        /// </summary>
        public void CloseAllItem()
        {
            // Keys are copied first so the loop does not enumerate map directly; a Dictionary
            // enumerator fails if closing an item removes entries during the loop.
            string[] keys = new List<string>(map.Keys).ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                map[keys[i]].CloseItem();
            }
        }

        /// <summary>
        /// 隐藏指定视图
        /// </summary>
        public void CloseItemByName(string key)
        {
            // Unknown keys are ignored.
            if (map.ContainsKey(key))
            {
                map[key].CloseItem();
            }
        }
 
        /// <summary>
        /// 获取指定项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TaskListItem GetItemByName(string key)
        {
            if (map.ContainsKey(key))
            {
                return map[key];
            }

            return null;
        }

        /// <summary>
        /// 设置面板模式
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="showType"></param>
        public void SetItemShowType(string itemName,string showType)
        {
            //不存在时
            if (!map.ContainsKey(itemName))
            {

                return;
            }
            map[itemName].ShowType = showType;
            // The comparison is case-sensitive. Only "window" gives the item's open entry the
            // OpenInPanel text, and any other value gives it the OpenInWindow text. A null
            // showType throws here, after ShowType has already been assigned.
            if (showType.Equals("window"))
            {
                map[itemName].ItemOpen.Header = LanguagesHelper.GetString("OpenInPanel","在面板打开");
            }
            else
            {
                map[itemName].ItemOpen.Header = LanguagesHelper.GetString("OpenInWindow", "在新窗口打开");
            }

        }

        /// <summary>
        /// 是否存在这个面板任务栏
        /// </summary>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public bool IsItemExit(string controlName)
        {
            if (map.ContainsKey(controlName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 列表项的排序，拖动位置改变时
        /// </summary>
        private void ListTask_Drop(object sender, DragEventArgs e)
        {
            // With no selection, item is null and reading ActualHeight throws. The catch restores
            // the grey border and logs.
            try
            {
                //获取放置位置高度
                double dropPosition = main.list_item_position_top - ListTask.TranslatePoint(new Point(0, 0), null).Y;
                //获取列表项
                TaskListItem item = ListTask.SelectedItem as TaskListItem;
                //获取列表项高度
                double itemHeight = item.ActualHeight;
                //计算位置
                double slotPosition = dropPosition / itemHeight;
                //计算下标
                int index = (int)(slotPosition + 0.5);
                // Worked example: list top at 100, pointer top at 170 and item height 30 give
                // dropPosition 70 and slot 2.33, then (int)(2.83) = 2, so the item is reinserted
                // at position 1. Adding 0.5 before truncating rounds to the nearest slot. Results
                // below 1, including negative ones, clamp to 1, and results past the end clamp to
                // Count, so index - 1 stays a valid insert position after the removal.
                if (index < 1)
                {
                    index = 1;
                }
                if (index >= ListTask.Items.Count)
                {
                    index = ListTask.Items.Count;
                }

                //判断拖拽组件是否为列表项组件
                IDataObject data = e.Data;
                // Reordering happens only when the dragged data carries a TaskListItem; otherwise
                // only the border colour is reset.
                if (data.GetDataPresent(typeof(TaskListItem)))
                {
                    //对调位置
                    ListTask.Items.Remove(item);
                    // Moves the selected item, not the dropped data object, to the computed slot.
                    ListTask.Items.Insert(index - 1, item);
                }

                ListTask.BorderBrush = Brushes.Gray;

            }
            catch (Exception ex)
            {
                ListTask.BorderBrush = Brushes.Gray;
                Logger.LogError("ListTask_Drop", "Catch an exception : " + ex.Message);
            }
        }

        //将列表项拖拽到指定范围时按下
        private void ListTask_DragOver(object sender, DragEventArgs e)
        {
            // Coral marks the list as a drop target while a drag hovers over it; Drop, its catch
            // and DragLeave set the border back to grey.
            ListTask.BorderBrush = Brushes.Coral;

            //判断拖拽组件是否为列表项组件
            if (!e.Data.GetDataPresent(typeof(TaskListItem)))
            {
                //"效果"设置为"无"，即不能放置
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        //将列表项拖拽到指定范围后离开
        private void ListTask_DragLeave(object sender, DragEventArgs e)
        {
            ListTask.BorderBrush = Brushes.Gray;
        }
    }
}
