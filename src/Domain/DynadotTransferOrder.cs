namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

/// <summary>
/// A snapshot of where one order stands — its identity and how far it has gone.
/// </summary>
internal sealed record DynadotTransferOrder(string OrderId, DynadotTransferState State)
{
    /// <summary>
    /// Whether the order is pending or already transferred.
    /// </summary>
    public bool IsUnderWay => State is DynadotTransferState.Pending or DynadotTransferState.Transferred;
}
