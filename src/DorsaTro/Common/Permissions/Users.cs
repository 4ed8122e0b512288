using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DorsaTro.Common.Permissions
    {
    /// <summary>
    /// A collection of users.
    /// </summary>
    public class Users
        {
        /// <summary>
        /// Keys are always the lower-cased user name, so every lookup and removal must lower-case
        /// the name first; names that differ only in case cannot both be kept.
        /// </summary>
        private Dictionary<string, User> m_Users = new Dictionary<string, User>();

        #region Constructors

        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public Users()
            {

            }

        /// <summary>
        /// Imports all users from a stream.
        /// </summary>
        /// <param name="inputStream"></param>
        internal Users(Stream inputStream)
            {
            this.m_Users = new Dictionary<string, User>();

            // The stream is read from its start whatever position the caller left it at.
            inputStream.Position = 0;

            StreamReader reader = new StreamReader(inputStream, Encoding.Unicode);

            // The first line holds only the admin password hash as a Guid; an empty first line
            // means no admin user is restored. A non-Guid first line throws a FormatException.
            string firstLine = reader.ReadLine();
            if ( !string.IsNullOrEmpty(firstLine) )
                {
                 // This is for backwards compatibility
                Guid passwordHash = new Guid(firstLine);
                User admin = new User(Users.c_AdminUserName, passwordHash, true, new List<string>() );
                this.Add(admin);
                }

            string userData;
            // Reading stops at the first empty line or at end of stream, so any user lines after a
            // blank line are ignored.
            while ( !string.IsNullOrEmpty(userData = reader.ReadLine()) )
                {
                // A repeated user name, including one matching the admin, makes Add throw an
                // ArgumentException.
                User user = User.FromFileHeader(userData);
                // Lines that User.FromFileHeader cannot turn into a user are skipped instead of
                // failing the whole load.
                if ( user != null )
                    this.Add(user);
                }
            }

        /// <summary>
        /// Creates a default user.
        /// </summary>
        /// <returns></returns>
        internal static Users Default()
            {
            Users results = new Users();
            results.Add(new User(Users.c_AdminUserName, true, new List<string>()));
            return results;
            }

        /// <summary>
        /// Saves the user file to a stream.
        /// </summary>
        /// <returns></returns>
        internal Stream Save()
            {
            // The returned stream is left positioned at its end; the reading constructor resets
            // Position to 0 itself.
            MemoryStream resultStream = new MemoryStream();
            StreamWriter writer = new StreamWriter(resultStream, Encoding.Unicode);

            // This is to maintain backwards compatibility
            if ( this.UserExists(Users.c_AdminUserName) )
                writer.WriteLine( this.m_Users[Users.c_AdminUserName.ToLower()].PasswordHash.ToString() );
            else
                writer.WriteLine(StringDecoder.Decode(""));

            // The admin is written only as the first line above, so it is skipped here to avoid a
            // duplicate key on reload.
            foreach ( User user in this.m_Users.Values )
                {
                if ( !user.IsAdminUser )
                    writer.WriteLine( user.FileHeaderLine() );
                }
            // Flush is required because the writer is never disposed, and disposing it would also
            // close the returned stream.
            writer.Flush();
            return resultStream;
            }

        #endregion // Constructors

        /// <summary>
        /// Creates a new user w/o any permissions.
        /// </summary>
        /// <returns></returns>
        public User CreateNewUser()
            {
            string userName = this.GetNewUserName();

            return CreateNewUser(userName);
            }

        /// <summary>
        /// Creates a new user w/o any permissions.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User CreateNewUser(string userName)
            {
            // Despite the summary, this overload grants every name from
            // PermissionsList.FetchPermissionNames.
            IList<string> allPermissions = PermissionsList.FetchPermissionNames();

            return this.CreateNewUser(userName, allPermissions);
            }

        /// <summary>
        /// Creates a 'regular' user with specified permissions.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="permissions"></param>
        /// <returns></returns>
        public User CreateNewUser(string userName, IEnumerable<string> permissions)
            {
            User newUser = new User(userName, false, permissions);
            this.Add(newUser);
            return newUser;
            }

        /// <summary>
        /// Only the name and permissions are copied, and the result is always a non-admin user; an
        /// existing name makes Add throw.
        /// </summary>
        public User Import(User user)
            {
            if ( user.IsAdminUser )
                throw new DorsaTro.Exceptions.DSEException(StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓒᓖᓙᓘᓛᓝᒉᓊᓗᒉᓊᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓒᓘᓗᒉᓞᓜᓎᓛ"));

            User newUser = new User(user.UserName, false, user.Permissions);
            this.Add(newUser);
            return newUser;
            }

        /// <summary>
        /// Duplicates the user.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public User DuplicateUser(User user)
            {
            string userName = this.GetNewUserName();

            User newUser = user.MakeCopy(userName);
            this.Add(newUser);
            return newUser;
            }

        /// <summary>
        /// Duplicates the user.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User DuplicateUser(string userName)
            {
            User user = this[userName];

            return this.DuplicateUser(user);
            }

        /// <summary>
        /// Throws KeyNotFoundException if the old name is not present.
        /// </summary>
        public User RenameUser(string oldUserName, string newUserName)
            {
            User user = this[oldUserName];

            return this.RenameUser(user, newUserName);
            }

        /// <summary>
        /// The user is removed under its old key before renaming so it can be re-added under the
        /// new one. If the new name is already taken, the old name is restored, the user is put
        /// back under its old key, and the exception from Add is rethrown.
        /// </summary>
        public User RenameUser(User user, string newUserName)
            {
            string oldUserName = user.UserName;
            this.m_Users.Remove(oldUserName.ToLower());

            try
                {
                user.UserName = newUserName;
                this.Add(user);
                }
            catch
                {
                user.UserName = oldUserName;
                this.Add(user);
                throw;
                }
            return user;
            }

        public void Delete(User user)
            {
            if ( user.IsAdminUser )
                throw new DorsaTro.Exceptions.DSEException(StringDecoder.Decode("ᒬᓊᓗᓗᓘᓝᒉᓍᓎᓕᓎᓝᓎᒉᓝᓑᓎᒉᓊᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓒᓘᓗᒉᓞᓜᓎᓛ"));

            this.m_Users.Remove(user.UserName.ToLower());
            }

        public void ChangePassword(string userName, string newPassword)
            {
            this.ChangePassword(this[userName], newPassword);
            }

        public void ChangePassword(User user, string newPassword)
            {
            user.ChangePassword(newPassword);
            }

        public void SetPermissions(User user, IEnumerable<string> permissions)
            {
            user.SetPermissions(permissions);
            }

        public int UserCount
            {
            get
                {
                return this.m_Users.Count;
                }
            }

        /// <summary>
        /// Returns the live dictionary values; adding or removing users while enumerating throws.
        /// </summary>
        public IEnumerable<User> List()
            {
            return this.m_Users.Values;
            }

        /// <summary>
        /// Returns a user.  Throws a KeyNotFound exception if invalid.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User GetUser(string userName)
            {
            return this.m_Users[userName.ToLower()];
            }

        /// <summary>
        /// Returns a user.  Throws a KeyNotFound exception if invalid.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public User this[string userName]
            {
            get
                {
                return this.GetUser(userName);
                }
            }

        public bool TryGetUser(string userName, out User user)
            {
            return this.m_Users.TryGetValue(userName.ToLower(), out user);
            }

        public bool UserExists(string userName)
            {
            return this.m_Users.ContainsKey(userName.ToLower());
            }

        /// <summary>
        /// Returns null rather than throwing when no admin user exists.
        /// </summary>
        public User AdminUser
            {
            get
                {
                if ( !this.UserExists(Users.c_AdminUserName) )
                    return null;

                return this.m_Users[Users.c_AdminUserName.ToLower()];
                }
            }

        /// <summary>
        /// Tries the plain resource name first, then the numbered format starting at 2, until a
        /// free name is found.
        /// </summary>
        private string GetNewUserName()
            {
            string userName = DorsaTro.Common.Properties.Standard_Common_Resources.NewUserName;
            int copyCount = 2;
            while ( this.UserExists(userName) )
                {
                userName = string.Format(DorsaTro.Common.Properties.Standard_Common_Resources.NewUserN, copyCount);
                ++copyCount;
                }

            return userName;
            }

        private void Add(User user)
            {
            this.m_Users.Add(user.UserName.ToLower(), user);
            }

        private static string c_AdminUserName = DorsaTro.Common.Properties.Standard_Common_Resources.AdminUserName;
        } // end of class
    } // end of namespace
