/*
 * Contract for proxy settings: address, port, and optional credentials or Windows-account
 * authentication.
 */
namespace TorvaFen.Domain
{
    public interface IProxy
    {
        bool UseProxy { get; set; }
        string Address { get; set; }
        int Port { get; set; }
        bool RequiresAuthentication { get; set; }
        bool UseWindowsAccount { get; set; }
        string Username { get; set; }
        string Password { get; set; }
    }
}
