using System.Globalization;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Configuration;

/// <summary>The request paths the documentation confirms, each beneath the documented <c>/restful/v2</c> root.</summary>
internal static class DynadotPaths
{
    private const string Root = "/restful/v2";
    private const string Domains = Root + "/domains/";

    /// <summary>Where contact sets are added (POST) and listed (GET).</summary>
    public const string Contacts = Root + "/contacts";

    /// <summary>Where the account's own details are read.</summary>
    public const string Account = Root + "/accounts/info";

    /// <summary>The path of one name.</summary>
    public static string Domain(string name) => Domains + Uri.EscapeDataString(name);

    /// <summary>A sub-resource of a name.</summary>
    public static string DomainResource(string name, string resource) => Domain(name) + "/" + resource;

    /// <summary>A name's inbound transfer status.</summary>
    public static string TransferStatus(string name) => DomainResource(name, DynadotResources.TransferStatus) + "?transfer_type=transfer_in";

    /// <summary>One contact set.</summary>
    public static string Contact(int contactId) => Root + "/contacts/" + contactId.ToString(CultureInfo.InvariantCulture);

    /// <summary>An order's state change; the identifier is escaped.</summary>
    public static string Order(string orderId, string action) => Root + "/orders/" + Uri.EscapeDataString(orderId) + "/" + action;
}
