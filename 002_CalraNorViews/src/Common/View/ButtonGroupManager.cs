/*
 * Builds a form of labelled controls inside a given StackPanel: buttons, text boxes, dropdowns and
 * begin/end date-picker pairs. Each Create method builds its control, usually as a
 * caption-plus-control row. The row goes either straight into the container or into a named
 * GroupBox made on first use. Text boxes, dropdowns and date pickers are then cached by name. The
 * Set and Get methods find controls through those caches by that same name. They do nothing, or
 * return null, when the name is empty or was never created. SetGroupDirection affects only groups
 * created after it is called.
 */
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Panels.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalraNor.Views.Common.View
{
    /// <summary>
    /// 按钮组创建管理器
    /// 创建在StackPanel的子控件，默认排列方向为纵向排列。
    /// </summary>
    public class ButtonGroupManager
    {
        /// <summary>
        /// stackpanel容器，放在该容器下
        /// </summary>
        private StackPanel stackPanel;
        /// <summary>
        /// 用于管理分组信息
        /// </summary>
        private Dictionary<string, GroupBox> groups;
        /// <summary>
        /// 缓存Combox
        /// </summary>
        private Dictionary<string, PanelCombox> comboxs;
        /// <summary>
        /// 缓存文本框
        /// </summary>
        private Dictionary<string, TextBox> boxs;
        /// <summary>
        /// 缓存数据时间
        /// </summary>
        private Dictionary<string, PanelDataTime[]> datetimes;

        /// <summary>
        /// 分组的排列方向
        /// </summary>
        private Orientation orientation = Orientation.Vertical;

        /// <summary>
        /// 构造器
        /// </summary>
        public ButtonGroupManager(StackPanel stackPanel)
        {
            // A null container is rejected at once, because every created control is eventually
            // added to it.
            if (stackPanel == null)
            {
                throw new Exception("The StackPanel used to create the button group cannot be empty");
            }
            this.stackPanel = stackPanel;
            // All caches start empty. Names are added with Dictionary.Add, so a second text box,
            // dropdown or date picker with the same name throws.
            this.groups = new Dictionary<string, GroupBox>();
            this.comboxs = new Dictionary<string, PanelCombox>();
            this.boxs = new Dictionary<string, TextBox>();
            this.datetimes = new Dictionary<string, PanelDataTime[]>();
        }

        /// <summary>
        /// 设置分组的排列方式
        /// Vertical 纵向
        /// Horizontal  横向
        /// </summary>
        /// <param name="orientation">横向/纵向</param>
        public void SetGroupDirection(Orientation orientation)
        {
            // Only groups created later use the new direction, because CreateGroup reads this
            // field when it builds each group's inner StackPanel.
            this.orientation = orientation;
        }

        /// <summary>
        /// 创建分组
        /// 在stackpanel的容器中创建一个groupbox,group里面放一个同等方向的stackpanel
        /// </summary>
        /// <param name="name">分组名</param>
        /// <returns>groupbox分组对象</returns>
        private GroupBox CreateGroup(string name)
        {
            // The new group is registered but not yet placed. AddGroupToList adds it to the
            // container after putting the first control inside.
            GroupBox group = new GroupBox();
            group.Margin = new Thickness(5);
            group.Header = name;
            group.Content = new StackPanel
            {
                // 分组的排列方式
                Orientation = orientation
            };
            // Add would throw on a repeated name. AddGroupToList prevents that by calling
            // CreateGroup only for unknown names.
            this.groups.Add(name, group);
            return group;
        }

        /// <summary>
        /// 把控件添加到组里面去
        /// </summary>
        /// <param name="groupName">组的名字</param>
        /// <param name="ui">放置到组里面的某个控件</param>
        private void AddGroupToList(string groupName, UIElement ui)
        {
            // When Util.IsNull accepts the group name, the control is appended directly to the
            // container after any earlier children.
            if (Util.IsNull(groupName))
            {
                // 添加到全局里
                this.stackPanel.Children.Add(ui);
            }
            else
            {
                // Groups appear in the order they are first used. For example, a button for group
                // "A", then an ungrouped text box, then another button for "A" produce this
                // container order: group A holding both buttons, then the text box row.
                if (!this.groups.ContainsKey(groupName))
                {
                    // 分组是否存在，如果不存在，则创建一个新组
                    GroupBox group = CreateGroup(groupName);
                    StackPanel contentPanel = group.Content as StackPanel;
                    contentPanel.Children.Add(ui);
                    this.stackPanel.Children.Add(group);
                }
                else
                {
                    GroupBox group = this.groups[groupName];
                    StackPanel contentPanel = group.Content as StackPanel;
                    contentPanel.Children.Add(ui);
                }
            }
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="name">组件名</param>
        /// <param name="value">按钮显示的文本值</param>
        /// <param name="handler">按钮的点击事件处理器函数</param>
        /// <param name="groupName">按钮组件所在的分组</param>
        /// <returns>返回创建对象</returns>
        public Button CreateButton(string name, string value, RoutedEventHandler handler, string groupName)
        {
            // Without a name or caption nothing is built and null is returned, so callers must
            // check the result.
            if (Util.IsNull(name) || Util.IsNull(value))
            {
                return null;
            }
            Button button = new Button();
            button.Margin = new Thickness(5);
            button.Padding = new Thickness(10, 8, 10, 8);
            button.Content = value;
            // Buttons are not cached, so no Set or Get method here can reach them, and callers
            // keep the returned reference. WPF accepts only identifier-like values for Name and
            // throws on others.
            button.Name = name;
            if (handler != null)
            {
                // With a null handler the button is created without a Click handler.
                button.Click += handler;
            }
            AddGroupToList(groupName, button);
            return button;
        }

        /// <summary>
        /// 创建文本框+注解
        /// </summary>
        /// <param name="name">组件名</param>
        /// <param name="value">文本框前面的显示的文本值（注解）</param>
        /// <param name="width">文本框的宽度</param>
        /// <param name="groupName">文本框组件所在的分组</param>
        /// <returns>返回创建对象</returns>
        public TextBox CreateTextBox(string name, string value, double width, string groupName)
        {
            if (Util.IsNull(name) || Util.IsNull(value))
            {
                return null;
            }
            // The caption and input sit side by side in a horizontal row. That row, not the bare
            // TextBox, is what goes into the group or container.
            StackPanel contentPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(5)
            };
            TextBlock block = new TextBlock
            {
                Text = value,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Green,
                FontSize = 14
            };
            TextBox textBox = new TextBox
            {
                Name = name,
                Height = 30,
                Width = width
            };
            contentPanel.Children.Add(block);
            contentPanel.Children.Add(textBox);
            AddGroupToList(groupName, contentPanel);
            // Caching happens after placement, so a duplicate name throws only after its row is
            // already in the layout.
            this.boxs.Add(name, textBox);
            return textBox;
        }

        /// <summary>
        /// 创建combobox
        /// </summary>
        /// <param name="name">创建的组件名称</param>
        /// <param name="value">组件前面的文本值（注解）</param>
        /// <param name="groupName">组件所在的分组名</param>
        /// <param name="list">combox列表数据</param>
        /// <param name="selected">默认选择的索引下标</param>
        /// <param name="handler">组件选择切换的处理事件</param>
        /// <returns>返回创建组件</returns>
        public PanelCombox CreateCombobox(string name, string value, string groupName,
            Dictionary<string, ComboxItemBean> list, int selected, SelectionChangedEventHandler handler)
        {
            if (Util.IsNull(name) || Util.IsNull(value))
            {
                return null;
            }
            StackPanel contentPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(5)
            };
            // 注释
            TextBlock block = new TextBlock
            {
                Text = value,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Green,
                FontSize = 14
            };
            // 下拉框
            PanelCombox panelCombox = new PanelCombox()
            {
                Name = name,
                Height = 30
            };
            // 加载list数据，并更新选择key
            panelCombox.InitComBoBox(list, 0);
            // 加载事件处理方法
            panelCombox.RegisterSelectedHandler(handler);
            // 设置索引
            panelCombox.SetValue(selected);
            // The list is loaded with 0, and the handler is registered before SetValue(selected)
            // applies the requested index. The final selection therefore comes from selected.
            contentPanel.Children.Add(block);
            contentPanel.Children.Add(panelCombox);
            // 添加到分组列表里
            AddGroupToList(groupName, contentPanel);
            // 加入缓存以供更新
            this.comboxs.Add(name, panelCombox);
            // The name used here is the key later passed to SetComboboxSelected,
            // GetComboboxSelected and RefreshCombox.
            return panelCombox;
        }

        /// <summary>
        /// 创建时间选择
        /// </summary>
        /// <param name="name">组件唯一名称</param>
        /// <param name="value">组件前面的注解文本</param>
        /// <param name="width">组件的宽度</param>
        /// <param name="groupName">分组名称</param>
        /// <returns>返回创建结果</returns>
        public PanelDataTime[] CreateDataTime(string name, string value, double width, string groupName)
        {
            if (Util.IsNull(name) || Util.IsNull(value))
            {
                return null;
            }
            StackPanel contentPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(5)
            };
            // 注释
            TextBlock block = new TextBlock
            {
                Text = value,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = Brushes.Green,
                FontSize = 14
            };
            // The two pickers stack inside a DockPanel, with begin docked top and end docked
            // bottom. The end picker has a 5-pixel top margin. For name "Date" the pickers are
            // named "BeginDate" and "EndDate".
            DockPanel dockPanel = new DockPanel();
            // 开始时间
            PanelDataTime beginPicker = new PanelDataTime
            {
                Name = $"Begin{name}"
            };
            //结束时间
            PanelDataTime endPicker = new PanelDataTime
            {
                Name = $"End{name}",
                Margin = new Thickness(0, 5, 0, 0)
            };
            // The end picker's time is set to 23:59:59, so a range reaches the last second of its
            // end day. The begin picker keeps its own default time.
            endPicker.SetTime(23, 59, 59);
            // 停靠布局
            DockPanel.SetDock(beginPicker, Dock.Top);
            DockPanel.SetDock(endPicker, Dock.Bottom);
            // 加入时间
            dockPanel.Children.Add(beginPicker);
            dockPanel.Children.Add(endPicker);
            // 停靠布局
            DockPanel.SetDock(block, Dock.Top);
            DockPanel.SetDock(dockPanel, Dock.Bottom);
            // 加入内容
            contentPanel.Children.Add(block);
            contentPanel.Children.Add(dockPanel);
            // 添加到分组列表里
            AddGroupToList(groupName, contentPanel);

            // Index 0 is always the begin picker and index 1 the end picker. SetDateTime and
            // GetDateTime depend on that order.
            PanelDataTime[] pickers = new PanelDataTime[] { beginPicker, endPicker };
            // 加入缓存以供更新
            this.datetimes.Add(name, pickers);
            return pickers;
        }

        /// <summary>
        /// 设置文本输入框的文本值
        /// </summary>
        /// <param name="key">文本输入的名称</param>
        /// <param name="value">文本输入的文本值</param>
        public void SetTextBoxValue(string key, string value)
        {
            // Each guard returns silently. An empty or unknown key, a null cached entry, or a null
            // value leaves the text unchanged, while an empty string still clears it.
            if (Util.IsNull(key))
            {
                return;
            }
            if (!this.boxs.ContainsKey(key))
            {
                return;
            }
            if (this.boxs[key] == null)
            {
                return;
            }
            if (value == null)
            {
                return;
            }
            this.boxs[key].Text = value;
        }


        /// <summary>
        /// 获取文本文本值
        /// </summary>
        /// <param name="key">文本输入名称</param>
        /// <returns>返回文本框的值</returns>
        public string GetTextBoxValue(string key)
        {
            // Null means the key is empty or unknown. An existing but empty box returns its empty
            // Text instead.
            if (Util.IsNull(key))
            {
                return null;
            }
            if (!this.boxs.ContainsKey(key))
            {
                return null;
            }
            if (this.boxs[key] == null)
            {
                return null;
            }
            return this.boxs[key].Text;
        }

        /// <summary>
        /// 设置开始和结束时间
        /// </summary>
        /// <param name="key">组件名</param>
        /// <param name="beginTime">开始时间字符串(yyyy-mm-dd)</param>
        /// <param name="endTime">结束时间字符串(yyyy-mm-dd))</param>
        public void SetDateTime(string key, string beginTime, string endTime)
        {
            if (Util.IsNull(key))
            {
                return;
            }
            if (!this.datetimes.ContainsKey(key))
            {
                return;
            }
            if (this.datetimes[key] == null)
            {
                return;
            }
            var temp = this.datetimes[key];
            // Each bound is handled on its own. A bound that is empty or fails Util.IsDateSimple
            // is skipped, and that picker keeps its value, so passing only a begin string leaves
            // the end picker as it was.
            if (!Util.IsNull(beginTime) && Util.IsDateSimple(beginTime))
            {
                temp[0].SetDateTime(beginTime);
            }
            if (!Util.IsNull(endTime) && Util.IsDateSimple(endTime))
            {
                temp[1].SetDateTime(endTime);
            }
        }

        /// <summary>
        /// 获取开始和结束时间
        /// </summary>
        /// <param name="key">组件名</param>
        /// <returns>返回时间字符串：yyyy-mm-dd</returns>
        public string[] GetDateTime(string key)
        {
            if (Util.IsNull(key))
            {
                return null;
            }
            if (!this.datetimes.ContainsKey(key))
            {
                return null;
            }
            if (this.datetimes[key] == null)
            {
                return null;
            }
            var temp = this.datetimes[key];
            // The begin string comes first and the end string second, each as
            // PanelDataTime.GetDateTime formats it.
            return new string[] {
                temp[0].GetDateTime(),
                temp[1].GetDateTime()
             };
        }

        /// <summary>
        /// 设置下拉框选择
        /// </summary>
        /// <param name="key">下拉框管理器缓存的key</param>
        /// <param name="selectId">下拉框Combo数据中的key值</param>
        public void SetComboboxSelected(string key, string selectId)
        {
            if (Util.IsNull(key))
            {
                return;
            }
            if (!this.comboxs.ContainsKey(key))
            {
                return;
            }
            if (this.comboxs[key] == null)
            {
                return;
            }
            // This passes an item key string, whereas CreateCombobox chose the initial selection
            // by integer index.
            this.comboxs[key].SetValue(selectId);
        }

        /// <summary>
        /// 获取下拉框选择
        /// </summary>
        /// <param name="key">下拉框管理器的key值</param>
        /// <returns>返回Combo数据中的key值字符串</returns>
        public string GetComboboxSelected(string key)
        {
            if (Util.IsNull(key))
            {
                return null;
            }
            if (!this.comboxs.ContainsKey(key))
            {
                return null;
            }
            if (this.comboxs[key] == null)
            {
                return null;
            }
            // A null return here only means the name is empty or was never created through
            // CreateCombobox.
            return this.comboxs[key].GetValue();
        }

        /// <summary>
        /// 刷新下拉框数据
        /// </summary>
        /// <param name="key">下拉框管理器的key值</param>
        /// <param name="list">下拉框数据</param>
        public void RefreshCombox(string key, Dictionary<string, ComboxItemBean> list)
        {
            if (Util.IsNull(key))
            {
                return;
            }
            if (!this.comboxs.ContainsKey(key))
            {
                return;
            }
            PanelCombox panelCombox = this.comboxs[key];
            if (panelCombox == null)
            {
                return;
            }
            // The new list is loaded with the same 0 argument used at creation. The earlier
            // selected index is not reapplied, and the handler is not registered again.
            panelCombox.InitComBoBox(list,0);
        }
    }
}
