namespace TorvaFen.Repository
{
    public partial class ChangePassword
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form;

        protected global::System.Web.UI.WebControls.PlaceHolder plcMessage;

        protected global::System.Web.UI.WebControls.ChangePassword ChangePasswordControl;
    }
}
