/*
 * Runs each registrar job of DynadotGateway against the registrar held by PanelHost and checks the
 * outcome the gateway reports: Done, AlreadyDone, NotFound, or Refused with a reason. xUnit builds
 * a new class instance for every test, so each test gets its own PanelHost through _host, and
 * domains registered in one test never reach another. Most tests follow one shape. They seed state
 * with _host.RegisterAsync, call a gateway method, repeat the call to show it reports AlreadyDone,
 * and then try an unknown domain and the refused inputs. Outcome and value are often compared as
 * one tuple or record, so a single assertion pins both.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Hostpanel.Sdk.Plugins.Results;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;
using static Renrelia.Hostpanel.Plugins.Dynadot.Tests.PanelHost;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Tests;

/// <summary>One test a job in ../shared/jobs.md, through the gateway over the registrar stand-in.</summary>
public sealed class JobTests
{
    /// <summary>
    /// A fresh host per test, with two registrar accounts; Connection is the first account and
    /// Other is the second.
    /// </summary>
    private readonly PanelHost _host = new();

    private DynadotGateway Gateway => _host.Gateway;

    [Fact]
    public async Task TestConnection()
    {
        // The configured pair connects. A known key with a wrong secret gives
        // AuthenticationFailed. An empty key gives ConnectionNotConfigured, a separate outcome
        // from a failed login.
        Assert.Equal(PanelConnectionOutcome.Connected, (await Gateway.TestConnectionAsync(new(_host.Connection), default)).Outcome);
        Assert.Equal(PanelConnectionOutcome.AuthenticationFailed,
            (await Gateway.TestConnectionAsync(new(Settings("key-1", "wrong-secret")), default)).Outcome);
        Assert.Equal(PanelConnectionOutcome.ConnectionNotConfigured,
            (await Gateway.TestConnectionAsync(new(Settings("", "secret-1")), default)).Outcome);
    }

    [Fact]
    public async Task GetStatus()
    {
        Assert.Equal(PluginHealth.Healthy, (await Gateway.GetStatusAsync(_host.Connection, default)).Health);
        // The whole status record is compared, so the exact message text is part of the expected
        // result for an unknown key.
        Assert.Equal(new(PluginHealth.Unhealthy, "Dynadot refused the API key or the API secret."),
            await Gateway.GetStatusAsync(Settings("key-9", "secret-1"), default));
    }

    [Fact]
    public async Task CheckAvailability()
    {
        // The name is owned by the second account, so the first connection must see it as taken
        // even though it is not in its own account.
        await _host.RegisterAsync("taken.com", _host.Other);
        // Flags the name on the registrar so that availability reports it as premium.
        _host.Registrar.MarkPremium("gold.com");
        // Local helper that keeps only the availability value and ignores the outcome.
        RegistrarAvailability? Check(ValueResult<RegistrarAvailability, RegistrarRefusalReason> result) => result.Value;

        // Upper case and a trailing dot do not make the name invalid; it is still reported as
        // available.
        Assert.Equal(new(true), Check(await Gateway.CheckAvailabilityAsync(new(_host.Connection, "Free.com."), default)));
        Assert.Equal(new(false), Check(await Gateway.CheckAvailabilityAsync(new(_host.Connection, "taken.com"), default)));
        // A premium name is unavailable with Reason set to Premium, which separates it from an
        // ordinary taken name.
        Assert.Equal(new(false) { Reason = RegistrarAvailabilityReason.Premium },
            Check(await Gateway.CheckAvailabilityAsync(new(_host.Connection, "gold.com"), default)));
        // A single-label name gets no availability answer at all; it is refused as
        // InvalidDomainName.
        Refused(RegistrarRefusalReason.InvalidDomainName, await Gateway.CheckAvailabilityAsync(new(_host.Connection, "free"), default));
    }

    [Fact]
    public async Task Register()
    {
        // Two years, the shared sample contact as registrant, no role contacts, nameservers in
        // mixed case, and auto-renew and privacy on. Later steps check that each of these settings
        // was stored by the registration.
        RegistrarRegisterContext context = new(_host.Connection, "new.com", 2, DomainRulesTests.Ana,
            new RegistrarRoleContacts(), ["NS1.example.net", "ns2.example.net"], AutoRenew: true, WhoisPrivacy: true);
        var order = await Gateway.RegisterAsync(context, default);

        Assert.Equal(ResultOutcome.Done, order.Outcome);
        // Both bounds are computed after the call, so an expiry set during the call is at most now
        // plus two years, and the one-minute margin absorbs the test's own run time.
        Assert.InRange(order.Value!.ExpiresAt!.Value, DateTimeOffset.UtcNow.AddYears(2).AddMinutes(-1), DateTimeOffset.UtcNow.AddYears(2));
        Assert.False((await Gateway.CheckAvailabilityAsync(new(_host.Connection, "new.com"), default)).Value!.Available);
        // The same nameservers in another order and case report AlreadyDone, so the comparison
        // ignores order and case.
        Assert.Equal(ResultOutcome.AlreadyDone,
            (await Gateway.SetNameserversAsync(new(_host.Connection, new("new.com"), ["ns2.example.net", "ns1.example.net"]), default)).Outcome);
        // Auto-renew and privacy were switched on by the registration itself.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetAutoRenewAsync(_host.Flag("new.com", true), default)).Outcome);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetWhoisPrivacyAsync(_host.Flag("new.com", true), default)).Outcome);
        // Registering a name this account already owns again reports AlreadyDone, not
        // DomainUnavailable.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.RegisterAsync(context, default)).Outcome);

        await _host.RegisterAsync("taken.com", _host.Other);
        // A name owned by the other account is refused as DomainUnavailable.
        Refused(RegistrarRefusalReason.DomainUnavailable, await Gateway.RegisterAsync(context with { DomainName = "taken.com" }, default));
        // A fresh name is used so that only the eleven-year term can cause the InvalidRegistration
        // refusal.
        Refused(RegistrarRefusalReason.InvalidRegistration, await Gateway.RegisterAsync(context with { DomainName = "b.com", Years = 11 }, default));
        // Two nameservers that differ only in case count as a duplicate and are refused.
        Refused(RegistrarRefusalReason.InvalidNameservers,
            await Gateway.RegisterAsync(context with { DomainName = "b.com", Nameservers = ["ns1.example.net", "NS1.example.net"] }, default));
    }

    [Fact]
    public async Task Renew()
    {
        DateTimeOffset expiry = (await _host.RegisterAsync("old.com")).ExpiresAt!.Value;
        // The context carries the expiry the caller believes is current, plus a term of two years.
        RegistrarRenewContext context = new(_host.Connection, new("old.com"), 2, expiry);

        var renewed = await Gateway.RenewAsync(context, default);
        // The new expiry is exactly the old one plus the term: an expiry X becomes X plus two
        // years.
        Assert.Equal((ResultOutcome.Done, expiry.AddYears(2)), (renewed.Outcome, renewed.Value!.ExpiresAt));
        Assert.Equal(expiry.AddYears(2), (await Gateway.CheckDomainActiveAsync(_host.On("old.com"), default)).Value!.ExpiresAt);
        // The repeat still carries the pre-renewal expiry, and it reports AlreadyDone instead of
        // adding another two years.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.RenewAsync(context, default)).Outcome);
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.RenewAsync(context with { Domain = new("gone.com") }, default)).Outcome);
        // A term of zero years is refused before anything is renewed.
        Refused(RegistrarRefusalReason.InvalidRegistration, await Gateway.RenewAsync(context with { Years = 0 }, default));
    }

    [Fact]
    public async Task Transfer()
    {
        // The domain sits in the second account, so the first account can transfer it in; its
        // expiry is kept to check the year the transfer adds.
        DateTimeOffset expiry = (await _host.RegisterAsync("moving.com", _host.Other)).ExpiresAt!.Value;
        RegistrarTransferContext context = new(_host.Connection, "moving.com", "code-1", 1, DomainRulesTests.Ana, new(), false);

        var queued = await Gateway.TransferAsync(context, default);
        // The first request is queued, so the order comes back Done but with no expiry yet.
        Assert.Equal((ResultOutcome.Done, new RegistrarOrder("moving.com", null, false)), (queued.Outcome, queued.Value));
        // Asking again while the transfer is pending reports AlreadyDone and does not send a
        // second request.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.TransferAsync(context, default)).Outcome);
        // The registrar approves the pending transfer, which moves the domain into the first
        // account.
        _host.Registrar.AnswerTransfer("moving.com", approved: true);
        var moved = await Gateway.TransferAsync(context, default);
        // After approval the same call reports AlreadyDone, and the expiry is now one year past
        // the old one: X becomes X plus one year.
        Assert.Equal((ResultOutcome.AlreadyDone, expiry.AddYears(1)), (moved.Outcome, moved.Value!.ExpiresAt));

        // An auth code made only of whitespace counts as missing.
        Refused(RegistrarRefusalReason.EppCodeMissing, await Gateway.TransferAsync(context with { EppCode = " " }, default));
        // A two-year term on this transfer is refused as RegistrarOperationFailed, not the
        // InvalidRegistration that Register and Renew give for bad terms.
        Refused(RegistrarRefusalReason.RegistrarOperationFailed, await Gateway.TransferAsync(context with { Years = 2 }, default));
    }

    [Fact]
    public async Task CheckDomainActive()
    {
        DateTimeOffset expiry = (await _host.RegisterAsync("live.com")).ExpiresAt!.Value;
        // An active domain reports its stored expiry through the same RegistrarOrder shape that
        // registration returns.
        Assert.Equal(new RegistrarOrder("live.com", expiry, false), (await Gateway.CheckDomainActiveAsync(_host.On("live.com"), default)).Value);

        // Queues a transfer of a name that no account owns; the returned result is not needed
        // here.
        await Gateway.TransferAsync(new(_host.Connection, "coming.com", "code-1", 1, DomainRulesTests.Ana, new(), false), default);
        var pending = await Gateway.CheckDomainActiveAsync(_host.On("coming.com"), default);
        // A pending transfer is still Done, but its expiry stays null until the transfer
        // completes.
        Assert.Equal((ResultOutcome.Done, null), (pending.Outcome, pending.Value!.ExpiresAt));
        _host.Registrar.AnswerTransfer("coming.com", approved: false);
        // Once the transfer is rejected, the domain check is refused as NotPermitted rather than
        // reporting NotFound.
        Refused(RegistrarRefusalReason.NotPermitted, await Gateway.CheckDomainActiveAsync(_host.On("coming.com"), default));
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.CheckDomainActiveAsync(_host.On("never.com"), default)).Outcome);
    }

    [Fact]
    public async Task CancelTransfer()
    {
        await Gateway.TransferAsync(new(_host.Connection, "coming.com", "code-1", 1, DomainRulesTests.Ana, new(), false), default);

        // A cancelled transfer then reads the same way as a rejected one: refused as NotPermitted.
        Assert.Equal(ResultOutcome.Done, (await Gateway.CancelTransferAsync(_host.On("coming.com"), default)).Outcome);
        Refused(RegistrarRefusalReason.NotPermitted, await Gateway.CheckDomainActiveAsync(_host.On("coming.com"), default));
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.CancelTransferAsync(_host.On("coming.com"), default)).Outcome);
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.CancelTransferAsync(_host.On("never.com"), default)).Outcome);
        await _host.RegisterAsync("here.com");
        // A domain that is already registered and has no pending transfer cannot be cancelled.
        Refused(RegistrarRefusalReason.NotPermitted, await Gateway.CancelTransferAsync(_host.On("here.com"), default));
        // The right key with a secret containing a space fails authentication before the domain is
        // looked at.
        Refused(RegistrarRefusalReason.AuthenticationFailed,
            await Gateway.CancelTransferAsync(new(Settings("key-1", "s p"), new("coming.com")), default));
    }

    [Fact]
    public async Task InitiateOutgoingTransfer()
    {
        await _host.RegisterAsync("leaving.com");

        // After the outgoing transfer starts, unlocking reports AlreadyDone, which shows the start
        // also released the registrar lock.
        Assert.Equal(ResultOutcome.Done, (await Gateway.InitiateOutgoingTransferAsync(_host.On("leaving.com"), default)).Outcome);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetRegistrarLockAsync(_host.Flag("leaving.com", false), default)).Outcome);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.InitiateOutgoingTransferAsync(_host.On("leaving.com"), default)).Outcome);
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.InitiateOutgoingTransferAsync(_host.On("never.com"), default)).Outcome);
    }

    [Fact]
    public async Task GetEppCode()
    {
        await _host.RegisterAsync("leaving.com");
        await _host.RegisterAsync("staying.com");

        // The auth code is not blank, is the same on a second call for the same domain, and
        // differs between domains.
        string first = (await Gateway.GetEppCodeAsync(_host.On("leaving.com"), default)).Value!.Code;
        Assert.False(string.IsNullOrWhiteSpace(first));
        Assert.Equal(first, (await Gateway.GetEppCodeAsync(_host.On("leaving.com"), default)).Value!.Code);
        Assert.NotEqual(first, (await Gateway.GetEppCodeAsync(_host.On("staying.com"), default)).Value!.Code);
        // Another account asking for this domain gets NotFound, not a refusal.
        Assert.Equal(ResultOutcome.NotFound,
            (await Gateway.GetEppCodeAsync(new(_host.Other, new("leaving.com")), default)).Outcome);
    }

    [Fact]
    public async Task SetNameservers()
    {
        await _host.RegisterAsync("pointed.com");
        RegistrarNameserversContext context = new(_host.Connection, new("pointed.com"), ["ns1.example.net", "ns2.example.net"]);

        Assert.Equal(ResultOutcome.Done, (await Gateway.SetNameserversAsync(context, default)).Outcome);
        // Upper case and a trailing dot in another order match the stored set, so the call reports
        // AlreadyDone.
        Assert.Equal(ResultOutcome.AlreadyDone,
            (await Gateway.SetNameserversAsync(context with { Nameservers = ["NS2.example.net.", "ns1.example.net"] }, default)).Outcome);
        // Once external nameservers are set, the zone is no longer hosted, so an A record is
        // refused as RecordNotSupported.
        Refused(RegistrarRefusalReason.RecordNotSupported,
            await Gateway.AddDnsRecordAsync(new(_host.Connection, new("pointed.com"), Record(RegistrarDnsRecordType.A, "@", "192.0.2.1")), default));
        // An empty nameserver list is refused as CannotUpdate.
        Refused(RegistrarRefusalReason.CannotUpdate, await Gateway.SetNameserversAsync(context with { Nameservers = [] }, default));
    }

    [Fact]
    public async Task SetAutoRenew()
    {
        await _host.RegisterAsync("kept.com");

        // The helper registers with auto-renew off, so turning it off first reports AlreadyDone;
        // after that, on reports Done and then AlreadyDone.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetAutoRenewAsync(_host.Flag("kept.com", false), default)).Outcome);
        Assert.Equal(ResultOutcome.Done, (await Gateway.SetAutoRenewAsync(_host.Flag("kept.com", true), default)).Outcome);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetAutoRenewAsync(_host.Flag("kept.com", true), default)).Outcome);
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.SetAutoRenewAsync(_host.Flag("never.com", true), default)).Outcome);
    }

    [Fact]
    public async Task SetWhoisPrivacy()
    {
        await _host.RegisterAsync("hidden.com");

        // Same pattern as auto-renew, because the helper also registers with privacy off.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetWhoisPrivacyAsync(_host.Flag("hidden.com", false), default)).Outcome);
        Assert.Equal(ResultOutcome.Done, (await Gateway.SetWhoisPrivacyAsync(_host.Flag("hidden.com", true), default)).Outcome);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetWhoisPrivacyAsync(_host.Flag("hidden.com", true), default)).Outcome);
        // An unknown key is refused as AuthenticationFailed, not NotFound.
        Refused(RegistrarRefusalReason.AuthenticationFailed,
            await Gateway.SetWhoisPrivacyAsync(new(Settings("key-9", "secret-1"), new("hidden.com"), true), default));
    }

    [Fact]
    public async Task SetRegistrarLock()
    {
        await _host.RegisterAsync("locked.com");

        // New registrations come back locked, so locking again reports AlreadyDone, while each
        // real change of the lock reports Done.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetRegistrarLockAsync(_host.Flag("locked.com", true), default)).Outcome);
        Assert.Equal(ResultOutcome.Done, (await Gateway.SetRegistrarLockAsync(_host.Flag("locked.com", false), default)).Outcome);
        Assert.Equal(ResultOutcome.Done, (await Gateway.SetRegistrarLockAsync(_host.Flag("locked.com", true), default)).Outcome);
        // Starting an outgoing transfer also works from the locked state.
        Assert.Equal(ResultOutcome.Done, (await Gateway.InitiateOutgoingTransferAsync(_host.On("locked.com"), default)).Outcome);
    }

    [Fact]
    public async Task GetContact()
    {
        // The admin contact differs from the registrant only in its first name.
        RegistrarContact admin = DomainRulesTests.Ana with { FirstName = "Bea" };
        await Gateway.RegisterAsync(new(_host.Connection, "owned.com", 1, DomainRulesTests.Ana, new(Admin: admin), [], false, false), default);

        var contact = await Gateway.GetContactAsync(_host.On("owned.com"), default);
        // GetContact returns the registrant, not the admin, in the form DynadotContacts.Normalize
        // produces, so the expected value goes through the same normalization.
        Assert.Equal((ResultOutcome.Done, DynadotContacts.Normalize(DomainRulesTests.Ana)), (contact.Outcome, contact.Value));
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.GetContactAsync(_host.On("never.com"), default)).Outcome);
    }

    [Fact]
    public async Task SetContact()
    {
        await _host.RegisterAsync("owned.com");
        // Changes first name and organization and uses a lower-case country code; the stored form
        // is compared after Normalize.
        RegistrarContact bea = DomainRulesTests.Ana with { FirstName = "Bea", Organization = "Lee Ltd", Country = "gb" };
        // Registrant and admin are the same contact, so the roles do not conflict.
        RegistrarContactContext context = new(_host.Connection, new("owned.com"), bea, new(Admin: bea));

        Assert.Equal(ResultOutcome.Done, (await Gateway.SetContactAsync(context, default)).Outcome);
        Assert.Equal(DynadotContacts.Normalize(bea), (await Gateway.GetContactAsync(_host.On("owned.com"), default)).Value);
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.SetContactAsync(context, default)).Outcome);
        // A technical contact that differs from the registrant is refused as ConflictingContacts.
        Refused(RegistrarRefusalReason.ConflictingContacts,
            await Gateway.SetContactAsync(context with { RoleContacts = new(Technical: DomainRulesTests.Ana) }, default));
        // A contact with an empty email is refused as IncompleteContact.
        Refused(RegistrarRefusalReason.IncompleteContact,
            await Gateway.SetContactAsync(context with { Contact = bea with { Email = "" } }, default));
    }

    [Fact]
    public async Task GetDnsRecords()
    {
        await _host.RegisterAsync("zone.com");
        RegistrarDnsRecord mx = Record(RegistrarDnsRecordType.Mx, "@", "mx.example.net", 10);
        // The SRV data sits in Value, and no separate priority is passed.
        RegistrarDnsRecord srv = Record(RegistrarDnsRecordType.Srv, "_sip._tcp", "10 5 5060 sip.example.net");
        await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), mx), default);
        await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), srv), default);

        // The records come back in the order they were added and equal field by field to the ones
        // Record built.
        Assert.Equal([mx, srv], await _host.RecordsAsync("zone.com"));
        Assert.Equal(ResultOutcome.NotFound, (await Gateway.GetDnsRecordsAsync(_host.On("never.com"), default)).Outcome);
    }

    [Fact]
    public async Task AddDnsRecord()
    {
        await _host.RegisterAsync("zone.com");
        RegistrarDnsRecord www = Record(RegistrarDnsRecordType.A, "www", "192.0.2.1");

        Assert.Equal(ResultOutcome.Done, (await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), www), default)).Outcome);
        // The same record with only the host's case changed reports AlreadyDone and adds nothing,
        // as the following list check confirms.
        Assert.Equal(ResultOutcome.AlreadyDone,
            (await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), www with { Host = "WWW" }), default)).Outcome);
        Assert.Equal([www], await _host.RecordsAsync("zone.com"));
        // An NS record on a subdomain is refused as RecordNotSupported.
        Refused(RegistrarRefusalReason.RecordNotSupported, await Gateway.AddDnsRecordAsync(
            new(_host.Connection, new("zone.com"), Record(RegistrarDnsRecordType.Ns, "sub", "ns1.example.net")), default));
    }

    [Fact]
    public async Task UpdateDnsRecord()
    {
        await _host.RegisterAsync("zone.com");
        RegistrarDnsRecord old = Record(RegistrarDnsRecordType.Txt, "@", "v=spf1 -all");
        // The update changes only the TXT value.
        RegistrarDnsRecord next = old with { Value = "v=spf1 mx -all" };
        await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), old), default);
        RegistrarDnsRecordUpdateContext context = new(_host.Connection, new("zone.com"), old, next);

        Assert.Equal(ResultOutcome.Done, (await Gateway.UpdateDnsRecordAsync(context, default)).Outcome);
        Assert.Equal([next], await _host.RecordsAsync("zone.com"));
        // Repeating the update once the record already holds the new value reports AlreadyDone.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.UpdateDnsRecordAsync(context, default)).Outcome);
        // A current record that does not exist gives NotFound, not a refusal.
        Assert.Equal(ResultOutcome.NotFound,
            (await Gateway.UpdateDnsRecordAsync(context with { Current = next with { Host = "a" }, Updated = next with { Host = "b" } }, default)).Outcome);
        // A change to the TTL alone is refused as RecordNotSupported instead of being applied.
        Refused(RegistrarRefusalReason.RecordNotSupported, await Gateway.UpdateDnsRecordAsync(context with { Current = next, Updated = next with { Ttl = 60 } }, default));
    }

    [Fact]
    public async Task DeleteDnsRecord()
    {
        await _host.RegisterAsync("zone.com");
        RegistrarDnsRecord www = Record(RegistrarDnsRecordType.Cname, "www", "zone.com");
        RegistrarDnsRecord mx = Record(RegistrarDnsRecordType.Mx, "@", "mx.example.net", 10);
        await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), www), default);
        await Gateway.AddDnsRecordAsync(new(_host.Connection, new("zone.com"), mx), default);

        Assert.Equal(ResultOutcome.Done, (await Gateway.DeleteDnsRecordAsync(new(_host.Connection, new("zone.com"), www), default)).Outcome);
        Assert.Equal([mx], await _host.RecordsAsync("zone.com"));
        // Deleting a record that is already gone reports AlreadyDone.
        Assert.Equal(ResultOutcome.AlreadyDone, (await Gateway.DeleteDnsRecordAsync(new(_host.Connection, new("zone.com"), www), default)).Outcome);
        // An MX record without a priority is refused as RecordNotSupported before any lookup.
        Refused(RegistrarRefusalReason.RecordNotSupported,
            await Gateway.DeleteDnsRecordAsync(new(_host.Connection, new("zone.com"), mx with { Priority = null }), default));
    }
}
