/*
 * Contract for a user account with credentials, an enabled flag, an email source, mappings, and
 * per-user size and extension limits.
 */
using System.Collections.Generic;

namespace TorvaFen.Domain
{
    public interface IUser
    {
        string UserName { get; set; }
        string FriendlyName { get; set; }
        string Password { get; set; }
        bool Enabled { get; set; }
        bool GetEmailAddressFromActiveDirectory { get; set; }
        string EmailAddress { get; set; }
        List<IMapping> Mappings { get; set; }
        int MaximumFileSize { get; set; }
        List<string> Extensions { get; set; }
    }
}
