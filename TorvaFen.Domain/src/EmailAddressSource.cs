/*
 * Selects where an email address comes from; Application, valued 0, is the default.
 */
namespace TorvaFen.Domain
{
    public enum EmailAddressSource
    {
        Application,
        ActiveDirectory
    }
}
