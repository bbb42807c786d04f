/*
 * Builds a list of clickable rows, each a DockPanel holding an icon and a bold TextBlock, and
 * keeps every row in a dictionary whose keys carry a "Menu" prefix, so callers can fetch a row
 * later by name. Rows turn light blue while the mouse is over them and white when it leaves.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalraNor.Common.Log;
using CalraNor.Views.Common;

namespace CalraNor.Views.Items
{
	/// <summary>
	/// Interaction logic for ExpanderItem.xaml
	/// </summary>
	public partial class ExpanderItem : UserControl
	{
		/// <summary>
		/// Write-only pass-through to ExItemHeader.
		/// </summary>
		public bool IsExpanded
		{
			set { ExItemHeader.IsExpanded = value; }
		}
		BrushConverter convert = new BrushConverter();
		private Dictionary<string, DockPanel> items;

        public ExpanderItem(bool isOpen)
		{
			InitializeComponent();
			items = new Dictionary<string, DockPanel>();
			ExItemHeader.IsExpanded = isOpen;
		}

		public DockPanel GetExpanderItem(string key)
		{
			// Keys are normalised the same way CreateItem stores them: "Home" and "MenuHome" both
			// look up "MenuHome", and an unknown key gives null.
			if (!key.StartsWith("Menu"))
			{
				key = "Menu" + key;
			}
			//获取不存在时返回(null);
			if (!items.ContainsKey(key))
			{
				return null;
			}
			return items[key];
		}

		/// <summary>
		/// 创建所需按钮子项
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public TextBlock CreateItem(string name, string value)
		{
			DockPanel panel = new DockPanel();
			panel.Margin = new Thickness(4, 2, 4, 2);
			Image image = new Image();

			try
			{
				// A failed icon load is logged and the row is still built, just without an image.
				image.Source = StyleManage.Instance.GetIconByName("expander_item.png");
			}
			catch (System.Exception ex)
			{
				Logger.LogError("CreateExpanderItem", "catch a exception:" + ex.Message);
			}
			image.Width = 12;
			image.Margin = new Thickness(9, 0, 0, 0);
			// name becomes the TextBlock's element Name, so it must be a valid WPF identifier. It
			// is also the dictionary key, stored with the "Menu" prefix that the lookup adds.
			TextBlock block = new TextBlock(){
			    Name=name,
			   Text=value
			};  
			block.FontSize=12;
			block.FontWeight=FontWeights.Bold;
			block.Width=150;
			block.Padding=new Thickness(4,4,4,4);
			block.Cursor=Cursors.Hand;
			panel.Children.Add(image);
			panel.Children.Add(block);
			panel.MouseEnter+=new MouseEventHandler(Text_MouseEnter);
			panel.MouseLeave+=new MouseEventHandler(Text_MouseLeave);
            DockPanel.SetDock(image, Dock.Left);   
			ItemList.Children.Add(panel);
			// A name already present, with or without the prefix, makes Add throw
			// ArgumentException after the panel is already in ItemList.
			items.Add(name.StartsWith("Menu") ? name : "Menu" + name, panel);
			return block;
		}
		private void Text_MouseEnter(object sender, MouseEventArgs e)
		{
	   	   DockPanel panel = sender as DockPanel;
	   	   if(panel == null){
	   	   	return;
	   	   }
	   	   // The hover colour is parsed from the hex string on every enter.
	   	   panel.Background =convert.ConvertFromString("#EAF2FF") as Brush;   
		}
        private void Text_MouseLeave(object sender, MouseEventArgs e)
        {
		   DockPanel panel = sender as DockPanel;
	   	   if(panel == null){
	   	   	return;
	   	   }
	   	   // Leaving always resets the row to white, not to any earlier background.
	   	   panel.Background =  Brushes.White;  
        }
    }
}
