/*
 * Immutable bundle of a domain, a year count, a privacy flag, nameservers and optional per-role
 * contacts.
 */
using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotPurchase(
    DynadotDomainName Domain,
    int Years,
    bool Privacy,
    IReadOnlyList<string> Nameservers,
    DynadotRoleContacts? Contacts);
