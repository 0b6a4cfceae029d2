using System.Linq;
using TorvaFen.Repository.Data;

namespace TorvaFen.Repository.Services
{
    /// <summary>
    /// Maps users to the key pairs that CustomMembershipProvider.CreateUser keeps with them.
    /// </summary>
    public class UserKeyMapping
    {
        public KeyValuePair GetKeyForUser(string username)
        {
            string encryptedUser = new Encryption().Encrypt(username);
            using (Context db = new Context())
            {
                return db.Users.Where(u => u.Username == encryptedUser)
                               .Select(u => new KeyValuePair { Key = u.Key, Value = u.Value })
                               .SingleOrDefault();
            }
        }

        /// <summary>
        /// Returns the user's name as it is stored, encrypted, or null for a pair that is no one's.
        /// </summary>
        public string GetUsernameFromKey(string key, string value)
        {
            using (Context db = new Context())
            {
                return db.Users.Where(u => u.Key == key && u.Value == value)
                               .Select(u => u.Username)
                               .SingleOrDefault();
            }
        }
    }
}
