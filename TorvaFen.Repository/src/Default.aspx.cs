/*
 * Serves a browse-and-search page over file entries that belong to the signed-in user. The query
 * string picks the mode: "s" shows search results, otherwise "d" or "f" picks the directory to
 * list. Every service call carries the key pair that UserKeyMapping returns for the user name.
 * Item binding builds links that point back to this page with those same parameters. Following a
 * file link ("f") also records a request through RequestServiceAsmx and shows a confirmation
 * message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using TorvaFen.Domain;
using TorvaFen.Repository.Services;
using Path = System.IO.Path;
using System.Web.UI.HtmlControls;

namespace TorvaFen.Repository
{
    public partial class Default : Page
    {
        #region Properties

        /// <summary>
        /// "d" takes priority over "f". With only f=C:\Test\Bla.txt the location is C:\Test, and
        /// with neither parameter it is the empty string, which the listing and link code treat as
        /// the root.
        /// </summary>
        private string CurrentLocation
        {
            get
            {
                if (!String.IsNullOrEmpty(RequestedDirectory))
                    return RequestedDirectory;
                if (string.IsNullOrEmpty(RequestedFile))
                    return string.Empty;
                return Path.GetDirectoryName(RequestedFile);
            }
        }

        private string RequestedFile
        {
            get { return Request.QueryString["f"]; }
        }

        private string RequestedDirectory
        {
            get { return Request.QueryString["d"]; }
        }

        public string RequestedSearch
        {
            get { return Request.QueryString["s"]; }
        }

        /// <summary>
        /// Trailing separators are trimmed first, then the path is cut at the last separator.
        /// "C:\Test\" becomes "C:\Test" and then "C:". "C:\" becomes "C:", which has no separator,
        /// so Substring(0, 0) gives the empty root.
        /// </summary>
        public string ParentPath
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentLocation))
                    return string.Empty;

                string match = CurrentLocation.TrimEnd(Path.DirectorySeparatorChar);
                int lastPathSepPosition = match.LastIndexOf(Path.DirectorySeparatorChar);
                return match.Substring(0, lastPathSepPosition != -1 ? lastPathSepPosition : 0);
            }
        }

        #endregion

        #region Page events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(RequestedSearch))
            {
                // Search mode replaces the directory listing and hides the parent link, since a
                // result set has no single parent.
                ShowSearchResults();
                plcParent.Visible = false;
                // Page_Load runs before btnSearch_Click. Filling the box only on the first load
                // keeps a newly typed query from being overwritten before the click handler reads
                // it.
                if (!Page.IsPostBack) txtSearchQuery.Text = RequestedSearch;
            }
            else
            {
                ShowDirectoryListing();
            }

            // This runs on the first load where f is present, so one link click both lists the file's
            // directory and records the request; a postback from that page records nothing again.
            if (!Page.IsPostBack) MakeFileRequests();
        }

        private void ShowSearchResults()
        {
            // The user name maps to a key pair, and both parts go to the search call.
            KeyValuePair keyValue = new UserKeyMapping().GetKeyForUser(this.User.Identity.Name);
            lstFileSystemInfo.DataSource = new NavigationServiceAsmx().Search(RequestedSearch, keyValue.Key, keyValue.Value);
            lstFileSystemInfo.DataBind();
        }

        private void ShowDirectoryListing()
        {
            KeyValuePair keyValue = new UserKeyMapping().GetKeyForUser(this.User.Identity.Name);
            lstFileSystemInfo.DataSource = new NavigationServiceAsmx().GetDirectoryListing(CurrentLocation, keyValue.Key, keyValue.Value);
            lstFileSystemInfo.DataBind();
        }

        private void MakeFileRequests()
        {
            if (string.IsNullOrEmpty(RequestedFile))
                return;

            KeyValuePair keyValue = new UserKeyMapping().GetKeyForUser(this.User.Identity.Name);
            // The request is stored against the file path and the user name, together with the
            // user's key pair.
            new RequestServiceAsmx().AddRequest(RequestedFile, this.User.Identity.Name, keyValue.Key, keyValue.Value);

            // The path comes from the query string, so it is HTML-encoded before it goes into
            // markup.
            LiteralControl control = new LiteralControl(string.Format("<div class=\"success\">File \"{0}\" has been sent successfully.</div>", HttpUtility.HtmlEncode(RequestedFile)));
            plcMessage.Controls.Add(control);
        }

        #endregion

        /// <summary>
        /// Sets the icon and link for each bound row. Rows of any other type keep the template's
        /// defaults.
        /// </summary>
        protected void lstFileSystemInfo_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            HtmlImage imgIcon = (HtmlImage)e.Item.FindControl("imgIcon");
            HtmlAnchor aLink = (HtmlAnchor)e.Item.FindControl("aLink");
            object dataItem = ((ListViewDataItem)e.Item).DataItem;

            if (dataItem is FileInfo)
            {
                imgIcon.Src = "img/email.png";
                imgIcon.Alt = "File";

                // File links carry "f" and keep "s" when it is present. The click then records the
                // request and redraws the same search results instead of a directory.
                aLink.HRef = "?f=" + HttpUtility.UrlEncode(((FileInfo)(dataItem)).Path);

                if (!string.IsNullOrEmpty(RequestedSearch))
                    aLink.HRef += "&s=" + HttpUtility.UrlEncode(RequestedSearch);

                return;
            }

            if (dataItem is DirectoryInfo)
            {
                imgIcon.Src = "img/folder.png";
                imgIcon.Alt = "Folder";

                // At root level a name such as "C:" gets a trailing separator. Without it, the next
                // Path.Combine would give the drive-relative "C:Test" instead of "C:\Test".
                aLink.HRef = "?d=" +
                             HttpUtility.UrlEncode(Path.Combine(CurrentLocation, ((DirectoryInfo)(dataItem)).Name) +
                                                   (CurrentLocation == string.Empty ? Path.DirectorySeparatorChar.ToString() : string.Empty));
                return;
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // The redirect turns the postback into a GET carrying "s", so the next Page_Load takes
            // the search branch. An empty box gives an empty "s", which falls back to the listing.
            Response.Redirect("Default.aspx?s=" + HttpUtility.UrlEncode(txtSearchQuery.Text));
        }
    }
}
