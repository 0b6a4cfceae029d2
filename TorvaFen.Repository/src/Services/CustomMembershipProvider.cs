/*
 * Implements ASP.NET membership over the Users table. Each operation opens its own Context and
 * finds the row by encrypting the given name and comparing it with the stored text, so every
 * lookup depends on Encrypt giving the same output for the same input. Each operation submits its
 * change before returning. CreateUser also makes the user's GUID key pair, and DeleteUser can go
 * on to ClearUserFiles, which removes the FileSystemInfos rows whose Owner is that same encrypted
 * name.
 */
using System;
using System.Linq;
using System.Web.Security;
using TorvaFen.Repository.Data;

namespace TorvaFen.Repository.Services
{
    /// <summary>
    /// Keeps the site's users in the Users table, names and passwords encrypted like the rest of the
    /// stored data. Members that nothing calls throw NotSupportedException.
    /// </summary>
    public class CustomMembershipProvider : MembershipProvider
    {
        private readonly Encryption encryption = new Encryption();

        /// <summary>
        /// Returns null with DuplicateUserName when the encrypted name already has a row; email,
        /// question and answer are accepted but not stored.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email,
            string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey,
            out MembershipCreateStatus status)
        {
            using (Context db = new Context())
            {
                if (FindUser(db, username) != null)
                {
                    status = MembershipCreateStatus.DuplicateUserName;
                    return null;
                }

                // The key pair that the services take is made here, once for each user.
                db.Users.InsertOnSubmit(new User
                {
                    Username = encryption.Encrypt(username),
                    Password = encryption.Encrypt(password),
                    Key = Guid.NewGuid().ToString(),
                    Value = Guid.NewGuid().ToString()
                });
                // The insert must be committed before GetUser below, which reads through a Context
                // of its own and would otherwise find no row and return null.
                db.SubmitChanges();
            }

            status = MembershipCreateStatus.Success;
            return GetUser(username, false);
        }

        public override bool ValidateUser(string username, string password)
        {
            using (Context db = new Context())
            {
                User user = FindUser(db, username);
                // A missing user and a wrong password both give false; the attempt is encrypted
                // and compared with the stored text.
                return user != null && user.Password == encryption.Encrypt(password);
            }
        }

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            using (Context db = new Context())
            {
                if (FindUser(db, username) == null)
                {
                    return null;
                }
            }

            // The plain name serves as both user name and provider key, email and comment are
            // null, and the user is approved and not locked out; every date is DateTime.MinValue.
            return new MembershipUser(Name, username, username, null, null, null, true, false, DateTime.MinValue,
                DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        /// <summary>
        /// The &amp;&amp; stops at a failed check, so the new password is written only when the old
        /// one validates; each half opens a separate Context.
        /// </summary>
        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            return ValidateUser(username, oldPassword) && ChangePassword(username, newPassword);
        }

        /// <summary>
        /// Sets a new password without the old one.
        /// </summary>
        public bool ChangePassword(string username, string newPassword)
        {
            using (Context db = new Context())
            {
                User user = FindUser(db, username);
                if (user == null)
                {
                    return false;
                }

                // The row was loaded by this Context, so setting the property marks it changed and
                // SubmitChanges writes the update.
                user.Password = encryption.Encrypt(newPassword);
                db.SubmitChanges();
                return true;
            }
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            using (Context db = new Context())
            {
                User user = FindUser(db, username);
                if (user == null)
                {
                    return false;
                }

                db.Users.DeleteOnSubmit(user);
                db.SubmitChanges();
            }

            // The files go through a second Context and SubmitChanges after the user row is
            // already deleted, so the two deletions are committed separately.
            if (deleteAllRelatedData)
            {
                ClearUserFiles(username);
            }
            return true;
        }

        /// <summary>
        /// Removes every entry published for the user.
        /// </summary>
        public void ClearUserFiles(string username)
        {
            // Owner holds the encrypted name, so the plain name is encrypted before the match; a
            // user with no entries leaves nothing to delete.
            string encryptedUser = encryption.Encrypt(username);
            using (Context db = new Context())
            {
                db.FileSystemInfos.DeleteAllOnSubmit(db.FileSystemInfos.Where(f => f.Owner == encryptedUser));
                db.SubmitChanges();
            }
        }

        private User FindUser(Context db, string username)
        {
            string encryptedUser = encryption.Encrypt(username);
            // Username is the primary key, so at most one row can match; no match gives null,
            // which each caller checks.
            return db.Users.SingleOrDefault(u => u.Username == encryptedUser);
        }

        /// <summary>
        /// No query uses ApplicationName, so every application sharing the database sees the same
        /// users.
        /// </summary>
        public override string ApplicationName { get; set; }
        public override bool EnablePasswordReset { get { throw new NotSupportedException(); } }
        public override bool EnablePasswordRetrieval { get { throw new NotSupportedException(); } }
        public override int MaxInvalidPasswordAttempts { get { throw new NotSupportedException(); } }
        public override int MinRequiredNonAlphanumericCharacters { get { throw new NotSupportedException(); } }
        public override int MinRequiredPasswordLength { get { throw new NotSupportedException(); } }
        public override int PasswordAttemptWindow { get { throw new NotSupportedException(); } }
        public override MembershipPasswordFormat PasswordFormat { get { throw new NotSupportedException(); } }
        public override string PasswordStrengthRegularExpression { get { throw new NotSupportedException(); } }
        /// <summary>
        /// The one setting that answers: false, so callers that read it ask for no question and
        /// answer, which CreateUser would not store anyway.
        /// </summary>
        public override bool RequiresQuestionAndAnswer { get { return false; } }
        public override bool RequiresUniqueEmail { get { throw new NotSupportedException(); } }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override int GetNumberOfUsersOnline() { throw new NotSupportedException(); }
        public override string GetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) { throw new NotSupportedException(); }
        public override string GetUserNameByEmail(string email) { throw new NotSupportedException(); }
        public override string ResetPassword(string username, string answer) { throw new NotSupportedException(); }
        public override bool UnlockUser(string userName) { throw new NotSupportedException(); }
        public override void UpdateUser(MembershipUser user) { throw new NotSupportedException(); }
    }
}
