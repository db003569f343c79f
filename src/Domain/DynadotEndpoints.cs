/*
 * Maps a Dynadot environment to its API host name, and any value other than Live or Sandbox throws
 * ArgumentOutOfRangeException. DynadotConnection uses this host to build and check its https base
 * address.
 */
using System;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotEndpoints
{
    public const string LiveHost = "api.dynadot.com";
    public const string SandboxHost = "api-sandbox.dynadot.com";

    public static string HostOf(DynadotEnvironment environment) => environment switch
    {
        DynadotEnvironment.Live => LiveHost,
        DynadotEnvironment.Sandbox => SandboxHost,
        _ => throw new ArgumentOutOfRangeException(nameof(environment), environment, "Not a Dynadot environment."),
    };
}
