/*
 * DynadotAnswers.Confirm throws unless this nullable Code equals the HTTP reply status.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

internal sealed record DynadotStatusWire(int? Code, string? Message, DynadotErrorWire? Error);
