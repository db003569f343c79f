/*
 * Holds one expiry moment, with its UTC offset, as an immutable value.
 */
using System;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal sealed record DynadotExpiry(DateTimeOffset ExpiresAt);
