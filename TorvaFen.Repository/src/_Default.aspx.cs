/*
 * Publishes a fixed set of five FileInfo entries for the current membership user on each load of
 * this page. Every entry carries the user's name as Owner, and PublishingService.PublishPath
 * receives the whole array with that same name. The paths are Windows-style absolute paths at
 * several depths, so the Default page's directory derivation has a root file, sibling files and
 * deeply nested folders to list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using TorvaFen.Domain;
using TorvaFen.Repository.Services;


namespace TorvaFen.Repository
{
    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// This initializer runs when the page instance is created, once per request.
        /// Membership.GetUser() returns null when no user is signed in, and UserName is read from
        /// this field in every entry and in the publish call. The page therefore needs an
        /// authenticated user.
        /// </summary>
        private readonly MembershipUser currentUser = Membership.GetUser();

        protected void Page_Load(object sender, EventArgs e)
        {
            // There is no IsPostBack check, so the entries are published again on every request,
            // postbacks included.
            CreateDummyFiles();
        }

        /// <summary>
        /// Publishes a set of sample file entries for the current user.
        /// </summary>
        private void CreateDummyFiles()
        {
            PublishingService publisher = new PublishingService();

            // Two files share one folder, one sits at the drive root, and two nested paths end in
            // the same file name under different parents. All entries use EntryType "A" and
            // identical timestamps, and only Path and Length tell them apart. Convert.ToDateTime
            // parses each timestamp string with the current thread culture.
            FileInfo[] infos = new[]
                                   {
                                       new FileInfo
                                           {
                                               // For this path, Path.GetDirectoryName gives
                                               // C:\Test. That is the location the Default page
                                               // lists when this file's link is followed.
                                               Path = @"C:\Test\Bla.txt",
                                               Owner = currentUser.UserName,
                                               EntryType = "A",
                                               CreationTime = Convert.ToDateTime("01/01/2010"),
                                               LastAccessTime = Convert.ToDateTime("01/01/2010"),
                                               LastWriteTime = Convert.ToDateTime("01/01/2010"),
                                               Length = 1234
                                           },
                                       new FileInfo
                                           {
                                               Path = @"C:\Test\Bla2.txt",
                                               Owner = currentUser.UserName,
                                               EntryType = "A",
                                               CreationTime = Convert.ToDateTime("01/01/2010"),
                                               LastAccessTime = Convert.ToDateTime("01/01/2010"),
                                               LastWriteTime = Convert.ToDateTime("01/01/2010"),
                                               Length = 345
                                           },
                                       new FileInfo
                                           {
                                               Path = @"C:\Other\Bla\Abc.txt",
                                               Owner = currentUser.UserName,
                                               EntryType = "A",
                                               CreationTime = Convert.ToDateTime("01/01/2010"),
                                               LastAccessTime = Convert.ToDateTime("01/01/2010"),
                                               LastWriteTime = Convert.ToDateTime("01/01/2010"),
                                               Length = 567
                                           },
                                       new FileInfo
                                           {
                                               Path = @"C:\Other\sdffsdfs\sdf\sdfsdfs\Bla\Abc.txt",
                                               Owner = currentUser.UserName,
                                               EntryType = "A",
                                               CreationTime = Convert.ToDateTime("01/01/2010"),
                                               LastAccessTime = Convert.ToDateTime("01/01/2010"),
                                               LastWriteTime = Convert.ToDateTime("01/01/2010"),
                                               Length = 567
                                           },
                                       new FileInfo
                                           {
                                               Path = @"C:\low.txt",
                                               Owner = currentUser.UserName,
                                               EntryType = "A",
                                               CreationTime = Convert.ToDateTime("01/01/2010"),
                                               LastAccessTime = Convert.ToDateTime("01/01/2010"),
                                               LastWriteTime = Convert.ToDateTime("01/01/2010"),
                                               Length = 3456
                                           }
                                   };

            // The user name and all entries go in one call, so the publisher receives the full set
            // together rather than file by file.
            publisher.PublishPath(currentUser.UserName, infos);
        }
    }
}
