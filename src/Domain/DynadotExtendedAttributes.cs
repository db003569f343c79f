/*
 * Extended attributes are sendable only when the dictionary is empty.
 */
using System.Collections.Generic;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

internal static class DynadotExtendedAttributes
{
    public static bool CanBeSent(IReadOnlyDictionary<string, string> attributes) => attributes.Count == 0;
}
