using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace DorsaTro.Common.Permissions
    {
    /// <summary>
    /// A user: name, password hash, whether it is the admin user, and the names of the
    /// permissions it holds.
    /// </summary>
    public class User
        {
        /// <summary>
        /// Separates the fields of a user line in the users file.
        /// </summary>
        private const char c_FieldSeparator = '\t';

        /// <summary>
        /// Separates the permission names in the last field of a user line.
        /// </summary>
        private const char c_PermissionSeparator = ',';

        private List<string> m_Permissions;

        /// <summary>
        /// Creates a user without a password.
        /// </summary>
        public User(string userName, bool isAdminUser, IEnumerable<string> permissions)
            : this(userName, Guid.Empty, isAdminUser, permissions)
            {
            }

        /// <summary>
        /// Creates a user with an already hashed password.
        /// </summary>
        public User(string userName, Guid passwordHash, bool isAdminUser, IEnumerable<string> permissions)
            {
            this.UserName = userName;
            this.PasswordHash = passwordHash;
            this.IsAdminUser = isAdminUser;
            this.m_Permissions = new List<string>(permissions);
            }

        public string UserName { get; set; }

        /// <summary>
        /// Guid.Empty when no password is set.
        /// </summary>
        public Guid PasswordHash { get; private set; }

        public bool IsAdminUser { get; private set; }

        public IEnumerable<string> Permissions
            {
            get
                {
                return this.m_Permissions;
                }
            }

        /// <summary>
        /// The admin user holds every permission.
        /// </summary>
        public bool ContainsPermission(string permission)
            {
            return this.IsAdminUser || this.m_Permissions.Contains(permission);
            }

        public void SetPermissions(IEnumerable<string> permissions)
            {
            this.m_Permissions = new List<string>(permissions);
            }

        /// <summary>
        /// An empty or null password clears it.
        /// </summary>
        public void ChangePassword(string newPassword)
            {
            this.PasswordHash = HashPassword(newPassword);
            }

        /// <summary>
        /// A non-admin copy under another name, with the same password and permissions.
        /// </summary>
        public User MakeCopy(string newUserName)
            {
            return new User(newUserName, this.PasswordHash, false, this.m_Permissions);
            }

        /// <summary>
        /// The line that stands for this user in the users file: name, password hash and
        /// permission names, separated by tabs.
        /// </summary>
        public string FileHeaderLine()
            {
            return string.Join(c_FieldSeparator.ToString(), this.UserName, this.PasswordHash.ToString(),
                string.Join(c_PermissionSeparator.ToString(), this.m_Permissions));
            }

        /// <summary>
        /// Reads a line written by FileHeaderLine; null when the line is not one.
        /// </summary>
        public static User FromFileHeader(string line)
            {
            string[] fields = line.Split(c_FieldSeparator);
            Guid passwordHash;
            if ( fields.Length != 3 || string.IsNullOrEmpty(fields[0]) || !Guid.TryParse(fields[1], out passwordHash) )
                return null;

            IEnumerable<string> permissions = fields[2].Split(new char[] { c_PermissionSeparator }, StringSplitOptions.RemoveEmptyEntries);
            return new User(fields[0], passwordHash, false, permissions);
            }

        private static Guid HashPassword(string password)
            {
            if ( string.IsNullOrEmpty(password) )
                return Guid.Empty;

            using ( MD5 md5 = MD5.Create() )
                {
                // MD5 yields 16 bytes, exactly what the Guid byte-array constructor requires.
                return new Guid(md5.ComputeHash(Encoding.Unicode.GetBytes(password)));
                }
            }
        } // end of class
    } // end of namespace
