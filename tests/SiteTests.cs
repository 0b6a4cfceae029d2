/*
 * Drives one shared running site over HTTP: Browser covers the pages and Soap covers the ASMX
 * services. Tests keep out of each other's data by making their users with NewName. Those that
 * read requests first empty the queue with DrainRequests, since GetRequests takes no user and sees
 * every test's requests. Page results are read through Browser.Address and Browser.Listed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The site's jobs, through HTTP to the site that the README's start command runs.
    /// </summary>
    public class SiteTests : IClassFixture<SiteFixture>
    {
        // TorvaFen.Repository.Services.RequestService.BatchSize in the site's Web.config.
        private const int BatchSize = 10;
        private readonly string site;

        public SiteTests(SiteFixture fixture)
        {
            site = fixture.Url;
        }

        [Fact]
        public void Register_SignIn_SignOut()
        {
            string user = NewName();
            Browser registered = Register(user, "secret1!");
            // Registering leaves the browser signed in, so Default.aspx loads with no redirect to
            // the login page.
            registered.Get("Default.aspx");
            Assert.Equal("/Default.aspx", registered.Address);

            var anonymous = new Browser(site);
            anonymous.Get("Default.aspx");
            Assert.StartsWith("/Login.aspx", anonymous.Address);

            Browser browser = SignIn(user, "secret1!");
            Assert.Equal("/Default.aspx", browser.Address);

            // Posting back with __EVENTTARGET set to the login status control acts as a click on
            // its sign-out link.
            browser.Post("Default.aspx", "__EVENTTARGET", "LoginStatus$ctl00");
            browser.Get("Default.aspx");
            // After sign-out, the same cookies no longer reach the protected page.
            Assert.StartsWith("/Login.aspx", browser.Address);
        }

        [Fact]
        public void SignIn_RefusesAWrongPasswordAndAnUnknownUser()
        {
            string user = NewName();
            Register(user, "secret1!");
            // A wrong password and a never-registered name both leave the visitor on the login
            // page.
            Assert.StartsWith("/Login.aspx", SignIn(user, "secret2!").Address);
            Assert.StartsWith("/Login.aspx", SignIn(NewName(), "secret1!").Address);
        }

        [Fact]
        public void ChangePasswordPage_RefusesAWrongCurrentPassword_ThenTheNewOneSignsIn()
        {
            string user = NewName();
            Browser browser = Register(user, "secret1!");
            Func<string, string, string> change = (current, next) => browser.Post("ChangePassword.aspx",
                "ChangePasswordControl$ChangePasswordContainerID$CurrentPassword", current,
                "ChangePasswordControl$ChangePasswordContainerID$NewPassword", next,
                "ChangePasswordControl$ChangePasswordContainerID$ConfirmNewPassword", next,
                "ChangePasswordControl$ChangePasswordContainerID$ChangePasswordPushButton", "Change Password");

            // The refused attempt must leave secret1! in place, or the next change would fail.
            Assert.DoesNotContain("Your password has been changed!", change("wrong1!", "secret2!"));
            Assert.Contains("Your password has been changed!", change("secret1!", "secret2!"));
            Assert.StartsWith("/Login.aspx", SignIn(user, "secret1!").Address);
            Assert.Equal("/Default.aspx", SignIn(user, "secret2!").Address);
        }

        [Fact]
        public void SampleEntries_AreListedFolderByFolder_ToTheirOwnerOnly()
        {
            Browser owner = Register(NewName(), "secret1!");
            // The assertions below expect sample entries after this visit; the user registered at
            // the end skips it and lists nothing.
            owner.Get("_Default.aspx");

            var root = Browser.Listed(owner.Get("Default.aspx"));
            Assert.Equal(new[] { "C:" }, root.Select(l => l.Key));
            string drivePage = owner.Get("Default.aspx" + root[0].Value);
            var drive = Browser.Listed(drivePage);
            Assert.Equal(new[] { "Other", "Test", "low.txt" }, drive.Select(l => l.Key));
            string testPage = owner.Get("Default.aspx" + drive[1].Value);
            Assert.Equal(new[] { "Bla.txt", "Bla2.txt" }, Browser.Listed(testPage).Select(l => l.Key));

            // Each folder page has a ".." link, and following it must give back the parent's
            // listing exactly, names and links both.
            string parent = Regex.Match(testPage, @"<a href=""([^""]*)"">\.\.</a>").Groups[1].Value;
            Assert.Equal(drive, Browser.Listed(owner.Get("Default.aspx" + parent)));
            parent = Regex.Match(drivePage, @"<a href=""([^""]*)"">\.\.</a>").Groups[1].Value;
            Assert.Equal(root, Browser.Listed(owner.Get("Default.aspx" + parent)));

            // Entries belong to their owner, so a fresh user sees an empty top level.
            Assert.Empty(Browser.Listed(Register(NewName(), "secret1!").Get("Default.aspx")));
        }

        [Fact]
        public void SearchBox_RedirectsToTheQuery_AndListsBothAbcEntries()
        {
            Browser browser = Register(NewName(), "secret1!");
            browser.Get("_Default.aspx");
            // The search button posts back, and the site redirects to an address carrying the
            // query.
            string page = browser.Post("Default.aspx", "txtSearchQuery", "abc", "btnSearch", "Search");
            Assert.Equal("/Default.aspx?s=abc", browser.Address);
            // The lower-case query matches two entries named Abc.txt, and both are listed.
            Assert.Equal(new[] { "Abc.txt", "Abc.txt" }, Browser.Listed(page).Select(l => l.Key));
        }

        [Fact]
        public void FileLink_StoresARequestForThatFile()
        {
            string user = NewName();
            Browser browser = Register(user, "secret1!");
            browser.Get("_Default.aspx");
            var file = Browser.Listed(browser.Get("Default.aspx?s=low")).Single();
            // The link reads ?f=<escaped path>&..., so the path lies between index 3 and the first
            // '&'; for "?f=C%3A%5Cx.txt&u=1" the '&' is at 15, so Substring(3, 12) unescapes to
            // C:\x.txt.
            string path = Uri.UnescapeDataString(file.Value.Substring("?f=".Length, file.Value.IndexOf('&') - 3));
            // Empties the queue so the next assertion sees only this click's request.
            DrainRequests();

            Assert.Contains("File \"" + path + "\" has been sent successfully.", browser.Get("Default.aspx" + file.Value));
            // The click stored one request, with the unescaped path and the plain user name.
            Assert.Equal(new[] { path + "|" + user }, DrainRequests());

            // Searching from the file's page (the GET of Post records the click) sends the file no second time.
            browser.Post("Default.aspx" + file.Value, "txtSearchQuery", "low", "btnSearch", "Search");
            Assert.Equal(new[] { path + "|" + user }, DrainRequests());
        }

        [Fact]
        public void UserService_AddsLogsInChangesPasswordAndDeletes()
        {
            string user = NewName();
            Soap.Call(site, "UserService", "AddUser", "username", user, "password", "pw1");
            XElement pair = Login(user, "pw1");
            // Login answers with the user's key pair, and both values parse as GUIDs.
            Assert.Equal(2, pair.Elements().Count(e => Guid.TryParse(e.Value, out _)));
            // Soap.Call gives null only when the answer has no LoginResult element, so a wrong
            // password must leave it out.
            Assert.Null(Login(user, "pw2"));

            // No old password is sent; the service sets the new one directly.
            Soap.Call(site, "UserService", "ChangePassword", "username", user, "newPassword", "pw2");
            Assert.Null(Login(user, "pw1"));
            // The key pair survives a password change, compared as the whole serialized element.
            Assert.Equal(pair.ToString(), Login(user, "pw2").ToString());

            Publish(user, Soap.File(@"C:\Docs\a.txt", "A"));
            Soap.Call(site, "UserService", "DeleteUser", "username", user);
            Assert.Null(Login(user, "pw2"));
            // The files went with the user: the same name registered again owns none.
            Soap.Call(site, "UserService", "AddUser", "username", user, "password", "pw3");
            Assert.Empty(Paths("Search", "a.txt", Login(user, "pw3")));
        }

        [Fact]
        public void PublishPath_AddsAEntriesRemovesTheOwnersDEntries_ClearUserFilesRemovesAll()
        {
            string user = NewName(), other = NewName();
            XElement pair = AddUser(user), otherPair = AddUser(other);
            Publish(user, Soap.File(@"C:\Docs\a.txt", "A"), Soap.File(@"C:\Docs\b.txt", "A"));
            Publish(other, Soap.File(@"C:\Docs\a.txt", "A"));

            // Entry type D on an already-published path removes that entry for this user only.
            Publish(user, Soap.File(@"C:\Docs\a.txt", "D"));
            Assert.Equal(new[] { "b.txt" }, Paths("Search", "txt", pair).Select(Path.GetFileName));
            Assert.Equal(new[] { "a.txt" }, Paths("Search", "txt", otherPair).Select(Path.GetFileName));

            // ClearUserFiles removes every entry of this user and leaves the other user's entries.
            Soap.Call(site, "PublishingService", "ClearUserFiles", "username", user);
            Assert.Empty(Paths("Search", "txt", pair));
            Assert.Single(Paths("Search", "txt", otherPair));
        }

        [Fact]
        public void NavigationService_ListsFoldersThenFilesAtAPath_AndSearchesNames()
        {
            string user = NewName();
            XElement pair = AddUser(user);
            Publish(user, Soap.File(@"C:\Docs\a.txt", "A"), Soap.File(@"C:\Docs\Sub\b.txt", "A"), Soap.File(@"C:\x.txt", "A"));

            // An empty path lists the top level, where the drive is the only entry although files
            // sit at two depths.
            Assert.Equal(new[] { "C:" }, Paths("GetDirectoryListing", "", pair));
            // The path matches regardless of case, and folders come before files; the folder's
            // path keeps the casing asked for (c:/docs), while the file keeps its stored casing,
            // both with forward slashes.
            Assert.Equal(new[] { "c:/docs/Sub", "C:/Docs/a.txt" }, Paths("GetDirectoryListing", "c:/docs", pair));
            // Search ignores case and reaches into subfolders.
            Assert.Equal(new[] { "C:/Docs/Sub/b.txt" }, Paths("Search", "B.TXT", pair));
        }

        [Fact]
        public void RequestService_HandsOutUnsentRequestsOnce_AtMostABatchAtATime()
        {
            string user = NewName();
            XElement pair = AddUser(user);
            DrainRequests();
            // BatchSize + 1 paths, 11 for a batch of 10, so one batch cannot hold them all.
            var paths = Enumerable.Range(0, BatchSize + 1).Select(i => @"C:\Docs\" + i + ".txt").ToList();
            foreach (string path in paths)
                Assert.Equal("Success", AddRequest(path, user, pair.Elements().Select(e => e.Value).ToArray()));

            var first = GetRequests();
            Assert.Equal(BatchSize, first.Length);
            var second = GetRequests();
            // Both sides are sorted so the hand-out order does not matter; together the batches
            // hold each request once.
            Assert.Equal(paths.Select(p => p + "|" + user).OrderBy(p => p), first.Concat(second).OrderBy(p => p));
            // A third call finds nothing, because requests already handed out are not handed out
            // again.
            Assert.Empty(GetRequests());
        }

        [Fact]
        public void AddRequest_AnswersUserNotFound_ForAPairThatIsNoOnes_OrAnotherUsersName()
        {
            Assert.Equal("User not found", AddRequest(@"C:\a.txt", "nobody", Guid.NewGuid().ToString(), Guid.NewGuid().ToString()));
            string other = NewName();
            AddUser(other);
            // A real pair under a different name is refused, so the pair must belong to the named
            // user.
            Assert.Equal("User not found", AddRequest(@"C:\a.txt", other, AddUser(NewName()).Elements().Select(e => e.Value).ToArray()));
            Assert.Empty(DrainRequests());
        }

        private static string NewName()
        {
            // Twelve hex digits of a new GUID after a "u", so tests sharing the database never
            // reuse a name.
            return "u" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        private Browser Register(string user, string password)
        {
            var browser = new Browser(site);
            browser.Post("TemporaryRegister.aspx",
                "CreateUserWizard1$ctl02$UserName", user,
                "CreateUserWizard1$ctl02$Password", password,
                "CreateUserWizard1$ctl02$ConfirmPassword", password,
                "CreateUserWizard1$ctl02$Email", user + "@example.com",
                "CreateUserWizard1$CustomNavigationTemplateContainerID0$StepNextButtonButton", "Create User");
            return browser;
        }

        private Browser SignIn(string user, string password)
        {
            var browser = new Browser(site);
            // The ReturnUrl sends a successful sign-in to /Default.aspx, while a refused one stays
            // on Login.aspx.
            browser.Post("Login.aspx?ReturnUrl=%2fDefault.aspx",
                "Login1$UserName", user, "Login1$Password", password, "Login1$LoginButton", "Log In");
            return browser;
        }

        private XElement Login(string user, string password)
        {
            return Soap.Call(site, "UserService", "Login", "username", user, "password", password);
        }

        private XElement AddUser(string user)
        {
            Soap.Call(site, "UserService", "AddUser", "username", user, "password", "pw");
            return Login(user, "pw");
        }

        private void Publish(string user, params XElement[] entries)
        {
            // The entries become children of the info element, one per XElement.
            Soap.Call(site, "PublishingService", "PublishPath", "user", user, "info", entries);
        }

        /// <summary>
        /// The paths that a NavigationService method returns for the user whose Login answer is pair.
        /// </summary>
        private string[] Paths(string method, string pathOrQuery, XElement pair)
        {
            // Search takes a query and GetDirectoryListing a path; the key is the pair's first
            // child and the value is its last.
            XElement result = Soap.Call(site, "NavigationService", method, method == "Search" ? "query" : "path", pathOrQuery,
                                        "key", pair.Elements().First().Value, "value", pair.Elements().Last().Value);
            return result.Elements().Select(e => e.Elements().Single(p => p.Name.LocalName == "Path").Value).ToArray();
        }

        private string AddRequest(string path, string user, params string[] pair)
        {
            return Soap.Call(site, "RequestService", "AddRequest", "path", path, "user", user, "key", pair[0], "value", pair[1]).Value;
        }

        /// <summary>
        /// One GetRequests answer, as "path|user" for each request.
        /// </summary>
        private string[] GetRequests()
        {
            // In each request element, the first child is read as the path and the last as the
            // user.
            return Soap.Call(site, "RequestService", "GetRequests").Elements()
                       .Select(r => r.Elements().First().Value + "|" + r.Elements().Last().Value).ToArray();
        }

        /// <summary>
        /// Takes every unsent request, so that a test sees only its own.
        /// </summary>
        private string[] DrainRequests()
        {
            var all = new System.Collections.Generic.List<string>();
            // Calls GetRequests until an answer is empty; the check runs before each batch is
            // added and fails once 1000 are collected, instead of looping forever.
            for (string[] batch; (batch = GetRequests()).Length > 0; all.AddRange(batch))
                Assert.True(all.Count < 1000, "GetRequests keeps handing out the same requests");
            return all.ToArray();
        }
    }
}
