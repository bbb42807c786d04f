/*
 * Builds a workspace area that an injected BaseMainHomeManage fills with controls.
 * SetMainHomeManage stores the manager and runs Init, which empties the workspaces and passes this
 * control to mainHome.Init so the manager can add buttons and labelled text boxes through the
 * public Add methods. Controls given a group name go into a titled GroupBox in WorkSpaceOne that
 * is made on first use. A PanelSearch is placed in WorkSpaceTwo when the control loads.
 */
using CalraNor.Views.Common;
using CalraNor.Views.Panels.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelMain.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMain : UserControl
    {
        public const string PANEL_NAME = "MainHome";

        /// <summary>
        /// Set by SetMainHomeManage; Init dereferences it, so Init must not run before a manager is
        /// supplied.
        /// </summary>
        private BaseMainHomeManage mainHome;
        /// <summary>
        /// Made on the first Loaded event and reused after that, so each later load puts back the
        /// same PanelSearch instance.
        /// </summary>
        private PanelSearch search;

        /// <summary>
        /// Maps a group name to its GroupBox in WorkSpaceOne, so controls added later under the
        /// same name land in the same box.
        /// </summary>
        private Dictionary<string, GroupBox> groups;

        public PanelMain()
        {
            InitializeComponent();
            groups = new Dictionary<string, GroupBox>();
        }

        public void SetMainHomeManage(BaseMainHomeManage home)
        {
            mainHome = home;
            Init();
        }

        private GroupBox CreateGroup(string name)
        {
            GroupBox group = new GroupBox();
            group.Margin = new Thickness(5);
            group.Header = name;
            group.Content = new StackPanel();
            // Dictionary.Add throws on a repeated name; AddGroupToWorkSpace calls this only after
            // ContainsKey reports the name absent.
            groups.Add(name, group);
            return group;
        }

        private void AddGroupToWorkSpace(string groupName, UIElement ui)
        {
            // A group name that Util.IsNull flags puts the element straight into WorkSpaceOne with
            // no GroupBox.
            if (CalraNor.Common.Utils.Util.IsNull(groupName))
                WorkSpaceOne.Children.Add(ui);
            else
            {
                // Boxes are appended when their name is first used, so adding to "A", then "B",
                // then "A" again gives two boxes, with the third control under A.
                if (!groups.ContainsKey(groupName))
                {
                    GroupBox group = CreateGroup(groupName);
                    StackPanel panel = group.Content as StackPanel;
                    panel.Children.Add(ui);
                    WorkSpaceOne.Children.Add(group);
                }
                else
                {
                    GroupBox group = groups[groupName];
                    StackPanel panel = group.Content as StackPanel;
                    panel.Children.Add(ui);
                }
            }
        }

        public Button AddButtonToWorkSpace(string name, string value, RoutedEventHandler handler, string groupName)
        {
            // A missing name or caption adds nothing and returns null, so callers must check the
            // result.
            if (CalraNor.Common.Utils.Util.IsNull(name) || CalraNor.Common.Utils.Util.IsNull(value))
                return null;
            Button btn = new Button {
                Margin = new Thickness(5),
                Padding = new Thickness(10, 8, 10, 8),
                Content = value,
                Name = name };
            if (handler != null)
                btn.Click += handler;
            AddGroupToWorkSpace(groupName, btn);
            return btn;
        }

        public TextBox AddTextBoxToWorkSpace(string name, string value, double width, string groupName)
        {
            if (CalraNor.Common.Utils.Util.IsNull(name) || CalraNor.Common.Utils.Util.IsNull(value))
                return null;
            // The caption and the TextBox sit side by side in this horizontal panel, and the panel
            // is what goes into the group, though only the TextBox is returned.
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(5) };
            TextBlock txtValue = new TextBlock { Text = value,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = System.Windows.Media.Brushes.Green,
                FontSize = 14 };
            TextBox txtBox = new TextBox {
                Name = name,
                Height = 30,
                Width = width };
            panel.Children.Add(txtValue);
                panel.Children.Add(txtBox);
            AddGroupToWorkSpace(groupName, panel);
            return txtBox;
        }

        public PanelSearch GetSearchBox()
        {
            return search;
        }

        public void Init()
        {
            WorkSpaceOne.Children.Clear();
            // The group boxes left WorkSpaceOne with the clear, so they are made again on first use.
            groups.Clear();
            // This also removes the search panel, which comes back only when the Loaded event adds
            // it again.
            WorkSpaceTwo.Children.Clear();
            WorkSpaceThree.Children.Clear();
            mainHome.Init(this);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (search == null)
                search = new PanelSearch();

            // Clearing first keeps WorkSpaceTwo holding just the one search panel when Loaded
            // fires more than once.
            WorkSpaceTwo.Children.Clear();
            WorkSpaceTwo.Children.Add(search);
        }

        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (mainHome == null)
                return;

            if (e.Key == Key.Return)
            {
            }
        }
    }
}
