/*
 * Holds one domain's state: status, expiry, renewal, privacy, lock, zone hosting, nameservers, DNS
 * records and registrant contact identifier. The nullable members may be absent.
 */
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotDomainInfo(
    DynadotDomainName Name,
    DynadotDomainStatus Status,
    DateTimeOffset? ExpiresAt,
    DynadotRenewOption? RenewOption,
    DynadotPrivacy? Privacy,
    bool? Locked,
    bool ZoneHosted,
    IReadOnlyList<string> Nameservers,
    IReadOnlyList<RegistrarDnsRecord> Records,
    int? RegistrantContactId);
