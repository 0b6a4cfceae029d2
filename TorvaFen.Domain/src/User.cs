/*
 * Implements IUser; the constructor starts Mappings and Extensions as empty lists, so items can be
 * added at once.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public class User : IUser
    {
        public User()
        {
            Mappings = new List<IMapping>();
            Extensions = new List<string>();
        }

        public string UserName { get; set; }
        public string FriendlyName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Until set, a new user is disabled, has MaximumFileSize 0 and has null strings.
        /// </summary>
        public bool Enabled { get; set; }
        public bool GetEmailAddressFromActiveDirectory { get; set; }
        public string EmailAddress { get; set; }
        public List<IMapping> Mappings { get; set; }
        public int MaximumFileSize { get; set; }
        public List<string> Extensions { get; set; }
    }
}
