/*
 * Contract for a license; only the key is settable, and the other details are read-only.
 */
using System;

namespace TorvaFen.Domain
{
    public interface ITorvaFenLicense
    {
        String LicenseKey { get; set; }
        String Holder { get; }
        DateTime? ValidFrom { get; }
        DateTime? Expires { get; }
        int Users { get; }
        bool IsTrial { get; }
    }
}
