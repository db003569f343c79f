/*
 * Sends each registrar operation to Dynadot as one DynadotCall, built from an operation name, HTTP
 * method, path, subject domain, signing flag and optional JSON body, through the shared
 * DynadotHttp layer. Operations that return data go through QueryAsync, which runs a per-operation
 * reader on a successful reply, and setting changes go through ChangeAsync, which only confirms
 * the reply. In both paths a refused reply becomes a classified DynadotFailure through FailureOf,
 * which logs it. Busy answers, unclassifiable errors and successful replies with missing or
 * unparsable fields are thrown rather than returned, so a caller gets a value, a classified
 * refusal, or an exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Configuration;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Mapping;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;
using Microsoft.Extensions.Logging;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

/// <summary>
/// Talks to the Dynadot REST API v2, one operation per method.
/// </summary>
internal sealed class DynadotApiClient : IDynadotApi
{
    /// <summary>
    /// Shared sending layer; every public method makes exactly one SendAsync call through it, via
    /// QueryAsync or ChangeAsync.
    /// </summary>
    private readonly DynadotHttp _http;
    /// <summary>
    /// Used only by FailureOf, to record each classified refusal.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>Constructs the client over one shared HTTP layer.</summary>
    public DynadotApiClient(DynadotHttp http, ILogger logger)
    {
        _http = http;
        _logger = logger;
    }

    /// <inheritdoc />
    public Task<DynadotReply<DynadotDomainInfo>> GetDomainAsync(DynadotConnection connection, DynadotDomainName domain, CancellationToken ct)
    {
        // The reader receives the requested domain along with the reply data, and a null result
        // from it is treated as an unexpected answer even though the HTTP call succeeded.
        DynadotCall call = new(DynadotOperations.GetDomain, HttpMethod.Get, DynadotPaths.Domain(domain.Name), domain.Name, Signed: true);
        return QueryAsync(connection, call, reply => DynadotDomainReader.Read(domain, DynadotAnswers.Data<DynadotDomainDataWire>(call, reply))
                                                    ?? throw DynadotAnswers.Unexpected(call, reply), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<RegistrarAvailability>> CheckAvailabilityAsync(DynadotConnection connection, DynadotDomainName domain, CancellationToken ct)
    {
        // This call goes unsigned, unlike the other domain calls.
        DynadotCall call = new(DynadotOperations.CheckAvailability, HttpMethod.Get, DynadotPaths.DomainResource(domain.Name, DynadotResources.Search), domain.Name, Signed: false);
        // ReadAvailability turns a premium name into an unavailable result, so a successful reply
        // can still report false.
        return QueryAsync(connection, call, reply => ReadAvailability(call, reply), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<DynadotExpiry>> RegisterAsync(DynadotConnection connection, DynadotPurchase purchase, CancellationToken ct)
    {
        // An empty nameserver list is sent as null rather than as an empty list, and the
        // authorization code slot is null because this is a new registration.
        DynadotOrderBodyWire body = OrderBody(purchase.Years, null, purchase.Contacts,
                                              purchase.Nameservers.Count == 0 ? null : purchase.Nameservers,
                                              purchase.Privacy);

        // The body is serialized once here, so the call carries finished JSON and no wire object.
        DynadotCall call = new(DynadotOperations.Register, HttpMethod.Post, DynadotPaths.DomainResource(purchase.Domain.Name, DynadotResources.Register),
                               purchase.Domain.Name, Signed: true, JsonBody: DynadotJson.Write(body));
        return QueryAsync(connection, call, reply => ReadExpiry(call, reply), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<DynadotExpiry>> RenewAsync(DynadotConnection connection, DynadotDomainName domain, int years, int expiryYear, CancellationToken ct)
    {
        // Years and expiryYear are passed through unchecked; the new expiry comes back through
        // ReadExpiry, which throws if the date is missing.
        DynadotCall call = new(DynadotOperations.Renew, HttpMethod.Post, DynadotPaths.DomainResource(domain.Name, DynadotResources.Renew),
                               domain.Name, Signed: true, JsonBody: DynadotJson.Write(new DynadotRenewBodyWire(years, expiryYear)));
        return QueryAsync(connection, call, reply => ReadExpiry(call, reply), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> TransferInAsync(DynadotConnection connection, DynadotTransfer transfer, CancellationToken ct)
    {
        // The transfer period is the fixed DynadotLimits.TransferYears rather than a caller
        // choice, the EPP code fills the authorization slot, and nameservers are always null here.
        DynadotOrderBodyWire body = OrderBody(DynadotLimits.TransferYears, transfer.EppCode, transfer.Contacts, null, transfer.Privacy);
        DynadotCall call = new(DynadotOperations.TransferIn, HttpMethod.Post, DynadotPaths.DomainResource(transfer.Domain.Name, DynadotResources.TransferIn),
                               transfer.Domain.Name, Signed: true, JsonBody: DynadotJson.Write(body));
        return ChangeAsync(connection, call, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<IReadOnlyList<DynadotTransferOrder>>> GetTransfersAsync(DynadotConnection connection, DynadotDomainName domain, CancellationToken ct)
    {
        // This call goes unsigned as well.
        DynadotCall call = new(DynadotOperations.GetTransfers, HttpMethod.Get, DynadotPaths.TransferStatus(domain.Name), domain.Name, Signed: false);
        // Any malformed entry makes ReadTransfers throw, so the caller never gets a partial list.
        return QueryAsync(connection, call, reply => ReadTransfers(call, reply), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> CancelTransferAsync(DynadotConnection connection, DynadotDomainName domain, DynadotTransferOrder order, CancellationToken ct)
    {
        // The path is keyed by the order id, but the domain is still the call's subject for
        // failure classification and is also sent in the body.
        DynadotCall call = new(DynadotOperations.CancelTransfer, HttpMethod.Post, DynadotPaths.Order(order.OrderId, DynadotResources.CancelTransfer),
                               domain.Name, Signed: true, JsonBody: DynadotJson.Write(new DynadotCancelBodyWire(domain.Name)));
        return ChangeAsync(connection, call, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<RegistrarEppCode>> GetAuthCodeAsync(DynadotConnection connection, DynadotDomainName domain, CancellationToken ct)
    {
        // Signed, unlike the availability and transfer-status reads.
        DynadotCall call = new(DynadotOperations.GetAuthCode, HttpMethod.Get, DynadotPaths.DomainResource(domain.Name, DynadotResources.AuthCode),
                               domain.Name, Signed: true);

        return QueryAsync(connection, call, reply =>
        {
            // The code is trimmed before the check, so a whitespace-only or missing code counts as
            // an unexpected answer.
            string? code = DynadotAnswers.Data<DynadotAuthCodeWire>(call, reply).AuthCode?.Trim();
            return string.IsNullOrEmpty(code) ? throw DynadotAnswers.Unexpected(call, reply) : new RegistrarEppCode(code);
        }, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> SetNameserversAsync(DynadotConnection connection, DynadotDomainName domain, IReadOnlyList<string> nameservers, CancellationToken ct)
    {
        // The list is sent as given; an empty list is not turned into null the way RegisterAsync
        // does.
        DynadotNameserversBodyWire body = new(nameservers);
        return ChangeAsync(connection, Put(DynadotOperations.SetNameservers, domain, DynadotResources.Nameservers, body), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> SetRenewOptionAsync(DynadotConnection connection, DynadotDomainName domain, DynadotRenewOption option, CancellationToken ct)
    {
        // DynadotWords.Word supplies the wire spelling of the enum value.
        DynadotRenewOptionBodyWire body = new(DynadotWords.Word(option));
        return ChangeAsync(connection, Put(DynadotOperations.SetRenewOption, domain, DynadotResources.RenewOption, body), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> SetPrivacyAsync(DynadotConnection connection, DynadotDomainName domain, DynadotPrivacy privacy, CancellationToken ct)
    {
        DynadotPrivacyBodyWire body = new(DynadotWords.Word(privacy));
        return ChangeAsync(connection, Put(DynadotOperations.SetPrivacy, domain, DynadotResources.Privacy, body), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> SetLockAsync(DynadotConnection connection, DynadotDomainName domain, bool locked, CancellationToken ct)
    {
        DynadotLockBodyWire body = new(locked);
        return ChangeAsync(connection, Put(DynadotOperations.SetLock, domain, DynadotResources.Lock, body), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<RegistrarContact>> GetContactAsync(DynadotConnection connection, DynadotContactId contactId, CancellationToken ct)
    {
        // Contact calls have no domain subject, so FailureOf classifies their errors with a null
        // subject.
        DynadotCall call = new(DynadotOperations.GetContact, HttpMethod.Get, DynadotPaths.Contact(contactId.Id), null, Signed: true);

        return QueryAsync(connection, call, reply =>
        {
            // A reply without a contact and a contact the mapper cannot convert both count as
            // unexpected.
            DynadotContactWire contact = DynadotAnswers.Data<DynadotContactDataWire>(call, reply).Contact
                                         ?? throw DynadotAnswers.Unexpected(call, reply);
            return DynadotContactMapper.FromWire(contact) ?? throw DynadotAnswers.Unexpected(call, reply);
        }, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply<DynadotContactId>> CreateContactAsync(DynadotConnection connection, RegistrarContact contact, CancellationToken ct)
    {
        DynadotCall call = new(DynadotOperations.CreateContact, HttpMethod.Post, DynadotPaths.Contacts, null, Signed: true,
                               JsonBody: DynadotJson.Write(new DynadotContactBodyWire(DynadotContactMapper.ToWire(contact))));

        return QueryAsync(connection, call, reply =>
        {
            // A missing id becomes 0, so missing, zero and negative ids are all rejected; for
            // example 42 yields DynadotContactId(42) and null throws.
            int id = DynadotAnswers.Data<DynadotContactIdWire>(call, reply).ContactId ?? 0;
            return id <= 0 ? throw DynadotAnswers.Unexpected(call, reply) : new DynadotContactId(id);
        }, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> SetContactsAsync(DynadotConnection connection, DynadotDomainName domain, DynadotContactId contactId, CancellationToken ct)
    {
        // The same id fills all four contact slots, so id 7 produces (7, 7, 7, 7).
        DynadotDomainContactsBodyWire body = new(contactId.Id, contactId.Id, contactId.Id, contactId.Id);
        return ChangeAsync(connection, Put(DynadotOperations.SetContacts, domain, DynadotResources.DomainContacts, body), ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> AddRecordAsync(DynadotConnection connection, DynadotDomainName domain, RegistrarDnsRecord record, CancellationToken ct)
    {
        // An added record is built with addToCurrent true, while a removed record passes null.
        DynadotCall call = new(DynadotOperations.AddRecord, HttpMethod.Post, DynadotPaths.DomainResource(domain.Name, DynadotResources.Records),
                               domain.Name, Signed: true,
                               JsonBody: DynadotJson.Write(DynadotRecordMapper.ToBody(record, addToCurrent: true)));
        // Adding is a POST and removing is a DELETE on the same records resource, told apart by
        // method and by the addToCurrent value.
        return ChangeAsync(connection, call, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> RemoveRecordAsync(DynadotConnection connection, DynadotDomainName domain, RegistrarDnsRecord record, CancellationToken ct)
    {
        // This DELETE carries a JSON body describing the record to remove.
        DynadotCall call = new(DynadotOperations.RemoveRecord, HttpMethod.Delete, DynadotPaths.DomainResource(domain.Name, DynadotResources.Records),
                               domain.Name, Signed: true,
                               JsonBody: DynadotJson.Write(DynadotRecordMapper.ToBody(record, addToCurrent: null)));
        return ChangeAsync(connection, call, ct);
    }

    /// <inheritdoc />
    public Task<DynadotReply> GetAccountAsync(DynadotConnection connection, CancellationToken ct)
    {
        DynadotCall call = new(DynadotOperations.GetAccount, HttpMethod.Get, DynadotPaths.Account, null, Signed: true);
        // The account body is confirmed but not read, so the result only says whether the signed
        // call was accepted or refused.
        return ChangeAsync(connection, call, ct);
    }

    /// <summary>
    /// Builds the order shared by RegisterAsync and TransferInAsync, mapping each of the four role
    /// contacts to wire form separately.
    /// </summary>
    private static DynadotOrderBodyWire OrderBody(int years, string? authCode, DynadotRoleContacts contacts,
                                                  IReadOnlyList<string>? nameservers, bool privacy)
    {
        // The privacy flag maps to exactly two settings: true becomes Full and false becomes Off.
        DynadotOrderWire order = new(years, authCode,
                                     DynadotContactMapper.ToWire(contacts.Registrant),
                                     DynadotContactMapper.ToWire(contacts.Admin),
                                     DynadotContactMapper.ToWire(contacts.Technical),
                                     DynadotContactMapper.ToWire(contacts.Billing),
                                     nameservers,
                                     DynadotWords.Word(privacy ? DynadotPrivacy.Full : DynadotPrivacy.Off));
        return new DynadotOrderBodyWire(order);
    }

    /// <summary>
    /// Every setting change goes through this helper, so every one is a signed PUT on a resource
    /// of the domain.
    /// </summary>
    private static DynadotCall Put<TBody>(string operation, DynadotDomainName domain, string resource, TBody body)
    {
        // Signed, with the domain as both path segment and subject.
        return new DynadotCall(operation, HttpMethod.Put, DynadotPaths.DomainResource(domain.Name, resource),
                               domain.Name, Signed: true, JsonBody: DynadotJson.Write(body));
    }

    /// <summary>
    /// Both the available flag and the premium value must be present and recognized, or the whole
    /// reply is unexpected.
    /// </summary>
    private static RegistrarAvailability ReadAvailability(DynadotCall call, DynadotHttpReply reply)
    {
        DynadotAvailabilityWire wire = DynadotAnswers.Data<DynadotAvailabilityWire>(call, reply);

        // TryFlag must succeed and also yield a non-null value; a flag that parses to null is
        // rejected too.
        if (!DynadotWireValues.TryFlag(wire.Available, out bool? available) || available is null)
        {
            throw DynadotAnswers.Unexpected(call, reply);
        }

        // A premium value that DynadotWords.IsPremium cannot map to a bool is rejected instead of
        // being read as false.
        if (wire.Premium is null || DynadotWords.IsPremium(wire.Premium) is not bool premium)
        {
            throw DynadotAnswers.Unexpected(call, reply);
        }

        // Only an available premium name changes the answer: available true with premium true
        // gives false with reason Premium, available true with premium false gives true, and
        // available false gives plain false either way.
        return available.Value && premium
            ? new RegistrarAvailability(false) { Reason = RegistrarAvailabilityReason.Premium }
            : new RegistrarAvailability(available.Value);
    }

    private static DynadotExpiry ReadExpiry(DynadotCall call, DynadotHttpReply reply)
    {
        DynadotExpiryWire wire = DynadotAnswers.Data<DynadotExpiryWire>(call, reply);

        // Both a failed parse and a parse to null throw, so a returned DynadotExpiry always holds
        // a date.
        return DynadotWireValues.TryTimestamp(wire.ExpirationDate, out DateTimeOffset? expiresAt) && expiresAt is not null
            ? new DynadotExpiry(expiresAt.Value)
            : throw DynadotAnswers.Unexpected(call, reply);
    }

    private static IReadOnlyList<DynadotTransferOrder> ReadTransfers(DynadotCall call, DynadotHttpReply reply)
    {
        // When the status list is missing, the loop runs over an empty array and an empty list is
        // returned.
        List<DynadotTransferOrder> orders = [];

        foreach (DynadotTransferItemWire item in DynadotAnswers.Data<DynadotTransferDataWire>(call, reply).DomainTransferStatusList
                 ?? [])
        {
            // An item is accepted only if it is non-null and has a usable order id and a
            // recognized transfer state; otherwise the whole read throws.
            if (item is null || DynadotWireValues.OrderId(item.OrderId) is not string orderId ||
                item.TransferStatus is null || DynadotWords.TransferState(item.TransferStatus) is not DynadotTransferState state)
            {
                throw DynadotAnswers.Unexpected(call, reply);
            }

            orders.Add(new DynadotTransferOrder(orderId, state));
        }

        return orders;
    }

    /// <summary>
    /// The reader runs only on success, and any exception it throws reaches the caller unchanged; a
    /// refusal never calls the reader.
    /// </summary>
    private async Task<DynadotReply<T>> QueryAsync<T>(DynadotConnection connection, DynadotCall call,
                                                      Func<DynadotHttpReply, T> read, CancellationToken ct) where T : class
    {
        DynadotHttpReply reply = await _http.SendAsync(connection, call, ct);

        // FailureOf may itself throw, so the refused branch does not always return.
        return reply.IsSuccess
            ? DynadotReply<T>.Answered(read(reply))
            : DynadotReply<T>.Refused(FailureOf(call, reply));
    }

    private async Task<DynadotReply> ChangeAsync(DynadotConnection connection, DynadotCall call, CancellationToken ct)
    {
        DynadotHttpReply reply = await _http.SendAsync(connection, call, ct);

        if (!reply.IsSuccess)
        {
            return DynadotReply.Refused(FailureOf(call, reply));
        }

        // A successful status alone is not enough; the reply must also pass Confirm before
        // Accepted is returned.
        DynadotAnswers.Confirm(call, reply);
        return DynadotReply.Accepted;
    }

    /// <summary>
    /// Decides what one refused answer means: a busy answer is thrown as such,
    /// otherwise the error is classified for the call's subject and logged;
    /// an error that cannot be classified is a failure to answer.
    /// </summary>
    private DynadotFailure FailureOf(DynadotCall call, DynadotHttpReply reply)
    {
        // The error is parsed from both the HTTP status and the body.
        DynadotError error = DynadotErrorReader.Read(reply.Status, reply.Body);

        if (DynadotFailures.IsBusy(error))
        {
            // A busy answer is thrown, so callers never receive it as an ordinary refusal.
            throw DynadotAnswers.Busy(call, reply);
        }

        // Classification uses the call's subject, which is null for contact and account calls; an
        // error with no known class is rethrown as an unexpected answer.
        DynadotFailure failure = DynadotFailures.Classify(error, call.Subject)
                                 ?? throw DynadotAnswers.Unexpected(call, reply);

        // Logs the numeric status and the request id so a refusal can be matched to the service's
        // own records.
        _logger.LogInformation("Dynadot refused {Operation} with HTTP {Status} as {Failure} (request {RequestId}).",
                               call.Operation, (int)reply.Status, failure, reply.RequestId);

        return failure;
    }
}
