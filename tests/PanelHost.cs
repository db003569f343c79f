/*
 * Builds the environment for each test: a registrar with two accounts, and a DynadotGateway whose
 * PanelHandlerTransport sends requests to that registrar, with no logging and the system clock.
 * Helpers build connections and domain contexts on the first account, register names through the
 * gateway, and check Refused results in a single assertion.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Microsoft.Extensions.Logging.Abstractions;
using Stubs.Dynadot;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Tests;

/// <summary>The host's part in the tests: the gateway over the registrar stand-in, with two accounts.</summary>
internal sealed class PanelHost
{
    public PanelHost()
    {
        // The Registrar property initializer runs before this constructor body, so the accounts
        // are added to an existing instance.
        Registrar.AddAccount("key-1", "secret-1");
        Registrar.AddAccount("key-2", "secret-2");
        Gateway = new DynadotGateway(new PanelHandlerTransport(Registrar), NullLogger.Instance, TimeProvider.System);
    }

    public DynadotStandIn Registrar { get; } = new();

    public DynadotGateway Gateway { get; }

    public RegistrarConnection Connection { get; } = Settings("key-1", "secret-1");

    public RegistrarConnection Other { get; } = Settings("key-2", "secret-2");

    public static RegistrarConnection Settings(string key, string secret)
    {
        // ToConnection reads each setting by name through the lambda, so a name missing from this
        // dictionary throws KeyNotFoundException.
        var stored = new Dictionary<string, string> { ["api_username"] = key, ["api_key"] = secret, ["test_mode"] = "TRUE" };
        return DynadotGateway.ToConnection(name => stored[name]);
    }

    public RegistrarDomainContext On(string name) => new(Connection, new RegistrarDomain(name));

    public RegistrarFlagContext Flag(string name, bool enabled) => new(Connection, new RegistrarDomain(name), enabled);

    /// <summary>Registers a name for a year through the plug-in; with no nameservers its zone is hosted.</summary>
    public async Task<RegistrarOrder> RegisterAsync(string name, RegistrarConnection? connection = null, params string[] nameservers)
    {
        // Defaults to the first account and a one-year term, with auto-renew and privacy off; the
        // tests that expect AlreadyDone when switching these off rely on that.
        var order = await Gateway.RegisterAsync(
            new(connection ?? Connection, name, 1, DomainRulesTests.Ana, new RegistrarRoleContacts(), nameservers, false, false), default);
        Assert.Equal(ResultOutcome.Done, order.Outcome);
        return order.Value!;
    }

    public async Task<IReadOnlyList<RegistrarDnsRecord>> RecordsAsync(string name) =>
        (await Gateway.GetDnsRecordsAsync(On(name), default)).Value!;

    /// <summary>
    /// Outcome and reason are compared as one tuple, so a failure message shows both.
    /// </summary>
    public static void Refused<TReason>(TReason reason, OperationResult<TReason> result)
        where TReason : struct, Enum =>
        Assert.Equal((ResultOutcome.Refused, (TReason?)reason), (result.Outcome, result.Reason));

    public static void Refused<T, TReason>(TReason reason, ValueResult<T, TReason> result)
        where TReason : struct, Enum =>
        Assert.Equal((ResultOutcome.Refused, (TReason?)reason), (result.Outcome, result.Reason));

    /// <summary>
    /// Every record gets a TTL of 3600 and a null first field.
    /// </summary>
    public static RegistrarDnsRecord Record(RegistrarDnsRecordType type, string host, string value, int? priority = null) =>
        new(null, type, host, value, 3600, priority);
}
