/*
 * Immutable record holding two integers, Duration and Year, with no range checks.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotRenewBodyWire(int Duration, int Year);
