/*
 * Holds a transfer request whose ToString hides the EPP code.
 */
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotTransfer(
    DynadotDomainName Domain,
    string EppCode,
    bool Privacy,
    DynadotRoleContacts? Contacts)
{
    /// <summary>
    /// Contacts print through their own ToString, and EppCode always shows as ***.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Domain = ").Append(Domain);
        builder.Append(", EppCode = ").Append("***");
        builder.Append(", Privacy = ").Append(Privacy);
        builder.Append(", Contacts = ").Append(Contacts);
        return true;
    }
}
