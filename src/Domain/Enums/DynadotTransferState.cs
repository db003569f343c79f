namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

/// <summary>
/// How far a transfer order is along.
/// </summary>
internal enum DynadotTransferState
{
    /// <summary>
    /// Starts at 1, so a default zero value matches no state.
    /// </summary>
    Pending = 1,
    Transferred = 2,
    Failed = 3,
}
