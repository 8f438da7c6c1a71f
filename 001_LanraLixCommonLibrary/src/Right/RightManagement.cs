/*
 * Keeps the signed-in user's rights in static state and answers right checks from it.
 * IsAdministrator and RevenueCenterRights are set from outside this class. CheckRight consults
 * them after GetRightName has cut a full right name down to the part that is compared with the
 * stored lists.
 */
#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace LanraLix.CommonLibrary.Right
{
    public class RightManagement
    {
        public readonly static Guid AdministratorUserId = new Guid("66F38C0F-74CB-427d-91C4-F4CABDEB921D");
        private static bool mblnAdministrator = false;
        /// <summary>
        /// Maps a revenue center id to the right names granted there; the setter replaces the whole
        /// dictionary.
        /// </summary>
        private static Dictionary<long, List<string>> mRevenueCenterRights = new Dictionary<long, List<string>>();

        public static bool IsAdministrator
        {
            get
            {
                return mblnAdministrator;
            }
            set
            {
                mblnAdministrator = value;
            }
        }

        public static Dictionary<long, List<string>> RevenueCenterRights
        {
            get
            {
                return mRevenueCenterRights;
            }
            set
            {
                mRevenueCenterRights = value;
            }

        }

        /// <summary>
        /// 检查特定收益中心是否拥有该权限
        /// </summary>
        /// <param name="rightName"></param>
        /// <param name="revenueCenterID"></param>
        /// <returns></returns>
        public static bool CheckRight(string rightName, long revenueCenterID)
        {
            // A null or empty right name means no right is needed, and an administrator passes
            // every check.
            if (string.IsNullOrEmpty(rightName))
                return true;


            if (IsAdministrator)
                return true;

            // For example, Reservation/Edit becomes Edit. An id of 0 means any revenue center, so
            // the right is granted if any list holds the name. Otherwise only the list for that id
            // counts, and an unknown id gives false.
            string name = GetRightName(rightName);

            //查询所有的收益中心,如果有任何收益中心含有该权限,则返回true
            if (revenueCenterID == 0)
            {
                foreach (long key in mRevenueCenterRights.Keys)
                {
                    if (mRevenueCenterRights[key].Contains(name))
                        return true;
                }
            }
            else
            {
                if (mRevenueCenterRights.ContainsKey(revenueCenterID))
                    if (mRevenueCenterRights[revenueCenterID].Contains(name))
                        return true;
            }

            return false;
        }

        public static string GetRightName(string fullRightName)
        {
            // Only the first '/' splits the name, so A/B/C yields B/C; a name without '/' is
            // returned as is.
            int index = fullRightName.IndexOf("/");
            if (index >= 0)
                return fullRightName.Substring(index + 1);
            else
                return fullRightName;
        }
    }
}
