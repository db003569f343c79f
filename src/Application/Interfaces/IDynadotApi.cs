using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;

/// <summary>
///     The operations the gateway runs on. Returns typed replies rather than throwing, so the gateway reads
///     outcomes it can name.
/// </summary>
internal interface IDynadotApi
{
    // ---------------------------------------------------- reads

    /// <summary>The full set held about an owned name — status, dates, nameservers and the contacts in one call.</summary>
    Task<DynadotReply<DynadotDomainInfo>> GetDomainAsync(
        DynadotConnection connection, DynadotDomainName domain, CancellationToken ct);

    /// <summary>Whether a name is free to register.</summary>
    Task<DynadotReply<RegistrarAvailability>> CheckAvailabilityAsync(
        DynadotConnection connection, DynadotDomainName domain, CancellationToken ct);

    /// <summary>The authorisation code a transfer away needs.</summary>
    Task<DynadotReply<RegistrarEppCode>> GetAuthCodeAsync(
        DynadotConnection connection, DynadotDomainName domain, CancellationToken ct);

    /// <summary>Every transfer order moving the name.</summary>
    Task<DynadotReply<IReadOnlyList<DynadotTransferOrder>>> GetTransfersAsync(
        DynadotConnection connection, DynadotDomainName domain, CancellationToken ct);

    /// <summary>A contact record by the id Dynadot files it under.</summary>
    Task<DynadotReply<RegistrarContact>> GetContactAsync(
        DynadotConnection connection, DynadotContactId contactId, CancellationToken ct);

    /// <summary>The account the key belongs to.</summary>
    Task<DynadotReply> GetAccountAsync(DynadotConnection connection, CancellationToken ct);

    // ---------------------------------------------------- registration & lifecycle

    /// <summary>Registers a name, reporting the resulting expiry.</summary>
    Task<DynadotReply<DynadotExpiry>> RegisterAsync(
        DynadotConnection connection, DynadotPurchase purchase, CancellationToken ct);

    /// <summary>Renews a name to a stated new-expiry year.</summary>
    Task<DynadotReply<DynadotExpiry>> RenewAsync(
        DynadotConnection connection, DynadotDomainName domain, int years, int expiryYear, CancellationToken ct);

    /// <summary>Opens a transfer of an existing name in to the account.</summary>
    Task<DynadotReply> TransferInAsync(
        DynadotConnection connection, DynadotTransfer transfer, CancellationToken ct);

    /// <summary>Cancels a pending transfer order.</summary>
    Task<DynadotReply> CancelTransferAsync(
        DynadotConnection connection, DynadotDomainName domain, DynadotTransferOrder order,
        CancellationToken ct);

    // ---------------------------------------------------- set writes

    /// <summary>Points the registration at an ordered list of nameservers.</summary>
    Task<DynadotReply> SetNameserversAsync(
        DynadotConnection connection, DynadotDomainName domain, IReadOnlyList<string> nameservers,
        CancellationToken ct);

    /// <summary>Sets what the name does at expiry.</summary>
    Task<DynadotReply> SetRenewOptionAsync(
        DynadotConnection connection, DynadotDomainName domain, DynadotRenewOption option, CancellationToken ct);

    /// <summary>Sets how much of the contact data shows publicly.</summary>
    Task<DynadotReply> SetPrivacyAsync(
        DynadotConnection connection, DynadotDomainName domain, DynadotPrivacy privacy, CancellationToken ct);

    /// <summary>Locks or unlocks the name against transfer away.</summary>
    Task<DynadotReply> SetLockAsync(
        DynadotConnection connection, DynadotDomainName domain, bool locked, CancellationToken ct);

    /// <summary>Records a contact, returning the contact id it is filed under.</summary>
    Task<DynadotReply<DynadotContactId>> CreateContactAsync(
        DynadotConnection connection, RegistrarContact contact, CancellationToken ct);

    /// <summary>Points a registration at contacts already filed under a contact id.</summary>
    Task<DynadotReply> SetContactsAsync(
        DynadotConnection connection, DynadotDomainName domain, DynadotContactId contactId, CancellationToken ct);

    /// <summary>Writes one DNS record.</summary>
    Task<DynadotReply> AddRecordAsync(
        DynadotConnection connection, DynadotDomainName domain, RegistrarDnsRecord record, CancellationToken ct);

    /// <summary>Removes one DNS record.</summary>
    Task<DynadotReply> RemoveRecordAsync(
        DynadotConnection connection, DynadotDomainName domain, RegistrarDnsRecord record, CancellationToken ct);
}
