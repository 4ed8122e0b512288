using System.Collections.Generic;

namespace DorsaTro.Common.Permissions
    {
    /// <summary>
    /// The names of all permissions a user can be given.
    /// </summary>
    public static class PermissionsList
        {
        /// <summary>
        /// This program defines no permission names of its own, so the list is empty.
        /// </summary>
        private static readonly string[] s_PermissionNames = new string[0];

        /// <summary>
        /// Returns a new list each call, so callers may change it.
        /// </summary>
        public static IList<string> FetchPermissionNames()
            {
            return new List<string>(s_PermissionNames);
            }
        } // end of class
    } // end of namespace
