/*
 * Reads and edits the DNS records of a Dynadot domain through IDynadotApi, after
 * DynadotDomainLoader has resolved the connection, name and current domain data. Each method that
 * changes records first refuses records that DynadotDnsRecords.IsAcceptable rejects. LoadZoneAsync
 * then stops on a failed load or on a zone that is not hosted. The loaded record list is checked
 * before any API call, so a repeated request answers AlreadyDone instead of being sent again. Api
 * replies become OperationResult values through Answer and DynadotOutcomes.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Application.Interfaces;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Application;

internal sealed class DynadotDnsOperations
{
    private readonly IDynadotApi _api;
    private readonly DynadotDomainLoader _loader;

    public DynadotDnsOperations(IDynadotApi api, DynadotDomainLoader loader)
    {
        _api = api;
        _loader = loader;
    }

    /// <summary>
    /// This read does not check ZoneHosted, so a domain whose zone is not hosted still returns the
    /// Records it was loaded with; only the changing methods go through LoadZoneAsync.
    /// </summary>
    public async Task<ValueResult<IReadOnlyList<RegistrarDnsRecord>, RegistrarRefusalReason>> GetDnsRecordsAsync(
        RegistrarDomainContext context, CancellationToken ct)
    {
        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(context.Connection, context.Domain, ct);
        return loaded.Failure is { } failure
            ? DynadotOutcomes.ValueFailure<IReadOnlyList<RegistrarDnsRecord>>(failure)
            : ValueResult<IReadOnlyList<RegistrarDnsRecord>, RegistrarRefusalReason>.Done(loaded.Value.Records);
    }

    public async Task<OperationResult<RegistrarRefusalReason>> AddDnsRecordAsync(
        RegistrarDnsRecordContext context, CancellationToken ct)
    {
        if (!DynadotDnsRecords.IsAcceptable(context.Record))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RecordNotSupported);
        }

        DynadotZone zone = await LoadZoneAsync(context.Connection, context.Domain, ct);
        if (zone.Refusal is { } refused)
        {
            return refused;
        }

        // Comparing against the freshly loaded records makes adding idempotent: a record that is
        // already present returns AlreadyDone without calling the API.
        if (DynadotDnsRecords.Holds(zone.Loaded.Value.Records, context.Record))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return Answer(await _api.AddRecordAsync(zone.Loaded.Connection, zone.Loaded.Name, context.Record, ct));
    }

    /// <summary>
    /// An update is an add of Updated followed by a removal of Current, both decided against the
    /// records loaded once at the start.
    /// </summary>
    public async Task<OperationResult<RegistrarRefusalReason>> UpdateDnsRecordAsync(
        RegistrarDnsRecordUpdateContext context, CancellationToken ct)
    {
        // Both sides must be acceptable; if either is not, nothing is loaded.
        if (!DynadotDnsRecords.IsAcceptable(context.Current) || !DynadotDnsRecords.IsAcceptable(context.Updated))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RecordNotSupported);
        }

        DynadotZone zone = await LoadZoneAsync(context.Connection, context.Domain, ct);
        if (zone.Refusal is { } refused)
        {
            return refused;
        }

        IReadOnlyList<RegistrarDnsRecord> records = zone.Loaded.Value.Records;
        bool currentPresent = DynadotDnsRecords.Holds(records, context.Current);
        bool updatedPresent = DynadotDnsRecords.Holds(records, context.Updated);

        // With Current gone, an Updated that is already present is taken as applied; if neither is
        // present, the record to change is NotFound.
        if (!currentPresent)
        {
            return updatedPresent ? OperationResult<RegistrarRefusalReason>.AlreadyDone() : OperationResult<RegistrarRefusalReason>.NotFound();
        }

        // When Same reports the two records as equal, only an equal Ttl counts as done; a
        // differing Ttl is refused as RecordNotSupported rather than sent.
        if (DynadotDnsRecords.Same(context.Current, context.Updated))
        {
            return context.Current.Ttl == context.Updated.Ttl
                ? OperationResult<RegistrarRefusalReason>.AlreadyDone()
                : OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RecordNotSupported);
        }

        // Adding first means a failed add returns before anything is removed, so Current stays in
        // place; if Updated already exists, only the removal runs.
        if (!updatedPresent)
        {
            DynadotReply added = await _api.AddRecordAsync(zone.Loaded.Connection, zone.Loaded.Name, context.Updated, ct);
            if (added.Failure is not null)
            {
                return Answer(added);
            }
        }

        // A failed removal is reported as the result even though the add before it has already
        // gone through, so both records can then be present.
        return Answer(await _api.RemoveRecordAsync(
            zone.Loaded.Connection, zone.Loaded.Name, context.Current, ct));
    }

    public async Task<OperationResult<RegistrarRefusalReason>> DeleteDnsRecordAsync(
        RegistrarDnsRecordRemovalContext context, CancellationToken ct)
    {
        if (!DynadotDnsRecords.IsAcceptable(context.Record))
        {
            return OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RecordNotSupported);
        }

        DynadotZone zone = await LoadZoneAsync(context.Connection, context.Domain, ct);
        if (zone.Refusal is { } refused)
        {
            return refused;
        }

        // Deleting a record that is not in the zone returns AlreadyDone, so repeated deletes
        // succeed.
        if (!DynadotDnsRecords.Holds(zone.Loaded.Value.Records, context.Record))
        {
            return OperationResult<RegistrarRefusalReason>.AlreadyDone();
        }

        return Answer(await _api.RemoveRecordAsync(zone.Loaded.Connection, zone.Loaded.Name, context.Record, ct));
    }

    /// <summary>Резолвит домен и отсекает случаи, когда работать с его зоной нельзя или бессмысленно.</summary>
    private async Task<DynadotZone> LoadZoneAsync(
        RegistrarConnection connection, RegistrarDomain domain, CancellationToken ct)
    {
        DynadotLoaded<DynadotDomainInfo> loaded = await _loader.LoadDomainAsync(connection, domain, ct);

        if (loaded.Failure is { } failure)
        {
            return DynadotZone.Ended(DynadotOutcomes.ActionFailure(failure));
        }

        // A domain whose zone is not hosted is refused with RecordNotSupported, so no record call
        // reaches the API for it.
        return loaded.Value.ZoneHosted
            ? DynadotZone.Open(loaded)
            : DynadotZone.Ended(OperationResult<RegistrarRefusalReason>.Refused(RegistrarRefusalReason.RecordNotSupported));
    }

    /// <summary>
    /// Maps any reply failure through DynadotOutcomes.ActionFailure; a reply without a failure is
    /// Done.
    /// </summary>
    private static OperationResult<RegistrarRefusalReason> Answer(DynadotReply reply)
    {
        return reply.Failure is { } failure
            ? DynadotOutcomes.ActionFailure(failure)
            : OperationResult<RegistrarRefusalReason>.Done();
    }
}
