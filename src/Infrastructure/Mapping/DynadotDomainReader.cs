/*
 * Builds the neutral domain snapshot from the name view reply, returning null as soon as any field
 * it needs is missing or malformed, so a partial snapshot is never returned. Read first checks the
 * reported name, status, expiry and lock, then the optional renew and privacy words, then the glue
 * block. Nameservers and records are read by helpers that signal failure through a bool, and any
 * such failure declines the whole view. Records are read only when the glue type marks the zone as
 * hosted.
 */
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;

/// <summary>Turns the two documented views of one domain into the neutral snapshot.</summary>
internal static class DynadotDomainReader
{
    /// <summary>The snapshot for a domain, or <see langword="null"/> when a reply is malformed.</summary>
    /// <param name="domain">The validated name.</param>
    /// <param name="data">The reply of the name view.</param>
    /// <returns>The snapshot, or <see langword="null"/> when a reply is malformed.</returns>
    public static DynadotDomainInfo? Read(DynadotDomainName domain, DynadotDomainDataWire data)
    {
        DynadotDomainInfoWire? info = data.DomainInfo;
        // A missing reported name is accepted, but a different one, compared case-insensitively
        // after trimming, means the reply is about another name; absent expiry or lock members
        // pass and leave those values null.
        if (info is null
            || (info.DomainName is not null && !string.Equals(info.DomainName.Trim(), domain.Name, StringComparison.OrdinalIgnoreCase))
            || info.Status is not { } statusWord
            || DynadotWords.DomainStatus(statusWord) is not { } status
            || !DynadotWireValues.TryTimestamp(info.ExpirationDate, out DateTimeOffset? expiresAt)
            || !DynadotWireValues.TryFlag(info.Locked, out bool? registrarLock))
        {
            return null;
        }

        // An absent word leaves the option null, while a present word that DynadotWords does not
        // recognise marks the reply malformed, which the check below tells apart.
        DynadotRenewOption? renewOption = info.RenewOption is not null ? DynadotWords.RenewOption(info.RenewOption) : null;
        DynadotPrivacy? privacy = info.Privacy is not null ? DynadotWords.Privacy(info.Privacy) : null;
        if ((info.RenewOption is not null && renewOption is null) || (info.Privacy is not null && privacy is null))
        {
            return null;
        }

        DynadotGlueWire? glue = info.GlueInfo;
        // A null glue block or glue type compares unequal, so the zone counts as not hosted.
        bool hosted = string.Equals(glue?.GlueType, DynadotWords.HostedZone, StringComparison.Ordinal);
        if (!ReadNameservers(glue, out IReadOnlyList<string> nameservers) || !ReadRecords(glue, hosted, out IReadOnlyList<RegistrarDnsRecord> records))
        {
            return null;
        }

        return new DynadotDomainInfo(domain, status, expiresAt, renewOption, privacy, registrarLock, hosted, nameservers, records, info.RegistrantContactId);
    }

    private static bool ReadNameservers(DynadotGlueWire? glue, out IReadOnlyList<string> nameservers)
    {
        List<string> names = [];
        // Assigned before the loop so every return path sets the out value; on false the caller
        // discards it.
        nameservers = names;

        // A null glue block or list yields no nameservers and success.
        foreach (DynadotNameserverWire item in glue?.NameserverList ?? [])
        {
            if (string.IsNullOrWhiteSpace(item?.ServerName))
            {
                return false;
            }

            // For example " NS1.Example.COM. " is stored as "ns1.example.com".
            names.Add(item.ServerName.Trim().TrimEnd('.').ToLowerInvariant());
        }

        return true;
    }

    private static bool ReadRecords(DynadotGlueWire? glue, bool hosted, out IReadOnlyList<RegistrarDnsRecord> records)
    {
        List<RegistrarDnsRecord> list = [];
        records = list;

        // A zone that is not hosted has no records to read, which counts as success.
        if (!hosted || glue is null)
        {
            return true;
        }

        // An absent TTL passes as 0 seconds, which every record then carries.
        if (!DynadotWireValues.TryTtl(glue.Ttl, out int ttl))
        {
            return false;
        }

        foreach (DynadotMainRecordWire? item in glue.DnsMainList ?? [])
        {
            if (item is null)
            {
                return false;
            }

            // A null record with valid still true is an unmodelled type and is skipped; valid
            // false declines the view.
            RegistrarDnsRecord? record = DynadotRecordMapper.FromMain(item, ttl, out bool valid);
            if (!valid)
            {
                return false;
            }

            AddIfRepresented(list, record);
        }

        foreach (DynadotSubRecordWire? item in glue.DnsSubList ?? [])
        {
            if (item is null)
            {
                return false;
            }

            RegistrarDnsRecord? record = DynadotRecordMapper.FromSub(item, ttl, out bool valid);
            if (!valid)
            {
                return false;
            }

            AddIfRepresented(list, record);
        }

        return true;
    }

    // A record whose type the neutral layer does not model is omitted, not rejected.
    private static void AddIfRepresented(List<RegistrarDnsRecord> list, RegistrarDnsRecord? record)
    {
        if (record is not null)
        {
            list.Add(record);
        }
    }
}
