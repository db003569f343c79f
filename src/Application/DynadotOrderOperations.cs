/*
 * Checks availability, registers and renews Dynadot domains. Each entry point validates the
 * connection settings, the domain name and the request locally before calling IDynadotApi, and
 * maps any DynadotFailure through DynadotOutcomes. Registration and renewal first read what the
 * registrar already holds, so a repeated request answers AlreadyDone, and an OrderExists reply
 * becomes AlreadyQueued. After a new registration, or for a domain the account already holds,
 * ApplyRenewOptionAsync brings the renew option in line with the requested AutoRenew. If that call
 * fails it throws DynadotApiException instead of returning a refusal.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// Регистрация, продление и проверка занятости домена Dynadot.
/// </summary>
internal sealed class DynadotOrderOperations
{
    private readonly IDynadotApi _api;
    private readonly DynadotDomainLoader _loader;

    public DynadotOrderOperations(IDynadotApi api, DynadotDomainLoader loader)
    {
        _api = api;
        _loader = loader;
    }

    public async Task<ValueResult<RegistrarAvailability, RegistrarRefusalReason>> CheckAvailabilityAsync(
        RegistrarAvailabilityContext context, CancellationToken ct)
    {
        // Settings that cannot form a DynadotConnection end in Denied, and an unparsable name is
        // refused as InvalidDomainName, both without an API call.
        DynadotConnection? connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return DynadotOutcomes.Denied<RegistrarAvailability>();
        }

        DynadotDomainName? domain = DynadotDomainName.TryParse(context.DomainName);
        if (domain is null)
        {
            return ValueResult<RegistrarAvailability, RegistrarRefusalReason>.Refused(RegistrarRefusalReason.InvalidDomainName);
        }

        DynadotReply<RegistrarAvailability> reply = await _api.CheckAvailabilityAsync(connection, domain, ct);
        return reply.Failure is { } failure
            ? DynadotOutcomes.Refused<RegistrarAvailability>(failure)
            : ValueResult<RegistrarAvailability, RegistrarRefusalReason>.Done(reply.Value);
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RegisterAsync(
        RegistrarRegisterContext context, CancellationToken ct)
    {
        DynadotConnection? connection = DynadotConnection.TryCreate(context.Connection);
        if (connection is null)
        {
            return DynadotOutcomes.Denied<RegistrarOrder>();
        }

        DynadotDomainName? domain = DynadotDomainName.TryParse(context.DomainName);
        if (domain is null)
        {
            return Refused(RegistrarRefusalReason.InvalidDomainName);
        }

        // Years must lie within MinYears and MaxYears inclusive; values outside that range are
        // refused before any other check.
        if (context.Years is < DynadotLimits.MinYears or > DynadotLimits.MaxYears)
        {
            return Refused(RegistrarRefusalReason.InvalidRegistration);
        }

        // The checks run in a fixed order, and the first one that fails decides the refusal
        // reason.
        if (!DynadotExtendedAttributes.CanBeSent(context.ExtendedAttributes))
        {
            return Refused(RegistrarRefusalReason.UnsupportedExtendedAttributes);
        }

        if (!DynadotContacts.AreComplete(context.Contact, context.RoleContacts))
        {
            return Refused(RegistrarRefusalReason.ContactRejected);
        }

        // NormalizeServers returns null for a list it rejects; otherwise the normalized list, not
        // the raw input, goes into the purchase.
        IReadOnlyList<string>? nameservers = DynadotHostName.NormalizeServers(context.Nameservers);
        if (nameservers is null)
        {
            return Refused(RegistrarRefusalReason.InvalidNameservers);
        }

        DynadotRenewOption wanted = context.AutoRenew ? DynadotRenewOption.Auto : DynadotRenewOption.DoNot;

        // The domain is looked up before buying. A successful lookup means the account already
        // holds it, so nothing is purchased.
        DynadotReply<DynadotDomainInfo> held = await _api.GetDomainAsync(connection, domain, ct);

        // У аккаунта домен уже есть: новый заказ не создаётся, а досчитывается то,
        // что ещё не соответствует запросу.
        if (held.Failure is null)
        {
            return await AnswerFromHeldAsync(connection, held.Value, wanted, ct);
        }

        // Only NotFound leads on to a purchase; any other lookup failure is returned as the
        // refusal.
        if (held.Failure is not DynadotFailure.NotFound)
        {
            return DynadotOutcomes.Refused<RegistrarOrder>(held.Failure.Value);
        }

        var purchase = new DynadotPurchase(
            domain,
            context.Years,
            context.WhoisPrivacy,
            nameservers,
            DynadotContacts.RolesOf(context.Contact, context.RoleContacts));

        DynadotReply<DynadotExpiry> reply = await _api.RegisterAsync(connection, purchase, ct);

        // OrderExists means an order for this domain is already pending, which is answered as
        // queued rather than as a refusal.
        if (reply.Failure is DynadotFailure.OrderExists)
        {
            return DynadotOutcomes.AlreadyQueued(domain);
        }

        if (reply.Failure is { } refusal)
        {
            return DynadotOutcomes.Refused<RegistrarOrder>(refusal);
        }

        // Passing current as null makes ApplyRenewOptionAsync always send the option after a
        // purchase. If that call fails, the method throws even though the domain has been
        // registered.
        await ApplyRenewOptionAsync(connection, domain, wanted, current: null, ct);

        return ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(new RegistrarOrder(domain.Name, reply.Value.ExpiresAt, false));
    }

    public async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> RenewAsync(
        RegistrarRenewContext context, CancellationToken ct)
    {
        if (context.Years is < DynadotLimits.MinYears or > DynadotLimits.MaxYears)
        {
            return Refused(RegistrarRefusalReason.InvalidRegistration);
        }

        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);

        if (loaded.Failure is { } failure)
        {
            return DynadotOutcomes.ValueFailure<RegistrarOrder>(failure);
        }

        // A loaded domain without ExpiresAt cannot be renewed by years, so it throws
        // DynadotApiException with Unexpected instead of returning a refusal.
        DateTimeOffset expiresAt = loaded.Value.ExpiresAt
                                   ?? throw new DynadotApiException(
                                       DynadotOperations.GetDomain, DynadotUnavailableKind.Unexpected, null, DynadotApiException.NoRequest);

        // Срок у регистратора уже дальше известного на запрошенные годы: продление уже прошло.
        if (context.CurrentExpiresAt is { } known && expiresAt >= known.AddYears(context.Years))
        {
            // For a known expiry X and Years 2, a registrar expiry at or after X plus two years
            // answers AlreadyDone with that expiry, while X plus one year goes on to renew.
            // Without CurrentExpiresAt this check is skipped.
            return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(new RegistrarOrder(loaded.Name.Name, expiresAt, false));
        }

        // Along with Years, the call gets the UTC calendar year of the expiry that was just
        // loaded.
        DynadotReply<DynadotExpiry> reply =
            await _api.RenewAsync(loaded.Connection, loaded.Name, context.Years, expiresAt.UtcDateTime.Year, ct);

        if (reply.Failure is DynadotFailure.OrderExists)
        {
            return DynadotOutcomes.AlreadyQueued(loaded.Name);
        }

        return reply.Failure is { } refusal
            ? DynadotOutcomes.ValueFailure<RegistrarOrder>(refusal)
            : ValueResult<RegistrarOrder, RegistrarRefusalReason>.Done(new RegistrarOrder(loaded.Name.Name, reply.Value.ExpiresAt, false));
    }

    /// <summary>
    /// Домен уже есть у аккаунта. Неактивный отклоняется; у активного лишь доводится
    /// опция продления до запрошенной, и заказ считается выполненным.
    /// </summary>
    private async Task<ValueResult<RegistrarOrder, RegistrarRefusalReason>> AnswerFromHeldAsync(
        DynadotConnection connection, DynadotDomainInfo held, DynadotRenewOption wanted, CancellationToken ct)
    {
        // A held domain that is not Active is refused as InvalidRegistration.
        if (held.Status != DynadotDomainStatus.Active)
        {
            return Refused(RegistrarRefusalReason.InvalidRegistration);
        }

        // For a held domain, only the renew option is changed. The requested years, nameservers,
        // contacts and privacy are not applied, and the order reports the expiry the domain
        // already has.
        await ApplyRenewOptionAsync(connection, held.Name, wanted, held.RenewOption, ct);
        return ValueResult<RegistrarOrder, RegistrarRefusalReason>.AlreadyDone(new RegistrarOrder(held.Name.Name, held.ExpiresAt, false));
    }

    private async Task ApplyRenewOptionAsync(
        DynadotConnection connection, DynadotDomainName domain, DynadotRenewOption wanted,
        DynadotRenewOption? current, CancellationToken ct)
    {
        // Lifted nullable equality makes a null current unequal to any wanted value, so the API is
        // called whenever the current option is unknown.
        if (current == wanted)
        {
            return;
        }

        // A failed option change throws DynadotApiException with Incomplete and does not pass on
        // the reply's failure, because the domain itself has already been handled.
        DynadotReply reply = await _api.SetRenewOptionAsync(connection, domain, wanted, ct);
        if (reply.Failure is not null)
        {
            throw new DynadotApiException(DynadotOperations.SetRenewOption, DynadotUnavailableKind.Incomplete, null, DynadotApiException.NoRequest);
        }
    }

    private static ValueResult<RegistrarOrder, RegistrarRefusalReason> Refused(RegistrarRefusalReason reason)
    {
        return ValueResult<RegistrarOrder, RegistrarRefusalReason>.Refused(reason);
    }
}
