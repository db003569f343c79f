using System;
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// A DNS method's answer to "can this domain be edited?". Either the zone loaded,
/// or the operation has already ended.
/// </summary>
internal sealed class DynadotZone
{
    /// <summary>
    /// This is null exactly when Refusal is set.
    /// </summary>
    private readonly DynadotLoaded<DynadotDomainInfo>? _loaded;

    /// <summary>
    /// The constructor is private, so a zone is created only by Open or Ended. Each sets exactly
    /// one of the two values, never both or neither.
    /// </summary>
    private DynadotZone(
        DynadotLoaded<DynadotDomainInfo>? loaded, OperationResult<RegistrarRefusalReason>? refusal)
    {
        _loaded = loaded;
        Refusal = refusal;
    }

    /// <summary>
    /// How the operation ended, when it never reached the zone. Empty when
    /// <see cref="Loaded"/> carries the zone.
    /// </summary>
    public OperationResult<RegistrarRefusalReason>? Refusal { get; }

    /// <summary>The loaded domain and the connection that was really used.</summary>
    public DynadotLoaded<DynadotDomainInfo> Loaded => _loaded
        ?? throw new InvalidOperationException("The operation ended, so no zone is loaded.");

    public static DynadotZone Open(DynadotLoaded<DynadotDomainInfo> loaded) => new(loaded, null);

    public static DynadotZone Ended(OperationResult<RegistrarRefusalReason> refusal) => new(null, refusal);
}
