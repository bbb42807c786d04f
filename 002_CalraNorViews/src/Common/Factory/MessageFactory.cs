/*
 * Stores a new message and fans it out to every user whose role is subscribed to its type. The
 * message row is inserted first. The code then collects the role ids linked to the message type,
 * finds the users in those roles, and looks the new message's id up again by its generated number.
 * It finishes with one batch insert of unread message-user rows. The two public methods only
 * supply the current timestamp and, for simple messages, a built title. Any exception is logged
 * and not rethrown.
 */
using CalraNor.Common.Log;
using CalraNor.Views.Common.Beans;
using CalraNor.Views.Common.Constants;
using CalraNor.Views.Common.Types;
using CalraNor.Views.Tables.Dao;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraNor.Views.Common.Factory
{
    public class MessageFactory
    {
        /// <summary>
        /// 创建一条消息
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        /// <param name="type">类型</param>
        /// <param name="url">跳转地址</param>
        /// <param name="username">创建者</param>
        /// <param name="date">创建时间</param>
        private static void createMessage(string title, string content, string type, string url, string username, string date)
        {
            // Every failure inside is caught and logged. Callers get no return value or exception,
            // and rows inserted before the failure stay in place.
            try
            {
                Dictionary<string, ParamBean> map = new Dictionary<string, ParamBean>();
                // 编号
                string mNumber = "M" + DateTime.Now.ToString("yyyyMMddHHmmss") + new Random().Next(1000, 9999).ToString();
                // The number is "M", then the time as yyyyMMddHHmmss (14 digits), then a random
                // value from 1000 to 9998, since Next's upper bound is exclusive. It is the only
                // handle used later to find this row's id.
                map.Add("mes_number", new ParamBean(mNumber));
                map.Add("mes_title", new ParamBean(title));
                map.Add("mes_content", new ParamBean(content));
                map.Add("mes_type", new ParamBean(type));
                map.Add("mes_url", new ParamBean(url));
                map.Add("creator", new ParamBean(username));
                // Both timestamps get the same caller-supplied date and are typed as dates, not
                // the default string type.
                map.Add("create_time", new ParamBean(date, ParamTypes.TYPE_DATE));
                map.Add("modify_time", new ParamBean(date, ParamTypes.TYPE_DATE));
                int rows = DaoMessage.Instance.AddNewDataInfo(map);
                // Recipients are resolved only when the insert reports at least one affected row.
                if (rows > 0)
                {
                    Dictionary<string, ParamBean> condition = new Dictionary<string, ParamBean>();                   
                    // 消息类型获取角色（管理员角色可以直接接受所有类型）
                    condition.Add("type_id", new ParamBean(type));
                    var roleMsgTypeList = DaoRoleMessageType.Instance.GetAllData(condition, null, null, null, null, false);
                    // A null role list, or one with no role ids, ends the method with the message
                    // stored and no recipient rows.
                    if (roleMsgTypeList == null)
                    {
                        return;                        
                    }
                    List<string> roleids = new List<string>();
                    foreach (var item in roleMsgTypeList)
                    {
                        // A row without role_id makes the indexer throw, and the catch below logs
                        // it.
                        roleids.Add(item["role_id"].ToString());
                    }
                    if (roleids.Count < 1)
                    {
                        return;
                    }
                    // 角色转用户
                    condition.Clear();
                    // All role ids go in one list-typed parameter, so a single query returns users
                    // for every matching role.
                    condition.Add("role_id", new ParamBean(roleids, ParamTypes.TYPE_LIST));
                    var roleList = DaoRoleUser.Instance.GetAllData(condition, null, null, null, null, false);
                    if (roleList == null || roleList.Count <1)
                    {
                        return;
                    }
                    // 查询消息对象ID
                    condition.Clear();
                    condition.Add("mes_number", new ParamBean(mNumber));
                    // The lookup uses the generated number because the insert call returns only a
                    // row count, not the new id.
                    var mList = DaoMessage.Instance.GetAllData(condition, null, null, null, null, false);
                    var mInfo = new List<Dictionary<string, ParamBean>>();
                    // No de-duplication is done. A user in two matching roles appears twice in
                    // roleList and gets two rows.
                    foreach (var item in roleList)
                    {
                        Dictionary<string, ParamBean> messageUser = new Dictionary<string, ParamBean>();
                        messageUser.Add("user_id", new ParamBean(item["user_id"]));
                        // mList[0] must be the row just inserted. An empty result makes this index
                        // throw, and the catch logs it.
                        messageUser.Add("mes_id", new ParamBean(mList[0]["id"]));
                        messageUser.Add("mes_status", new ParamBean(TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD));
                        // Recipient rows take the current time as a plain string, not the date
                        // argument passed to createMessage.
                        messageUser.Add("create_time", new ParamBean(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                        mInfo.Add(messageUser);
                    }
                    // 保存数据
                    DaoMessageUser.Instance.BatchAddData(mInfo, 500, 1000);
                }              
            }
            catch (Exception e)
            {
                Logger.LogError("【Create message error】：",e.Message);
            }            
        }

        /// <summary>
        /// 创建一条默认消息
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="content">内容</param>
        /// <param name="type">类型</param>
        /// <param name="url">跳转地址</param>
        /// <param name="username">创建者</param>
        public static void createDefaultMessage(string title, string content, string type, string url, string username)
        {
            // Both stored timestamps come from the current time, formatted as yyyy-MM-dd HH:mm:ss.
            createMessage(title, content, type, url, username, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 创建简单消息
        /// </summary>
        /// <param name="username">操作人</param>
        /// <param name="content">操作内容</param>
        /// <param name="type">消息类型</param>
        /// <param name="url">跳转地址</param>
        public static void createSimpleMessage(string username, string content, string type, string url)
        {
            string date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // For user "admin" and content "登录", the title is "用户admin于" plus the date, a space,
            // and "登录". The message body is left empty.
            string title = "用户" + username + "于"+ date + " " + content;  
            createMessage(title, "", type, url, username, date);
        }
    }
}
