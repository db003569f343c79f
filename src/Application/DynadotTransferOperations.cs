/*
 * Runs the Dynadot side of domain transfers: starting an incoming transfer, checking whether it
 * has finished, cancelling a pending one, unlocking a domain for an outgoing transfer and reading
 * its EPP code. Most methods first ask whether the domain is already in the account. A NotFound
 * reply there is not an error but means "not registered yet", and the code then turns to the
 * domain's transfer orders. Those orders are read through ReadOrdersAsync, which turns NotFound
 * into an empty list. Methods taking a RegistrarDomainContext load the domain through the loader
 * and then reuse the connection and name it returns. Calls that repeat finished or submitted work
 * answer AlreadyDone or AlreadyQueued.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

internal sealed class DynadotTransferOperations
{
    private readonly IDynadotApi _api;
    private readonly DynadotDomainLoader _loader;

    public DynadotTransferOperations(IDynadotApi api, DynadotDomainLoader loader)
    {
        _api = api;
        _loader = loader;
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> TransferAsync(
        RegistrarTransferContext context, CancellationToken ct)
    {
        // An unusable connection is reported as Denied before any other input is checked, so it
        // hides a bad name or a missing EPP code in the same request.
        DynadotConnection? connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return DynadotOutcomes.Denied<RegistrarOrder>();
        }

        DynadotDomainName? domain = DynadotDomainName.TryParse(context.DomainName);
        if (domain is null)
        {
            return Refused(RegistrarRefusalReason.NameInvalid);
        }

        if (string.IsNullOrWhiteSpace(context.EppCode))
        {
            return Refused(RegistrarRefusalReason.EppCodeMissing);
        }

        // Only the exact year count in DynadotLimits.TransferYears is accepted. Any other count is
        // refused rather than adjusted.
        if (context.Years != DynadotLimits.TransferYears)
        {
            return Refused(RegistrarRefusalReason.RegistrarOperationFailed);
        }

        if (!DynadotExtendedAttributes.CanBeSent(context.ExtendedAttributes))
        {
            return Refused(RegistrarRefusalReason.TldUnavailable);
        }

        if (!DynadotContacts.AreComplete(context.Contact, context.RoleContacts))
        {
            return Refused(RegistrarRefusalReason.ContactIncomplete);
        }

        // The domain is looked up before anything is sent. A retried transfer that has already
        // completed is then answered as AlreadyDone with its order, rather than submitting a
        // second transfer.
        DynadotReply<DynadotDomainInfo> existing = await _api.GetDomainAsync(connection, domain, ct);

        DynadotFailure? failure = existing.Failure;
        if (failure is null)
        {
            // A domain found in Failed status is refused. Any other status counts as the transfer
            // having finished.
            return existing.Value.Status == DynadotDomainStatus.Failed
                ? Refused(RegistrarRefusalReason.RegistrarOperationFailed)
                : ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(OrderOf(existing.Value));
        }

        // Only NotFound lets the transfer go ahead, since the domain is not in the account yet.
        // Any other failure ends the call.
        if (failure != DynadotFailure.NotFound)
        {
            return DynadotOutcomes.Refused<RegistrarOrder>(failure.Value);
        }

        DynadotReply<IReadOnlyList<DynadotTransferOrder>> orders = await ReadOrdersAsync(connection, domain, ct);

        failure = orders.Failure;
        if (failure is not null)
        {
            return DynadotOutcomes.Refused<RegistrarOrder>(failure.Value);
        }

        // An order still under way means a transfer was already submitted, so the request is
        // answered as queued and not sent again.
        if (orders.Value.Any(order => order.IsUnderWay))
        {
            return DynadotOutcomes.AlreadyQueued(domain);
        }

        var request = new DynadotTransfer(
            domain,
            context.EppCode.Trim(),
            context.WhoisPrivacy,
            DynadotContacts.RolesOf(context.Contact, context.RoleContacts));

        failure = (await _api.TransferInAsync(connection, request, ct)).Failure;

        // An OrderExists reply gets the same AlreadyQueued answer as an under-way order found in
        // the listing. A null failure means Dynadot accepted the request, so it is reported as a
        // newly queued order.
        return failure switch
        {
            null => ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(DynadotOutcomes.Queued(domain)),
            DynadotFailure.OrderExists => DynadotOutcomes.AlreadyQueued(domain),
            { } reason => DynadotOutcomes.Refused<RegistrarOrder>(reason),
        };
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> CheckDomainActiveAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        // While the domain is not yet in the account, the answer comes from its transfer orders
        // instead of the domain record.
        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);

        DynadotFailure? failure = loaded.Failure;
        if (failure is null)
        {
            return loaded.Value.Status == DynadotDomainStatus.Failed
                ? Refused(RegistrarRefusalReason.RegistrarOperationFailed)
                : ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(OrderOf(loaded.Value));
        }

        // A NotFound failure is not final here; AnswerFromOrdersAsync decides between queued,
        // NotFound and NotPermitted.
        return failure != DynadotFailure.NotFound
            ? DynadotOutcomes.Refused<RegistrarOrder>(failure.Value)
            : await AnswerFromOrdersAsync(context, ct);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> CancelTransferAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        DynadotConnection? connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.AuthenticationFailed);
        }

        DynadotDomainName? domain = DynadotDomainName.TryParse(context.Domain.Name);
        if (domain is null)
        {
            return OperationResult<RegistrarRefusalReason>.NotFound();
        }

        // A domain already registered has no transfer left to cancel, so finding it is the refusal
        // case. As before, NotFound is what lets the call go on.
        DynadotReply<DynadotDomainInfo> registered = await _api.GetDomainAsync(connection, domain, ct);

        DynadotFailure? failure = registered.Failure;
        if (failure is null)
        {
            // The domain is registered already, so there's no transfer left to cancel.
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.NotPermitted);
        }

        if (failure != DynadotFailure.NotFound)
        {
            return DynadotOutcomes.ActionFailure(failure.Value);
        }

        DynadotReply<IReadOnlyList<DynadotTransferOrder>> orders = await ReadOrdersAsync(connection, domain, ct);

        failure = orders.Failure;
        if (failure is not null)
        {
            return DynadotOutcomes.ActionFailure(failure.Value);
        }

        // No orders at all means there was never a transfer to cancel.
        if (orders.Value.Count == 0)
        {
            return OperationResult<RegistrarRefusalReason>.NotFound();
        }

        // Only the first Pending order is cancelled. If orders exist but none is Pending, the
        // transfer is treated as settled and AlreadyDone is returned.
        DynadotTransferOrder? pending =
            orders.Value.FirstOrDefault(order => order.State == DynadotTransferState.Pending);

        if (pending is null)
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        failure = (await _api.CancelTransferAsync(connection, domain, pending, ct)).Failure;
        return failure is { } reason
            ? DynadotOutcomes.ActionFailure(reason)
            : OperationResult<RegistrarRefusalReason>.Done();
    }

    public async Task<OperationResult<RegistrarRefusalReason>> InitiateOutgoingTransferAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);

        DynadotFailure? failure = loaded.Failure;
        if (failure is not null)
        {
            return DynadotOutcomes.ActionFailure(failure.Value);
        }

        // An already unlocked domain needs no call. Otherwise clearing the lock is the only step
        // this method takes toward the outgoing transfer.
        if (loaded.Value.Locked == false)
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        // The lock is cleared with the connection and name that the loader resolved, not with raw
        // values from the context.
        return (failure = (await _api.SetLockAsync(loaded.Connection, loaded.Name, false, ct)).Failure) is not null
            ? DynadotOutcomes.ActionFailure(failure.Value)
            : OperationResult<RegistrarRefusalReason>.Done();
    }

    public async Task<ValueResult<RegistrarEppCode, RegistrarRefusalReason>> GetEppCodeAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);

        DynadotFailure? failure = loaded.Failure;
        if (failure is not null)
        {
            return DynadotOutcomes.ValueFailure<RegistrarEppCode>(failure.Value);
        }

        // The auth code is requested only after the domain loaded, so a domain outside the account
        // gets the loader's failure without a second API call.
        DynadotReply<RegistrarEppCode> authCode = await _api.GetAuthCodeAsync(loaded.Connection, loaded.Name, ct);

        return (failure = authCode.Failure) is null
            ? ValueResult<RegistrarEppCode, RegistrarRefusalReason>.Done(authCode.Value)
            : DynadotOutcomes.ValueFailure<RegistrarEppCode>(failure.Value);
    }

    private async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> AnswerFromOrdersAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        // Only the context reaches this method, so the connection and name are built again here.
        DynadotConnection? connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return DynadotOutcomes.Denied<RegistrarOrder>();
        }

        DynadotDomainName? domain = DynadotDomainName.TryParse(context.Domain.Name);
        if (domain is null)
        {
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.NotFound();
        }

        DynadotReply<IReadOnlyList<DynadotTransferOrder>> orders = await ReadOrdersAsync(connection, domain, ct);

        DynadotFailure? failure = orders.Failure;
        if (failure is not null)
        {
            return DynadotOutcomes.Refused<RegistrarOrder>(failure.Value);
        }

        if (orders.Value.Any(order => order.IsUnderWay))
        {
            // An order under way reads as Done with a queued order, not as NotFound. Callers can
            // then tell an ongoing transfer from none at all.
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(DynadotOutcomes.Queued(domain));
        }

        // Orders that exist but are no longer under way, with the domain still absent from the
        // account, are refused as NotPermitted.
        return orders.Value.Count == 0
            ? ValueResult<RegistrarOrder, RegistrarRefusalReason>.NotFound()
            : Refused(RegistrarRefusalReason.NotPermitted);
    }

    private async Task<DynadotReply<IReadOnlyList<DynadotTransferOrder>>> ReadOrdersAsync(
        DynadotConnection connection, DynadotDomainName domain, CancellationToken ct)
    {
        DynadotReply<IReadOnlyList<DynadotTransferOrder>> orders = await _api.GetTransfersAsync(connection, domain, ct);

        // NotFound becomes an empty list, so callers test Count == 0 or Any instead of handling a
        // failure. Every other failure is passed through unchanged.
        return orders.Failure == DynadotFailure.NotFound
            ? DynadotReply<IReadOnlyList<DynadotTransferOrder>>.Answered([])
            : orders;
    }

    private static RegistrarOrder OrderOf(DynadotDomainInfo info) =>
        new(info.Name.Name, info.ExpiresAt, SafeToDelete: false);

    private static ValueResult<RegistrarOrder, RegistrarRefusalReason> Refused(RegistrarRefusalReason reason) =>
        ValueResult<RegistrarOrder, RegistrarRefusalReason>.Refused(reason);
}
