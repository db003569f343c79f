// Stands in for the host panel's plugin SDK (no registry serves it): the registrar contract's values.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Registrar;

/// <summary>The stored settings a registrar plug-in connects with.</summary>
public sealed record RegistrarConnection(
    string? AccountName,
    string? ApiKey,
    string? ApiPassword,
    string? ApiUrl,
    bool TestMode);

/// <summary>A domain the panel manages.</summary>
public sealed record RegistrarDomain(string Name);

/// <summary>One contact as the panel holds it.</summary>
public sealed record RegistrarContact(
    string FirstName,
    string LastName,
    string? Organization,
    string Email,
    string Phone,
    string Address1,
    string? Address2,
    string City,
    string State,
    string PostalCode,
    string Country);

/// <summary>The contacts of the other roles; a role left empty is the registrant's.</summary>
public sealed record RegistrarRoleContacts(
    RegistrarContact? Admin = null,
    RegistrarContact? Technical = null,
    RegistrarContact? Billing = null)
{
    public RegistrarContact AdminOr(RegistrarContact registrant) => Admin ?? registrant;

    public RegistrarContact TechnicalOr(RegistrarContact registrant) => Technical ?? registrant;

    public RegistrarContact BillingOr(RegistrarContact registrant) => Billing ?? registrant;
}

/// <summary>One DNS record of a zone.</summary>
public sealed record RegistrarDnsRecord(
    string? Id,
    RegistrarDnsRecordType Type,
    string Host,
    string Value,
    int Ttl,
    int? Priority = null);

/// <summary>Whether a name is free to register and, when not, why, where that is known.</summary>
public sealed record RegistrarAvailability(bool Available)
{
    public RegistrarAvailabilityReason? Reason { get; init; }
}

/// <summary>A name's order: registered, renewed or queued, with its expiry when known.</summary>
public sealed record RegistrarOrder(string Name, DateTimeOffset? ExpiresAt, bool SafeToDelete);

/// <summary>The auth code a transfer away needs.</summary>
public sealed record RegistrarEppCode(string Code);
