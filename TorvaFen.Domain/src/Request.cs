/*
 * Plain holder of a path and a user name string, with no validation on either.
 */
namespace TorvaFen.Domain
{
    public class Request
    {
        private string _path;
        private string _user;

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
