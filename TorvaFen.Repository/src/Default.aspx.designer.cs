namespace TorvaFen.Repository
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form;

        protected global::System.Web.UI.WebControls.TextBox txtSearchQuery;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.LoginName LoginName;

        protected global::System.Web.UI.WebControls.LoginStatus LoginStatus;

        protected global::System.Web.UI.WebControls.PlaceHolder plcMessage;

        protected global::System.Web.UI.WebControls.PlaceHolder plcParent;

        protected global::System.Web.UI.WebControls.ListView lstFileSystemInfo;
    }
}
