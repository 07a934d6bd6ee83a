/*
 * Holds a user name and a password as two properties, each carrying a Setting attribute, and
 * reports whether both hold real text.
 */
namespace Accounts
{
    using System;
    using Seldevel.Settings;
    using Seldevel.Common;

    public class Credentials
    {
        private String userName;
        private String password;

        [Setting("", ProductOS.NotSpecified, true)]
        public String UserName {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }

        [Setting("", ProductOS.NotSpecified, true)]
        public String Password {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }


        /// <summary>
        /// TRUE if both the user name and the password are set
        /// </summary>
        public Boolean HasCredentials()
        {
            // Null, empty and whitespace-only values all count as unset, so user name "bob" with
            // password "  " gives false.
            return 
                !String.IsNullOrWhiteSpace(this.UserName) && 
                !String.IsNullOrWhiteSpace(this.Password);
        }
    }
}
