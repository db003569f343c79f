using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// Turns a Dynadot failure into the result the host reads. The one mapping from a failure to a
/// refusal reason lives here.
/// </summary>
internal static class DynadotOutcomes
{
    /// <summary>
    /// Unusable settings are refused as AuthenticationFailed before any request.
    /// </summary>
    public static ValueResult<T, RegistrarRefusalReason> Denied<T>() =>
        ValueResult<T, RegistrarRefusalReason>.Refused(RegistrarRefusalReason.AuthenticationFailed);

    /// <summary>
    /// Every failure, NotFound included, becomes a refusal with its reason.
    /// </summary>
    public static ValueResult<T, RegistrarRefusalReason> Refused<T>(DynadotFailure failure) =>
        ValueResult<T, RegistrarRefusalReason>.Refused(ReasonOf(failure));

    /// <summary>
    /// NotFound becomes the NotFound result; every other failure a refusal with its reason.
    /// </summary>
    public static ValueResult<T, RegistrarRefusalReason> ValueFailure<T>(DynadotFailure failure) =>
        failure == DynadotFailure.NotFound
            ? ValueResult<T, RegistrarRefusalReason>.NotFound()
            : Refused<T>(failure);

    /// <summary>
    /// NotFound becomes the NotFound result; every other failure a refusal with its reason.
    /// </summary>
    public static OperationResult<RegistrarRefusalReason> ActionFailure(DynadotFailure failure) =>
        failure == DynadotFailure.NotFound
            ? OperationResult<RegistrarRefusalReason>.NotFound()
            : OperationResult<RegistrarRefusalReason>.Refused(ReasonOf(failure));

    /// <summary>
    /// A request Dynadot still has queued, so no expiry is known yet.
    /// </summary>
    public static RegistrarOrder Queued(DynadotDomainName domain) =>
        new(domain.Name, ExpiresAt: null, SafeToDelete: false);

    /// <summary>
    /// An earlier request for the name is still queued, so this one is already done.
    /// </summary>
    public static ValueResult<RegistrarOrder, RegistrarRefusalReason> AlreadyQueued(DynadotDomainName domain) =>
        ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(Queued(domain));

    private static RegistrarRefusalReason ReasonOf(DynadotFailure failure) => failure switch
    {
        DynadotFailure.NotFound => RegistrarRefusalReason.DomainNotFound,
        DynadotFailure.DomainUnavailable => RegistrarRefusalReason.DomainUnavailable,
        DynadotFailure.ContactInvalid => RegistrarRefusalReason.ContactRejected,
        DynadotFailure.NameserverInvalid => RegistrarRefusalReason.InvalidNameservers,
        DynadotFailure.InsufficientFunds => RegistrarRefusalReason.InsufficientFunds,
        DynadotFailure.AccessDenied => RegistrarRefusalReason.AuthenticationFailed,
        DynadotFailure.OrderExists => RegistrarRefusalReason.OrderPending,
        _ => throw new ArgumentOutOfRangeException(nameof(failure), failure, "Not a Dynadot failure."),
    };
}
