/*
 * Decides which DNS records Dynadot can take and whether two records match. Holds checks a zone
 * for any record that Same considers equal.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotDnsRecords
{
    public static bool IsSupported(RegistrarDnsRecordType type) => type is
        RegistrarDnsRecordType.A or RegistrarDnsRecordType.Aaaa or RegistrarDnsRecordType.Cname or
        RegistrarDnsRecordType.Mx or RegistrarDnsRecordType.Txt or RegistrarDnsRecordType.Srv;

    /// <summary>
    /// Rejects SRV records at the apex and MX priorities outside zero to the DynadotLimits maximum.
    /// Other record types ignore priority.
    /// </summary>
    public static bool IsAcceptable(RegistrarDnsRecord record) =>
        IsSupported(record.Type) &&
        DynadotHostName.IsRecordName(record.Host) &&
        !string.IsNullOrWhiteSpace(record.Value) &&
        record.Ttl >= 0 &&
        !(record.Type == RegistrarDnsRecordType.Srv && record.Host == DynadotHostName.Apex) &&
        (record.Type != RegistrarDnsRecordType.Mx || record.Priority is >= 0 and <= DynadotLimits.MaxPriority);

    /// <summary>
    /// TTL is not compared. TXT values must match exactly, while other values ignore surrounding
    /// spaces, trailing dots and case, so mail.example.com. matches MAIL.example.com.
    /// </summary>
    public static bool Same(RegistrarDnsRecord first, RegistrarDnsRecord second) =>
        first.Type == second.Type &&
        string.Equals(first.Host, second.Host, StringComparison.OrdinalIgnoreCase) &&
        (first.Type != RegistrarDnsRecordType.Mx || first.Priority == second.Priority) &&
        (first.Type == RegistrarDnsRecordType.Txt
            ? string.Equals(first.Value, second.Value, StringComparison.Ordinal)
            : string.Equals(Plain(first.Value), Plain(second.Value), StringComparison.OrdinalIgnoreCase));

    public static bool Holds(IEnumerable<RegistrarDnsRecord> zone, RegistrarDnsRecord record) =>
        zone.Any(held => Same(held, record));

    private static string Plain(string value) => value.Trim().TrimEnd('.');
}
