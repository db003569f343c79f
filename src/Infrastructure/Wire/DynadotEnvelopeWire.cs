namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// The envelope around a read: CODE echoes the HTTP status and DATA carries what was read.
/// </summary>
internal sealed record DynadotEnvelopeWire<T>(int? Code, T? Data)
    where T : class;
