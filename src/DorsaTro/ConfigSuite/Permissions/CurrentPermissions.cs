using System;
using System.Text;
using DorsaTro.Common.Permissions;
using DorsaTro.Common.Properties;

namespace DorsaTro.ConfigSuite.Permissions
{
    /// <summary>
    /// Summary description for CurrentPermissions.
    /// </summary>
    public static class CurrentPermissions
    {
        #region Public Methods

        /// <summary>
        /// Checks the permissions database to determine whether the user
        /// has the specified permission.
        /// </summary>
        /// <param name="permission">The permission value you want to check.</param>
        /// <returns><b>True</b> if the user has the specified permission, <b>false</b> otherwise.</returns>
        public static bool ContainsPermission(string permission)
        {
            // Disabling permissions grants everything, even with no user set; with permissions on
            // and no user, every check fails.
            return !EnablePermissions || (permissionsUser != null && permissionsUser.ContainsPermission(permission));
        }

        /// <summary>
        /// Checks the permissions database to determine whether the user
        /// has the specified permission.
        /// </summary>
        /// <param name="permissionString">The permission string you want to check.  This can include 
        /// logically OR'd groups separated by logically ANDED operators eg A,B&amp;A,B,C.</param>
        /// <returns><b>True</b> if the user has the specified permission, <b>false</b> otherwise.</returns>
        public static bool CheckPermissionRequired(string permissionString)
        {
            // Starts granted only when permissions are disabled; with them on and no user set, the
            // result stays false.
            bool permissionGranted = !EnablePermissions;

            if (!permissionGranted && permissionsUser != null)
            {
                bool allOfTheGroupsFound = true;

                // '&' splits the AND groups and ',' splits the OR options inside each, so "A,B&C"
                // needs (A or B) and C. Empty groups from "A&&B" or a trailing '&' are skipped, so
                // an empty string is granted.
                foreach (string groupForAnd in permissionString.Split('&'))
                {
                    if (string.IsNullOrEmpty(groupForAnd))
                        continue;

                    bool oneOfTheOptionsFound = false;
                    foreach (string groupForOr in groupForAnd.Split(','))
                    {
                        if (permissionsUser.ContainsPermission(groupForOr))
                        {
                            oneOfTheOptionsFound = true; ;
                            break;
                        }
                    }
                    // Stops at the first group with no matching option, since the result can no
                    // longer become true.
                    allOfTheGroupsFound &= oneOfTheOptionsFound;
                    if (!allOfTheGroupsFound)
                        break;
                }

                permissionGranted = allOfTheGroupsFound;
            }

            return permissionGranted;
        }

        /// <summary>
        /// Returns a human-readable description of the permission string passed in.
        /// </summary>
        /// <param name="permissionString">The permission string you want to check.  This can include 
        /// logically OR'd groups separated by logically ANDED operators.</param>
        /// <returns>Human readable permission string</returns>
        public static string Description(string permissionString)
        {
            StringBuilder fullPermission = new StringBuilder();
            if (!string.IsNullOrEmpty(permissionString))
            {
                bool isFirstAND = true;
                // Uses the same '&' and ',' split as CheckPermissionRequired, so "A,B&C" reads "(A
                // or B) and (C)". A null or empty string gives "".
                foreach (string groupForAnd in permissionString.Split('&'))
                {
                    if (string.IsNullOrEmpty(groupForAnd))
                        continue;

                    if (!isFirstAND)
                        fullPermission.Append(" and ");

                    isFirstAND = false;

                    bool isFirstOR = true;
                    fullPermission.Append("(");
                    foreach (string groupForOr in groupForAnd.Split(','))
                    {
                        if (!isFirstOR)
                            fullPermission.Append(" or ");

                        isFirstOR = false;
                        fullPermission.Append(groupForOr);

                    }
                    fullPermission.Append(")");
                }
            }
            return fullPermission.ToString();
        }

        /// <summary>
        /// Sets the user who will be the current user
        /// </summary>
        /// <param name="currentUser">User being set as current</param>
        public static void SetUser(User currentUser)
        {
            permissionsUser = currentUser;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns current user is Admin
        /// </summary>
        public static bool IsAdminUser
        {
            get
            {
                return permissionsUser != null && permissionsUser.IsAdminUser;
            }
        }

        /// <summary>
        ///Returns the current user's name.
        /// </summary>
        public static string Username
        {
            get
            {
                // With no user set, a resource text is returned in place of a name, so callers
                // never get null here.
                if (permissionsUser == null)
                    return Standard_Common_Resources.NoUserNamesCreated;
                else
                    return permissionsUser.UserName;
            }
        }

        #endregion

        #region Private Methods
        public static void TweakPermission(string permissionName, bool enable)
        {

        }


        private static User permissionsUser;

        /// <summary>
        /// If enabled, all permissions will return true
        /// </summary>
        public static bool EnablePermissions
        {
            get { return permissionsEnabled; }
            set { permissionsEnabled = value; }
        }


        /// <summary>
        /// Permissions are on by default, so checks need a user from SetUser until
        /// EnablePermissions is cleared.
        /// </summary>
        private static bool permissionsEnabled = true;
        #endregion
    }
}
