using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

/// <summary>
/// Operations that change a domain's settings: nameservers, contacts, the registrar lock, auto-renewal and WHOIS privacy. Each one loads
/// the domain first, works out whether the setting already holds the wanted value (saying so without a useless write), and then
/// reads the answer to find out whether Dynadot accepted or refused it.
/// </summary>
internal sealed class DynadotSettingsOperations
{
    private readonly IDynadotApi _api;
    private readonly DynadotDomainLoader _loader;

    /// <summary>Instantiate the operations.</summary>
    /// <param name="api">Dynadot's answering interface.</param>
    /// <param name="loader">Loads the domain and the connection it was read with.</param>
    public DynadotSettingsOperations(IDynadotApi api, DynadotDomainLoader loader)
    {
        _api = api;
        _loader = loader;
    }

    /// <summary>Replaces the domain's nameserver hosts.</summary>
    /// <param name="context">The connection, the domain and the wanted hosts.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<OperationResult<RegistrarRefusalReason>> SetNameserversAsync(
        RegistrarNameserversContext context,
        CancellationToken ct)
    {
        var wanted = DynadotHostName.NormalizeServers(context.Nameservers);
        // A null or empty list after normalizing is refused before any load, so a domain is never
        // left with no nameservers.
        if (wanted is not { Count: > 0 })
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.CannotUpdate);
        }

        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ActionFailure(loadFailure);
        }

        // The loaded servers are compared with the normalized list, so the same hosts written in a
        // different form count as already done.
        return DynadotHostName.SameServers(loaded.Value.Nameservers, wanted)
            ? OperationResult<RegistrarRefusalReason>.AlreadyDone()
            : Answer(await _api.SetNameserversAsync(loaded.Connection, loaded.Name, wanted, ct));
    }

    /// <summary>Switches the domain's automatic renewal on or off.</summary>
    /// <param name="context">The connection, the domain and the wanted switch.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<OperationResult<RegistrarRefusalReason>> SetAutoRenewAsync(
        RegistrarFlagContext context,
        CancellationToken ct)
    {
        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ActionFailure(loadFailure);
        }

        // Turning renewal off maps to DoNot. Any other renew option on record counts as different
        // from both values, so it is overwritten.
        var wanted = context.Enabled ? DynadotRenewOption.Auto : DynadotRenewOption.DoNot;
        if (loaded.Value.RenewOption == wanted)
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return Answer(await _api.SetRenewOptionAsync(loaded.Connection, loaded.Name, wanted, ct));
    }

    /// <summary>Puts WHOIS privacy — the hidden-contacts service — on or takes it off.</summary>
    /// <param name="context">The connection, the domain and the wanted switch.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<OperationResult<RegistrarRefusalReason>> SetWhoisPrivacyAsync(
        RegistrarFlagContext context,
        CancellationToken ct)
    {
        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ActionFailure(loadFailure);
        }

        // Enabling always asks for Full privacy. A domain holding any other privacy level is
        // rewritten to Full or Off.
        var wanted = context.Enabled ? DynadotPrivacy.Full : DynadotPrivacy.Off;
        if (loaded.Value.Privacy == wanted)
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return Answer(await _api.SetPrivacyAsync(loaded.Connection, loaded.Name, wanted, ct));
    }

    /// <summary>Locks or unlocks the domain at the registry.</summary>
    /// <param name="context">The connection, the domain and the wanted switch.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<OperationResult<RegistrarRefusalReason>> SetRegistrarLockAsync(
        RegistrarFlagContext context,
        CancellationToken ct)
    {
        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ActionFailure(loadFailure);
        }

        if (loaded.Value.Locked == context.Enabled)
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return Answer(await _api.SetLockAsync(loaded.Connection, loaded.Name, context.Enabled, ct));
    }

    /// <summary>Reads the contact set the domain points at.</summary>
    /// <param name="context">The connection and the domain whose contacts are read.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<ValueResult<RegistrarContact, RegistrarRefusalReason>> GetContactAsync(
        RegistrarDomainContext context,
        CancellationToken ct)
    {
        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ValueFailure<RegistrarContact>(loadFailure);
        }

        // The same 0-or-less rule as SetContactAsync applies. The domain has no registrant to
        // read, which is reported as not found rather than as a failure.
        var registrantId = loaded.Value.RegistrantContactId ?? 0;
        if (registrantId <= 0)
        {
            return ValueResult<RegistrarContact, RegistrarRefusalReason>.NotFound();
        }

        var registrant = await _api.GetContactAsync(loaded.Connection, new DynadotContactId(registrantId), ct);
        return registrant.Failure is { } contactFailure
            ? DynadotOutcomes.ValueFailure<RegistrarContact>(contactFailure)
            : ValueResult<RegistrarContact, RegistrarRefusalReason>.Done(registrant.Value);
    }

    /// <summary>
    /// Builds a contact record, saves it with Dynadot and points the domain at it for every role. The registrant record already there is
    /// left alone when the incoming one says the same thing, so no contact record piles up for nothing.
    /// </summary>
    /// <param name="context">The connection, the domain and the contact set the caller wants.</param>
    /// <param name="ct">Propagates notification that the action should be cancelled.</param>
    public async Task<OperationResult<RegistrarRefusalReason>> SetContactAsync(
        RegistrarContactContext context,
        CancellationToken ct)
    {
        // These three checks run before the domain is loaded, so a refused request makes no call
        // to Dynadot.
        if (!DynadotExtendedAttributes.CanBeSent(context.ExtendedAttributes))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.Unsupported);
        }

        if (!DynadotContacts.AreComplete(context.Contact, context.RoleContacts))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.IncompleteContact);
        }

        // Only one contact record is created below and handed to SetContactsAsync, so differing
        // per-role contacts could not be kept and are refused here.
        if (DynadotContacts.HasSeparateRoles(DynadotContacts.RolesOf(context.Contact, context.RoleContacts)))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.ConflictingContacts);
        }

        var loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        if (loaded.Failure is { } loadFailure)
        {
            return DynadotOutcomes.ActionFailure(loadFailure);
        }

        // The comparison and the created record both use the normalized form, so differences that
        // normalizing removes do not cause a new contact.
        var wanted = DynadotContacts.Normalize(context.Contact);

        // A missing registrant id becomes 0, and any id of 0 or less counts as "no registrant on
        // record". The comparison is then skipped and a contact is always created.
        var existingId = loaded.Value.RegistrantContactId ?? 0;
        if (existingId > 0)
        {
            var current = await _api.GetContactAsync(loaded.Connection, new DynadotContactId(existingId), ct);
            // A failed read of the current registrant does not stop the change. It only skips the
            // "already the same" shortcut, so a new contact is created and assigned anyway.
            if (current.Failure is null && DynadotContacts.Same(wanted, current.Value))
            {
                return OperationResult<RegistrarRefusalReason>.AlreadyDone();
            }
        }

        // The domain is only pointed at the new contact when creating it succeeds. If creating
        // fails, the domain keeps its old contacts.
        var created = await _api.CreateContactAsync(loaded.Connection, wanted, ct);
        if (created.Failure is { } createFailure)
        {
            return DynadotOutcomes.ActionFailure(createFailure);
        }

        return Answer(await _api.SetContactsAsync(loaded.Connection, loaded.Name, created.Value, ct));
    }

    /// <summary>A reply carrying a failure becomes that failure's outcome; any other reply is taken as done.</summary>
    private static OperationResult<RegistrarRefusalReason> Answer(DynadotReply reply)
        => reply.Failure is { } failure
            ? DynadotOutcomes.ActionFailure(failure)
            : OperationResult<RegistrarRefusalReason>.Done();
}
