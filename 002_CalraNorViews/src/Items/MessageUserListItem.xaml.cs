/*
 * Fills one message row from a dictionary: the type name, the creation time as formatted by
 * Util.DateToWeek, and the title, drawing the type in bold black when the status marks the message
 * unread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Constants;

namespace CalraNor.Views.Items
{
	/// <summary>
	/// Interaction logic for MessageUserListItem.xaml
	/// </summary>
	public partial class MessageUserListItem : UserControl
	{
		// 消息
		private Dictionary<string, object> row;
		public MessageUserListItem()
		{
			InitializeComponent();
		}
		//初始化数据
		public void InitData(Dictionary<string, object> row)
		{
			// GetItemData returns null until InitData has run; the row is kept as given.
			this.row = row;
			Load();
		}

		public Dictionary<string, object> GetItemData()
		{
			return row;
		}

		private void Load()
		{
			try
			{
				// Needs the keys create_time, type_name, mes_title and mes_status; a missing key,
				// a null value or an unparseable date lands in the catch, and any fields set
				// before it keep their values.
				DateTime time = Convert.ToDateTime(row["create_time"].ToString());
				TbItemType.Text = row["type_name"].ToString();
				TbItemTime.Text = Util.DateToWeek(time);
				TbItemTitle.Text = row["mes_title"].ToString();
				string status = row["mes_status"].ToString();
			   //是未读信息
			   if (status.Equals(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD))
				{
					TbItemType.FontWeight = FontWeights.Bold;
					TbItemType.Foreground = System.Windows.Media.Brushes.Black;
				}
			}
			catch (Exception e)
			{
				// Each failing row shows its own prompt, so a list with several bad rows raises
				// one dialog per failing row.
				DialogTools.ShowPromptDialog(LanguagesHelper.GetString("DataLoadFailed", "数据加载失败， 请尝试刷新之后重试"));
				Logger.LogError("【LoadMessageListItem】", e.Message);
			}
		}
	}
}
