/*
 * Describes an order with a duration, an optional auth code, four contact records, an optional
 * nameserver list and a privacy string. A custom PrintMembers shapes the record's generated
 * ToString.
 */
using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotOrderWire(
    int Duration,
    string? AuthCode,
    DynadotContactWire RegistrantContact,
    DynadotContactWire AdminContact,
    DynadotContactWire TechContact,
    DynadotContactWire BillingContact,
    IReadOnlyList<string>? NameServerList,
    string Privacy)
{
    /// <summary>
    /// The sealed record's generated ToString calls this, so only Duration, AuthCode and Privacy
    /// print, and the contacts and nameserver list never appear.
    /// </summary>
    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Duration = ").Append(Duration);
        // A non-null code prints as "***", so AuthCode "abc" gives "AuthCode = ***", while null
        // prints "null".
        builder.Append(", AuthCode = ").Append(AuthCode is null ? "null" : "***");
        builder.Append(", Privacy = ").Append(Privacy);
        // Returning true tells ToString that members were written, so it adds a space before the
        // closing brace.
        return true;
    }
}
