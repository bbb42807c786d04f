/*
 * Keeps the logged-in user's info map and role, menu and action row lists for the session. It
 * derives plain menu-id and action-code lists from those rows. Each derived list is built on its
 * first request and cached. The menu or action rows must therefore be assigned before the first
 * Get call, because later assignments do not rebuild the cache. The login getters read fixed keys
 * from the info map.
 */
using System.Collections.Generic;

namespace CalraNor.Views.Common.Session
{
    public class SessionUser
    {
        private const string COLUMN_MENU_ID = "menu_id";
        private const string COLUMN_ACTION_CODE = "action_code";

        /// <summary>
        /// 当前用户信息
        /// </summary>
        private Dictionary<string, object> userInfo;
        public Dictionary<string, object> UserInfo
        {
            get 
            {
                return userInfo;
            }
        }
        
        /// <summary>
        /// 当前用户拥有的角色列表
        /// </summary>
        private List<Dictionary<string, object>> roleList;

        public List<Dictionary<string, object>> RoleList
        {
            get { return roleList; }
            set { roleList = value; }
        }

        /// <summary>
        /// 当前用户拥有的操作菜单列表
        /// </summary>
        private List<Dictionary<string, object>> menuList;

        public List<Dictionary<string, object>> MenuList
        {
            get { return menuList; }
            set { menuList = value; }
        }

        /// <summary>
        /// 当前用户拥有的操作功能列表
        /// </summary>
        private List<Dictionary<string, object>> actionCodeList;

        public List<Dictionary<string, object>> ActionCodeList
        {
            get { return actionCodeList; }
            set { actionCodeList = value; }
        }

        /// <summary>
        /// 当前用户可使用的菜单ID列表
        /// </summary>
        private List<string> menuIdList;

        /// <summary>
        /// If MenuList is still null on the first call, an empty list is cached and kept even after
        /// MenuList is assigned.
        /// </summary>
        public List<string> GetMenuIdList()
        {
            if (menuIdList == null)
            {
                menuIdList = new List<string>();
                if (this.menuList != null)
                {
                    foreach (Dictionary<string, object> map in menuList)
                    {
                        // Every menu row must contain menu_id, or the dictionary indexer throws.
                        this.menuIdList.Add(map[COLUMN_MENU_ID].ToString());
                    }
                }            
            }
            return menuIdList;
        }

        /// <summary>
        /// 当前用户可使用的操作功能ID列表
        /// </summary>
        private List<string> actionIdList;

        public List<string> GetActionIdList()
        {
            if (actionIdList == null)
            {
                actionIdList = new List<string>();
                if (this.actionCodeList != null)
                {
                    foreach (Dictionary<string, object> map in actionCodeList)
                    {
                        // Every action row must contain action_code, or the indexer throws. The
                        // same one-time caching as GetMenuIdList applies.
                        this.actionIdList.Add(map[COLUMN_ACTION_CODE].ToString());
                    }
                }            
            }
            return actionIdList;
        }

        /// <summary>
        /// 设置登陆用户的信息
        /// </summary>
        /// <param name="table">登陆用户的信息结果集</param>
        public void SetUserInfo(Dictionary<string,object> table)
        {
            // The map is stored by reference. The getters below throw if it is null or lacks their
            // key.
            userInfo = table;
        }

        public string GetLoginUserName()
        {
            return UserInfo["user_name"].ToString();
        }

        public string GetLoginUserNumber()
        {
            // Returns the user_id column, which differs from the id column that GetLoginUserId
            // returns.
            return UserInfo["user_id"].ToString();
        }

        public string GetLoginUserId()
        {
            return UserInfo["id"].ToString();
        }
    }
}
