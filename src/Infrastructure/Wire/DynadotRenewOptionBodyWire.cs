/*
 * Immutable record holding a single renew option string, with no validation.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotRenewOptionBodyWire(string RenewOption);
