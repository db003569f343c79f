namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// The error member of a refusal, carrying Dynadot's own sentence.
/// </summary>
internal sealed record DynadotErrorWire(string? Description);
