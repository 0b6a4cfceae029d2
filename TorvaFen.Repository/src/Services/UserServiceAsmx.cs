/*
 * Script-callable ASMX endpoints for adding users, logging in, changing passwords and deleting
 * users. AddUser and Login go through the configured Membership provider, while ChangePassword and
 * DeleteUser build a new CustomMembershipProvider on every call. Login hands back the user's key
 * pair from UserKeyMapping.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.Security;

namespace TorvaFen.Repository.Services
{
	[WebService(Namespace = "http://services.torvafen.example")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.ComponentModel.ToolboxItem(false)]
	[System.Web.Script.Services.ScriptService]
	public class UserServiceAsmx : System.Web.Services.WebService
	{

        public UserServiceAsmx()
        {
        }

        [WebMethod]
        public void AddUser(string username, string password)
        {
            // Membership.CreateUser throws MembershipCreateUserException when creation fails, for
            // example on a duplicate username.
            Membership.CreateUser(username, password);
        }

        [WebMethod]
        public KeyValuePair Login(string username, string password)
        {
            // Failed credentials yield null rather than an exception, so callers must check for
            // it.
            if (Membership.ValidateUser(username, password))
            {
                return new UserKeyMapping().GetKeyForUser(username);
            }
            else
            {
                return null;
            }
        }

        [WebMethod]
        public void ChangePassword(string username, string newPassword)
        {
            CustomMembershipProvider provider = new CustomMembershipProvider();
            provider.ChangePassword(username, newPassword);
        }

        [WebMethod]
        public void DeleteUser(string username)
        {
            CustomMembershipProvider provider = new CustomMembershipProvider();
            provider.DeleteUser(username, true);
        }
    }
}
