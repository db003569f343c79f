/*
 * Groups one registrar contact for each of four roles: registrant, admin, technical and billing.
 */
using Hostpanel.Sdk.Plugins.Registrar;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotRoleContacts(
    RegistrarContact Registrant,
    RegistrarContact Admin,
    RegistrarContact Technical,
    RegistrarContact Billing);
