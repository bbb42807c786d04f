/*
 * Shows the logged-in user's messages one page at a time. LoadData requests the page given by
 * currentPage and pageSize, keeps it in data, fills LbMessageList and shows the page's first row
 * in the detail fields. Each server call ends quietly on a null or empty response or a false
 * "successful" flag. Clicking an unread item marks it read on the server. noReadCount tracks that
 * change, is pushed to the main window's top menu, and is reset from the server after every load.
 * Buttons reload the page, move between pages, delete the shown message, or delete all messages.
 */
using CalraNor.Common.Log;
using CalraNor.Common.Utils;
using CalraNor.Views.Common;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Dialog.Type;
using CalraNor.Views.Items;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace CalraNor.Views.Panels.Controls
{
    /// <summary>
    /// PanelMessageUser.xaml 的交互逻辑
    /// </summary>
    public partial class PanelMessageUser : UserControl
    {
        public const string PANEL_NAME = "MessageUser";

        /// <summary>
        /// Created on the first read of Instance; the constructor is public, so other instances can
        /// exist beside it.
        /// </summary>
        private static PanelMessageUser instance;

        public static PanelMessageUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PanelMessageUser();
                }
                return instance;
            }
        }


        /// <summary>
        /// Sent to the server as given; pages count from 1, and the previous and next buttons keep
        /// currentPage between 1 and data.pageCount.
        /// </summary>
        private int pageSize = 10;
        private int currentPage = 1;

        /// <summary>
        /// Last page that parsed successfully. A later failed load returns before assigning, so it
        /// can hold the old page while the list has already been cleared.
        /// </summary>
        private PageBean data;

        /// <summary>
        /// Local copy of the server's unread total. It is decremented on each confirmed
        /// mark-as-read and overwritten by DoRefreshNoReadCount.
        /// </summary>
        private int noReadCount = 0;

        public PanelMessageUser()
        {
            InitializeComponent();
        }

        private void Init()
        {
            // LoadData and the count refresh both dereference User, so with no login nothing is
            // loaded and the list keeps its current items.
            if (RenbeviaParams.Instance.User == null)
                return;

            LoadData();
        }

        public void Refresh()
        {
            Init();
        }

        private void LoadData()
        {
            // Cleared before the request, so any early return below leaves an empty list.
            LbMessageList.Items.Clear();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("pageSize", pageSize);
            param.Add("currentPage", currentPage);
            param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.GET_USER_MESSAGE, param);
            if (result == null || result.Count < 1)
                return;

            // bool.Parse accepts only "True" or "False" in any letter case. Other text, or a
            // missing key, throws here uncaught.
            bool successful = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (!successful)
            {
                return;
            }

            // Converts the "data" entry into a PageBean whose pageData rows fill the list and
            // whose pageCount limits the next-page button.
            data = JsonUtil.CovertDataByObejct<PageBean>(result["data"]);
            if (data == null || data.pageData == null)
            {
                return;
            }
            LoadItem(data.pageData);
        }

        private void LoadItem(List<Dictionary<string, object>> table)
        {
            // Only the first row goes to the detail pane, so a page of three rows shows row 0 and
            // lists all three. An empty page leaves the pane as it was.
            bool first = true;
            foreach (Dictionary<string, object> row in table)
            {
                if (first)
                {
                    ShowMessageInfo(row);
                    first = false;
                }
                MessageUserListItem item = new MessageUserListItem();
                item.InitData(row);
                item.MouseLeftButtonDown += Item_MouseLeftButtonDown;
                LbMessageList.Items.Add(item);
            }
            // Each load ends with a separate request that resets the unread count.
            DoRefreshNoReadCount();
        }

        private void Item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler is attached only to MessageUserListItem instances in LoadItem, and the
            // null check covers any other sender.
            MessageUserListItem item = sender as MessageUserListItem;
            if (item == null)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageCantFound", "未发现此消息"));
                return;
            }

            Dictionary<string, object> row = item.GetItemData();
            ShowMessageInfo(row);
            // Only unread rows call the server. The row is set to read locally once the server
            // confirms, so a failed update is sent again on the next click.
            if (row["mes_status"].ToString().Equals(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD))
            {
                UpdateControlStatus(row, item);
            }
        }

        private void UpdateControlStatus(Dictionary<string, object> row, MessageUserListItem item)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("messageId", row["id"].ToString());
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.UPDATE_MESSAGE_STATUS, param);
            if (result == null || result.Count < 1)
                return;

            bool successful = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (!successful)
            {
                return;
            }

            // Updating the cached row makes later clicks on this item skip the server call, and
            // the styling shows it as read. For example, a count of 5 becomes 4 in the top menu.
            row["mes_status"] = TypeConstants.CONST_VALUE_MESSAGE_STATUS_READ;
            item.TbItemType.FontWeight = FontWeights.Normal;
            item.TbItemType.Foreground = Brushes.Gray;
            noReadCount -= 1;
            RenbeviaParams.Instance.AppMainWindow.MenuTop.UpdateNoReadMessageCount(noReadCount);
        }

        private void ShowMessageInfo(Dictionary<string, object> row)
        {
            if (row == null)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageLoadError", "数据加载失败， 请尝试刷新之后重试"));
                return;
            }
            // A missing key throws KeyNotFoundException and a null value throws on ToString. Both
            // land in the catch, and fields set before the failing key keep their new values.
            try
            {
                TbCreator.Text = row["creator"].ToString();
                TbMesType.Text = row["type_name"].ToString();
                TbMesTitle.Text = row["mes_title"].ToString();
                TbMesNumber.Text = row["mes_number"].ToString();
                TbCreateTime.Text = row["create_time"].ToString();
                TbMesId.Text = row["id"].ToString();
                SetContent(row["mes_content"].ToString(), Brushes.Black);
            }
            catch(Exception ex)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageLoadError", "数据加载失败， 请尝试刷新之后重试"));
                Logger.LogError("【LoadMessageInfo】", ex.Message);
            }
        }

        public void DoRefreshNoReadCount()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
            Dictionary<string, object> result = HttpRequest.Request(HttpUrl.GET_NO_READ_COUNT, param);
            if (result == null || result.Count < 1)
                return;

            bool successful = bool.Parse(result["successful"].ToString());
            string message = result["message"].ToString();
            if (!successful)
            {
                return;
            }

            string noRead = result["noRead"].ToString();
            // The count and the menu change only when noRead passes both checks. Otherwise the
            // previous value stays.
            if (Util.NotNull(noRead) && Util.IsNumber(noRead))
            {
                noReadCount = int.Parse(noRead);
                RenbeviaParams.Instance.AppMainWindow.MenuTop.UpdateNoReadMessageCount(noReadCount);
            }
        }

        private void SetContent(string text, SolidColorBrush brush)
        {
            // The message body is shown as one bold 18-point run, replacing whatever paragraphs
            // the box held.
            Run message = new Run(text);
            message.Foreground = brush;
            message.FontSize = 18;
            message.FontWeight = FontWeights.Bold;
            Paragraph Pagraph = new Paragraph();
            Pagraph.Inlines.Add(message);
            RtMesContent.Document.Blocks.Clear();
            RtMesContent.Document.Blocks.Add(Pagraph);
            RtMesContent.Padding = new Thickness(10, 30, 0, 0);
        }

        /// <summary>
        /// Empties only the detail pane; LbMessageList is left as it is.
        /// </summary>
        private void ClearData()
        {
            TbCreator.Text = "";
            TbMesType.Text = "";
            TbMesTitle.Text = "";
            TbMesNumber.Text = "";
            TbCreateTime.Text = "";
            TbMesId.Text = "";
            RtMesContent.Document.Blocks.Clear();
        }

        #region Event
        private void BtnRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the same page, because currentPage is not reset.
            Init();
        }

        private void BtnClearItems_Click(object sender, RoutedEventArgs e)
        {
            // The request runs only when the user confirms with OK.
            DialogResult result = DialogTools.ShowConfirmDialog(LanguagesHelper.GetString("MessageCleanPrompt", "提示:此操作将删除所有数据,确定清空?"), DialogTypes.OK_CACEL);
            if (result == DialogResult.OK)
            {
                try
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("userId", RenbeviaParams.Instance.User.GetLoginUserId());
                    Dictionary<string, object> response = HttpRequest.Request(HttpUrl.TRUNCATION_ALL_MESSAGE, param);
                    if (response == null || response.Count < 1)
                        return;

                    bool successful = bool.Parse(response["successful"].ToString());
                    string message = response["message"].ToString();
                    if (successful)
                    {
                        // Init runs first and may show a remaining row. ClearData then empties the
                        // pane, which LoadItem would leave untouched if no rows came back.
                        // currentPage is not reset.
                        Init();
                        ClearData();
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageCleanSuccess", "清空数据成功!"));
                    }
                    else
                    {
                        DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageOperationDatabaseError", "执行数据库操作发生错误!"));
                    }
                }
                catch (Exception er)
                {
                    DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageCleanError", "清空数据时发生错误。。。"));
                    Logger.LogError(null, "Catch an exception : " + er.Message);
                }
            }
        }

        private void BtnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // On page 1 nothing is requested and only a prompt is shown.
            if (currentPage > 1)
            {
                currentPage--;
                Init();
            }
            else
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageAlreadyFirst", "已经是第一页了。。。"));
            }
        }

        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Needs a loaded page. For example, with pageCount 3 and currentPage 3 it prompts
            // instead of requesting page 4.
            if (data != null && currentPage < data.pageCount)
            {
                currentPage++;
                Init();
            }
            else
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageAlreadyEnd", "已经是最后一页了。。。"));
            } 
        }

        private void BtnDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The id comes from the detail pane, so the message deleted is the one last shown,
                // not the selected list item.
                string id = this.TbMesId.Text;
                if (TbMesId == null || Util.IsNull(TbMesId.Text))
                    return;

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("messageId", id);
                Dictionary<string, object> result = HttpRequest.Request(HttpUrl.DELETE_MESSAGE_BY_ID, param);
                if (result == null || result.Count < 1)
                    return;

                bool successful = bool.Parse(result["successful"].ToString());
                string message = result["message"].ToString();
                if (successful)
                {
                    DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageDeleteSuccess", "删除id为【" + id + "】的项成功"));
                    Logger.LogDebug("DeleteItem", "【ServerView】： Successfully deleted item with id " + id);
                    // DoShowNextMessage reads the cached page from before the delete. Init then
                    // reloads, and a non-empty reload replaces the pane with its own first row.
                    DoShowNextMessage();
                    Init();
                }
                else
                {
                    DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageDeleteFailure", "删除id为【" + id + "】的项失败"));
                }
            }
            catch (Exception er)
            {
                DialogTools.ShowPromptDialog(LanguagesHelper.GetString("MessageDeleteError", "删除方法发生错误"));
                Logger.LogError("DeleteNewItem", "【ServerView】： Catch an exception : " + er.Message);
            }
        }

        private void DoShowNextMessage()
        {
            // With no cached rows the pane is emptied. Otherwise the cached page's first row is
            // shown.
            if (data == null || data.pageData == null || data.pageData.Count < 1)
            {
                ClearData();
                return;
            }
            else
            {
                Dictionary<string, object> row = data.pageData[0];
                ShowMessageInfo(row);
            }
        }
        #endregion
    }
}
