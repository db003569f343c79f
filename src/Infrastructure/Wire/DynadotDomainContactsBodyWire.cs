namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// Points each of a domain's four roles at a contact id.
/// </summary>
internal sealed record DynadotDomainContactsBodyWire(
    int RegistrantContactId,
    int AdminContactId,
    int TechnicalContactId,
    int BillingContactId);
