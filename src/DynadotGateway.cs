/*
 * Wires one Dynadot API client into five operation objects and forwards each registrar call to one
 * of them unchanged. The client is built over the host's transport, with a response deadline kept
 * on the given clock. All five operations share that client, and the order, transfer, settings and
 * DNS operations also share one domain loader; the account operations take the logger in its
 * place. The gateway stores no credentials and adds no checks, since each call's context or
 * connection carries its own settings, so every result, refusal and fault comes from the operation
 * it forwards to.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Lifecycle;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Microsoft.Extensions.Logging;
using Renrelia.Hostpanel.Plugins.Dynadot.Application;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure;

namespace Renrelia.Hostpanel.Plugins.Dynadot;

/// <summary>
/// The gateway: the class the host creates. It joins one Dynadot client to the operations and hands each
/// of the host's calls to the operation that answers it.
/// </summary>
public sealed class DynadotGateway
{
    /// <summary>
    /// Set once in the constructor and never replaced; each field answers one group of the host's
    /// calls.
    /// </summary>
    private readonly DynadotAccountOperations _account;
    private readonly DynadotOrderOperations _orders;
    private readonly DynadotTransferOperations _transfers;
    private readonly DynadotSettingsOperations _settings;
    private readonly DynadotDnsOperations _dns;

    /// <summary>Joins the plug-in over what the host lends it.</summary>
    /// <param name="transport">The host's HTTP transport.</param>
    /// <param name="logger">The host's logger.</param>
    /// <param name="time">The clock the response deadline is measured on.</param>
    public DynadotGateway(IPanelTransport transport, ILogger logger, TimeProvider time)
    {
        // The deadline comes from DynadotLimits and is measured on the injected TimeProvider
        // rather than the wall clock, which is what lets HttpFaultTests end a call by advancing a
        // fake clock. The logger goes to this client and to the account operations below, and to
        // nothing else.
        var api = new DynadotApiClient(new DynadotHttp(transport, DynadotLimits.ResponseDeadline, time), logger);
        // One loader, over the same client, is shared by the order, transfer, settings and DNS
        // operations, so all four read domains through one client and one transport.
        var loader = new DynadotDomainLoader(api);
        _account = new DynadotAccountOperations(api, logger);
        _orders = new DynadotOrderOperations(api, loader);
        _transfers = new DynadotTransferOperations(api, loader);
        _settings = new DynadotSettingsOperations(api, loader);
        _dns = new DynadotDnsOperations(api, loader);
    }

    /// <summary>Builds a call's connection from the plug-in's stored settings, read by key.</summary>
    public static RegistrarConnection ToConnection(Func<string, string> read) => DynadotSettings.ToConnection(read);

    /// <summary>
    /// Connection tests and status reports go to the account operations; as HttpFaultTests shows, a
    /// refused connection comes back as an Unreachable outcome in the result rather than as an
    /// exception.
    /// </summary>
    public Task<PanelConnectionTestResult> TestConnectionAsync(RegistrarTestConnectionContext context, CancellationToken ct) =>
        _account.TestConnectionAsync(context, ct);

    public Task<PluginStatusReport> GetStatusAsync(RegistrarConnection connection, CancellationToken ct) =>
        _account.GetStatusAsync(connection, ct);

    /// <summary>
    /// Availability, register and renew share the order operations; HttpFaultTests shows a failing
    /// service makes an availability check throw DynadotApiException rather than return a refusal.
    /// </summary>
    public Task<ValueResult<RegistrarAvailability, RegistrarRefusalReason>> CheckAvailabilityAsync(
        RegistrarAvailabilityContext context, CancellationToken ct) =>
        _orders.CheckAvailabilityAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RegisterAsync(
        RegistrarRegisterContext context, CancellationToken ct) =>
        _orders.RegisterAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RenewAsync(
        RegistrarRenewContext context, CancellationToken ct) =>
        _orders.RenewAsync(context, ct);

    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> TransferAsync(
        RegistrarTransferContext context, CancellationToken ct) =>
        _transfers.TransferAsync(context, ct);

    /// <summary>
    /// Checking whether a domain is active is answered by the transfer operations, not the order
    /// operations, together with cancelling a transfer, the outgoing transfer and the EPP code.
    /// </summary>
    public Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> CheckDomainActiveAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        _transfers.CheckDomainActiveAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> CancelTransferAsync(RegistrarDomainContext context, CancellationToken ct) =>
        _transfers.CancelTransferAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> InitiateOutgoingTransferAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        _transfers.InitiateOutgoingTransferAsync(context, ct);

    public Task<ValueResult<RegistrarEppCode, RegistrarRefusalReason>> GetEppCodeAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        _transfers.GetEppCodeAsync(context, ct);

    /// <summary>
    /// Nameservers, the three flag calls and both contact calls go to the settings operations; each
    /// flag call carries its on or off value in RegistrarFlagContext.Enabled.
    /// </summary>
    public Task<OperationResult<RegistrarRefusalReason>> SetNameserversAsync(
        RegistrarNameserversContext context, CancellationToken ct) =>
        _settings.SetNameserversAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetAutoRenewAsync(RegistrarFlagContext context, CancellationToken ct) =>
        _settings.SetAutoRenewAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetWhoisPrivacyAsync(RegistrarFlagContext context, CancellationToken ct) =>
        _settings.SetWhoisPrivacyAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetRegistrarLockAsync(RegistrarFlagContext context, CancellationToken ct) =>
        _settings.SetRegistrarLockAsync(context, ct);

    public Task<ValueResult<RegistrarContact, RegistrarRefusalReason>> GetContactAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        _settings.GetContactAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> SetContactAsync(RegistrarContactContext context, CancellationToken ct) =>
        _settings.SetContactAsync(context, ct);

    /// <summary>
    /// The four DNS record calls go to the DNS operations; an update's context carries both the
    /// current and the updated record.
    /// </summary>
    public Task<ValueResult<IReadOnlyList<RegistrarDnsRecord>, RegistrarRefusalReason>> GetDnsRecordsAsync(
        RegistrarDomainContext context, CancellationToken ct) =>
        _dns.GetDnsRecordsAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> AddDnsRecordAsync(RegistrarDnsRecordContext context, CancellationToken ct) =>
        _dns.AddDnsRecordAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> UpdateDnsRecordAsync(
        RegistrarDnsRecordUpdateContext context, CancellationToken ct) =>
        _dns.UpdateDnsRecordAsync(context, ct);

    public Task<OperationResult<RegistrarRefusalReason>> DeleteDnsRecordAsync(
        RegistrarDnsRecordRemovalContext context, CancellationToken ct) =>
        _dns.DeleteDnsRecordAsync(context, ct);
}
