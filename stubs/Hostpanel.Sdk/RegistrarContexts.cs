// Stands in for the host panel's plugin SDK (no registry serves it): what the host hands each registrar call.

namespace Hostpanel.Sdk.Plugins.Registrar;

public sealed record RegistrarTestConnectionContext(RegistrarConnection Connection);

public sealed record RegistrarAvailabilityContext(RegistrarConnection Connection, string DomainName);

public sealed record RegistrarRegisterContext(
    RegistrarConnection Connection,
    string DomainName,
    int Years,
    RegistrarContact Contact,
    RegistrarRoleContacts RoleContacts,
    IReadOnlyList<string> Nameservers,
    bool AutoRenew,
    bool WhoisPrivacy)
{
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public sealed record RegistrarRenewContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    int Years,
    DateTimeOffset? CurrentExpiresAt);

public sealed record RegistrarTransferContext(
    RegistrarConnection Connection,
    string DomainName,
    string? EppCode,
    int Years,
    RegistrarContact Contact,
    RegistrarRoleContacts RoleContacts,
    bool WhoisPrivacy)
{
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public sealed record RegistrarDomainContext(RegistrarConnection Connection, RegistrarDomain Domain);

public sealed record RegistrarNameserversContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    IReadOnlyList<string> Nameservers);

public sealed record RegistrarFlagContext(RegistrarConnection Connection, RegistrarDomain Domain, bool Enabled);

public sealed record RegistrarContactContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    RegistrarContact Contact,
    RegistrarRoleContacts RoleContacts)
{
    public IReadOnlyDictionary<string, string> ExtendedAttributes { get; init; } = new Dictionary<string, string>();
}

public sealed record RegistrarDnsRecordContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    RegistrarDnsRecord Record);

public sealed record RegistrarDnsRecordUpdateContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    RegistrarDnsRecord Current,
    RegistrarDnsRecord Updated);

public sealed record RegistrarDnsRecordRemovalContext(
    RegistrarConnection Connection,
    RegistrarDomain Domain,
    RegistrarDnsRecord Record);
