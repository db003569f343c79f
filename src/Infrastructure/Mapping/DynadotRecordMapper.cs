using System.Globalization;
using System.Linq;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>Converts neutral records to and from the Dynadot record fields.</summary>
internal static class DynadotRecordMapper
{
    /// <summary>The Dynadot sets a neutral record belongs in, at most one each.</summary>
    /// <param name="record">The neutral record.</param>
    /// <param name="addToCurrent">Whether the zone is hosted already.</param>
    /// <returns>The sets it belongs in.</returns>
    public static DynadotRecordsBodyWire ToBody(RegistrarDnsRecord record, bool? addToCurrent)
    {
        string word = DynadotWords.Word(record.Type);
        // Priority is sent only for MX. An MX with no priority still sends null.
        string? priority = record.Type == RegistrarDnsRecordType.Mx ? record.Priority?.ToString(CultureInfo.InvariantCulture) : null;

        // An apex record goes only in the main set and any other host only in the sub set, so
        // exactly one set is non-null.
        return record.Host == DynadotHostName.Apex
            ? new DynadotRecordsBodyWire([new DynadotMainRecordWire(word, record.Value, priority)], null, addToCurrent)
            : new DynadotRecordsBodyWire(null, [new DynadotSubRecordWire(record.Host, word, record.Value, priority)], addToCurrent);
    }

    /// <summary>The neutral record for an apex answer, or <see langword="null"/> when it is malformed.</summary>
    /// <param name="wire">The wire record.</param>
    /// <param name="ttl">The zone TTL.</param>
    /// <param name="valid">Whether the fields were usable; <see langword="false"/> declines the whole view.</param>
    /// <returns>The neutral record; <see langword="null"/> when malformed or of an unmodelled type.</returns>
    public static RegistrarDnsRecord? FromMain(DynadotMainRecordWire wire, int ttl, out bool valid)
    {
        // Apex answers carry no host of their own and take "@".
        return Read(DynadotHostName.Apex, wire.RecordType, wire.RecordValue1, wire.RecordValue2, ttl, out valid);
    }

    /// <summary>The neutral record for a subdomain answer, or <see langword="null"/> when it is malformed.</summary>
    /// <param name="wire">The wire record.</param>
    /// <param name="ttl">The zone TTL.</param>
    /// <param name="valid">Whether the fields were usable; <see langword="false"/> declines the whole view.</param>
    /// <returns>The neutral record; <see langword="null"/> when malformed or of an unmodelled type.</returns>
    public static RegistrarDnsRecord? FromSub(DynadotSubRecordWire wire, int ttl, out bool valid)
    {
        // A subdomain answer without a host makes the view unusable.
        if (string.IsNullOrWhiteSpace(wire.SubHost))
        {
            valid = false;
            return null;
        }

        return Read(wire.SubHost.Trim(), wire.RecordType, wire.RecordValue1, wire.RecordValue2, ttl, out valid);
    }

    private static RegistrarDnsRecord? Read(string host, string? typeWord, string? value1, string? value2, int ttl, out bool valid)
    {
        // Valid starts true so that an unknown or absent type returns null without declining the
        // view.
        valid = true;

        if (typeWord is null || DynadotWords.RecordType(typeWord) is not { } type)
        {
            return null;
        }

        // A known type with a blank value is malformed.
        if (string.IsNullOrWhiteSpace(value1))
        {
            valid = false;
            return null;
        }

        int? priority = null;
        if (type == RegistrarDnsRecordType.Mx)
        {
            // NumberStyles.None allows digits only: "10" gives 10, while " 10", "+10" or an absent
            // value decline the view.
            if (!int.TryParse(value2, NumberStyles.None, CultureInfo.InvariantCulture, out int read))
            {
                valid = false;
                return null;
            }

            priority = read;
        }

        // No identifier comes back, and the zone TTL stands in for each record's own.
        return new RegistrarDnsRecord(null, type, host, value1.Trim(), ttl, priority);
    }
}
