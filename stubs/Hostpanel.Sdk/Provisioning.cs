// Stands in for the host panel's plugin SDK (no registry serves it): the connection test and the transport.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Provisioning;

/// <summary>How a connection test ended.</summary>
public sealed record PanelConnectionTestResult(PanelConnectionOutcome Outcome)
{
    public static PanelConnectionTestResult Connected() => new(PanelConnectionOutcome.Connected);

    public static PanelConnectionTestResult Failed(PanelConnectionOutcome outcome) => new(outcome);
}

/// <summary>The HTTP clients the host lends a plug-in.</summary>
public interface IPanelTransport
{
    HttpClient CreateClient();
}

/// <summary>
/// The host's part: every client sends through one given handler, so no request leaves the process.
/// </summary>
public sealed class PanelHandlerTransport(HttpMessageHandler handler) : IPanelTransport
{
    // The handler outlives each client, since the plug-in makes one client per request.
    public HttpClient CreateClient() => new(handler, disposeHandler: false);
}
