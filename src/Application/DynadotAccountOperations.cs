/*
 * Turns a stored registrar connection into a connection-test verdict and a health report, using an
 * account lookup as the probe. TestConnectionAsync first checks that a usable DynadotConnection
 * can be built. It then calls GetAccountAsync and sorts the reply, or a DynadotApiException, into
 * one of four outcomes. GetStatusAsync runs the same test and turns each outcome into a health
 * level with a fixed detail text. The class holds no state beyond the injected API client and
 * logger, so the two methods can be called in any order.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

using global::Hostpanel.Sdk.Plugins.Enums;
using global::Hostpanel.Sdk.Plugins.Lifecycle;
using global::Hostpanel.Sdk.Plugins.Provisioning;
using global::Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;
using Microsoft.Extensions.Logging;

/// <summary>
/// Proves a connection with a read-only account lookup and answers a connection test and the status
/// report with it.
/// </summary>
internal sealed class DynadotAccountOperations
{
    /// <summary>
    /// These three texts are used only by GetStatusAsync, one for each unhealthy outcome.
    /// </summary>
    private const string NotConfiguredDetail = "The API key or the API secret is missing or not usable.";
    private const string AuthenticationFailedDetail = "Dynadot refused the API key or the API secret.";
    private const string UnreachableDetail = "Dynadot could not be reached.";

    private readonly IDynadotApi _api;
    private readonly ILogger _logger;

    public DynadotAccountOperations(IDynadotApi api, ILogger logger)
    {
        _api = api;
        _logger = logger;
    }

    public async Task<PanelConnectionTestResult> TestConnectionAsync(
        RegistrarTestConnectionContext context,
        CancellationToken ct)
    {
        // A null result means the stored settings cannot form a connection, and the API is then
        // never called.
        var connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return PanelConnectionTestResult.Failed(PanelConnectionOutcome.ConnectionNotConfigured);
        }

        try
        {
            var reply = await _api.GetAccountAsync(connection, ct);
            // A failure inside the reply is sorted here. Only AccessDenied counts as an
            // authentication problem, and every other failure kind is reported as unreachable.
            return reply.Failure is null
                ? PanelConnectionTestResult.Connected()
                : PanelConnectionTestResult.Failed(
                    reply.Failure == DynadotFailure.AccessDenied
                        ? PanelConnectionOutcome.AuthenticationFailed
                        : PanelConnectionOutcome.Unreachable);
        }
        catch (DynadotApiException ex)
        {
            // Only the exception kind is logged. Exception types other than DynadotApiException
            // are not caught and reach the caller.
            _logger.LogWarning("The Dynadot connection test failed with {Kind}.", ex.Kind);
            return PanelConnectionTestResult.Failed(PanelConnectionOutcome.Unreachable);
        }
    }

    public async Task<PluginStatusReport> GetStatusAsync(RegistrarConnection connection, CancellationToken ct)
    {
        // The status check reuses the connection test, so it also makes one live account lookup
        // each time.
        var result = await TestConnectionAsync(new RegistrarTestConnectionContext(connection), ct);
        // Connected is the only healthy result. The default arm throws for any outcome beyond the
        // four handled here.
        return result.Outcome switch
        {
            PanelConnectionOutcome.Connected =>
                new PluginStatusReport(PluginHealth.Healthy),
            PanelConnectionOutcome.ConnectionNotConfigured =>
                new PluginStatusReport(PluginHealth.Unhealthy, NotConfiguredDetail),
            PanelConnectionOutcome.AuthenticationFailed =>
                new PluginStatusReport(PluginHealth.Unhealthy, AuthenticationFailedDetail),
            PanelConnectionOutcome.Unreachable =>
                new PluginStatusReport(PluginHealth.Unhealthy, UnreachableDetail),
            _ => throw new ArgumentOutOfRangeException(nameof(connection), result.Outcome, "Not a known outcome."),
        };
    }
}
