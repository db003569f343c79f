/*
 * Pins the domain layer's pure rules with plain asserts, with no transport or clock involved:
 * host-name and nameserver normalization, record names, phone parsing, connection validation,
 * contact completeness and equality, and DNS record shape and equality. Each test gives an
 * accepted case first and then the inputs that must be refused, most of them shown by a null
 * result or false. The contact Ana is the complete baseline that the contact tests vary one field
 * at a time with `with` expressions.
 */
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Registrar;
using Renrelia.Hostpanel.Plugins.Dynadot.Domain;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Tests;

/// <summary>The domain rules the jobs rest on: names, phones, connections, contacts and records.</summary>
public sealed class DomainRulesTests
{
    /// <summary>
    /// Internal, so it is visible to other test classes in this assembly; its phone is in the
    /// +country.number form and its country has two letters, both of which the later tests rely on.
    /// </summary>
    internal static readonly RegistrarContact Ana = new(
        "Ana", "Lee", null, "ana@example.com", "+1.5551234567", "1 Main St", null, "Springfield", "IL", "62701", "us");

    [Fact]
    public void HostNameNormalizesAndRejectsSingleLabelsAndBadHyphens()
    {
        // Normalize trims, lower-cases and drops trailing dots, so " NS1.Example.COM.. " becomes
        // "ns1.example.com"; a single label, a leading hyphen or a 64-character label (one past
        // DNS's 63) gives null.
        Assert.Equal("ns1.example.com", DynadotHostName.Normalize(" NS1.Example.COM.. "));
        Assert.Null(DynadotHostName.Normalize("localhost"));
        Assert.Null(DynadotHostName.Normalize("-bad.example.com"));
        Assert.Null(DynadotHostName.Normalize(new string('a', 64) + ".com"));
    }

    [Fact]
    public void NameserverListIsRejectedWholeOnOneBadOrRepeatedEntryOrPastThirteen()
    {
        // Every entry is normalized, and the whole list is null if any entry fails, if two entries
        // match after case folding, or if there are 14 entries, one past the limit of thirteen.
        Assert.Equal(["ns1.example.com", "ns2.example.com"], DynadotHostName.NormalizeServers(["NS1.example.com.", "ns2.example.com"]));
        Assert.Null(DynadotHostName.NormalizeServers(["ns1.example.com", "NS1.EXAMPLE.COM"]));
        Assert.Null(DynadotHostName.NormalizeServers(["ns1.example.com", "bad"]));
        Assert.Null(DynadotHostName.NormalizeServers(Enumerable.Range(1, 14).Select(i => $"ns{i}.example.com")));
    }

    [Fact]
    public void RecordNamesAllowApexWildcardAndUnderscoresButNoEmptyLabel()
    {
        // Record names accept @, a leading * label and underscore labels; an empty string or an
        // empty label between two dots is refused.
        Assert.True(DynadotHostName.IsRecordName("@"));
        Assert.True(DynadotHostName.IsRecordName("*.dev"));
        Assert.True(DynadotHostName.IsRecordName("_sip._tcp"));
        Assert.False(DynadotHostName.IsRecordName("a..b"));
        Assert.False(DynadotHostName.IsRecordName(""));
    }

    [Fact]
    public void PhoneNeedsPlusCountryDotNumber()
    {
        // TryParse trims, then splits at the single dot, so " +44.2071234567 " gives country code
        // 44 and number 2071234567, and Format rebuilds "+44.2071234567". It refuses a missing
        // plus, a four-digit country code (1234), a three-digit number (555) and a second dot.
        DynadotPhone phone = DynadotPhone.TryParse(" +44.2071234567 ")!;
        Assert.Equal(("44", "2071234567"), (phone.CountryCode, phone.Number));
        Assert.Equal("+44.2071234567", phone.Format());
        Assert.Null(DynadotPhone.TryParse("44.2071234567"));
        Assert.Null(DynadotPhone.TryParse("+1234.5551234"));
        Assert.Null(DynadotPhone.TryParse("+1.555"));
        Assert.Null(DynadotPhone.TryParse("+1.555.1234"));
        // The phone's text form must not carry the number.
        Assert.DoesNotContain("2071234567", phone.ToString());
    }

    [Fact]
    public void ConnectionNeedsUsableCredentialsAndTheChosenEnvironmentsOrigin()
    {
        // The key is trimmed, and TestMode with no base URI selects the sandbox origin; the secret
        // must not show in the connection's text form.
        DynadotConnection sandbox = DynadotConnection.TryCreate(new(" key-1 ", "secret_2", null, null, TestMode: true))!;
        Assert.Equal(("key-1", "https://api-sandbox.dynadot.com/"), (sandbox.Key, sandbox.BaseUri.ToString()));
        Assert.DoesNotContain("secret_2", sandbox.ToString());
        // An explicit production origin is accepted and read back with a lower-case host.
        Assert.Equal("https://api.dynadot.com/",
            DynadotConnection.TryCreate(new("k", "s", null, "https://API.dynadot.com/", false))!.BaseUri.ToString());

        // Refused: a missing key, a key containing a space, a 129-character secret, TestMode
        // paired with the production origin, plain http, and an origin that carries a path.
        Assert.Null(DynadotConnection.TryCreate(new(null, "s", null, null, false)));
        Assert.Null(DynadotConnection.TryCreate(new("k y", "s", null, null, false)));
        Assert.Null(DynadotConnection.TryCreate(new("k", new string('s', 129), null, null, false)));
        Assert.Null(DynadotConnection.TryCreate(new("k", "s", null, "https://api.dynadot.com/", TestMode: true)));
        Assert.Null(DynadotConnection.TryCreate(new("k", "s", null, "http://api.dynadot.com/", false)));
        Assert.Null(DynadotConnection.TryCreate(new("k", "s", null, "https://api.dynadot.com/v2", false)));
    }

    [Fact]
    public void ContactsAreCompleteOnlyWhenEveryResolvedRoleIs()
    {
        // With empty role contacts only the main contact is checked; a role that is set is checked
        // too, so a blank city on the billing contact fails, as do a three-letter country and a
        // phone without the + form.
        Assert.True(DynadotContacts.AreComplete(Ana, new RegistrarRoleContacts()));
        Assert.False(DynadotContacts.AreComplete(Ana, new RegistrarRoleContacts(Billing: Ana with { City = " " })));
        Assert.False(DynadotContacts.AreComplete(Ana with { Country = "USA" }, new RegistrarRoleContacts()));
        Assert.False(DynadotContacts.AreComplete(Ana with { Phone = "555-1234" }, new RegistrarRoleContacts()));
    }

    [Fact]
    public void SameContactIgnoresEmailCaseAndPhoneFormButNotOtherFields()
    {
        // Same compares normalized contacts: email case, a leading space on the phone and a blank
        // organization are not differences, but a lower-case city is.
        RegistrarContact normal = DynadotContacts.Normalize(Ana);
        Assert.True(DynadotContacts.Same(normal, DynadotContacts.Normalize(Ana with { Email = "ANA@example.com", Phone = " +1.5551234567", Organization = " " })));
        Assert.False(DynadotContacts.Same(normal, normal with { City = "springfield" }));
    }

    [Fact]
    public void DnsRecordsAreAcceptableOnlyInTheirSupportedShapes()
    {
        // Accepted: MX at the apex with priority 10, and SRV on an underscore name. Refused: SRV
        // at the apex, MX priority 70000 (beyond DNS's 16-bit preference field), any NS record, a
        // blank value and a negative TTL.
        Assert.True(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.Mx, "@", "mx.example.com", 300, 10)));
        Assert.True(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.Srv, "_sip._tcp", "10 5 5060 sip.example.com", 300)));
        Assert.False(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.Srv, "@", "10 5 5060 sip.example.com", 300)));
        Assert.False(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.Mx, "@", "mx.example.com", 300, 70000)));
        Assert.False(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.Ns, "@", "ns1.example.com", 300)));
        Assert.False(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.A, "www", " ", 300)));
        Assert.False(DynadotDnsRecords.IsAcceptable(new(null, RegistrarDnsRecordType.A, "www", "192.0.2.1", -1)));
    }

    [Fact]
    public void SameRecordFoldsHostNamesButKeepsTxtExactAndMxPriority()
    {
        // An MX target is compared like a host name, so case, surrounding space and the trailing
        // dot are ignored, and the TTL is ignored as well; a different priority makes a different
        // record. For TXT the host is case-folded, but the value must match exactly, case
        // included.
        RegistrarDnsRecord mx = new(null, RegistrarDnsRecordType.Mx, "@", "mail.example.com.", 300, 10);
        Assert.True(DynadotDnsRecords.Same(mx, mx with { Value = " MAIL.example.com", Ttl = 60 }));
        Assert.False(DynadotDnsRecords.Same(mx, mx with { Priority = 20 }));
        RegistrarDnsRecord txt = new(null, RegistrarDnsRecordType.Txt, "WWW", "v=spf1", 300);
        Assert.True(DynadotDnsRecords.Same(txt, txt with { Host = "www" }));
        Assert.False(DynadotDnsRecords.Same(txt, txt with { Value = "V=SPF1" }));
    }
}
