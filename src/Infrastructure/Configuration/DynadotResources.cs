/*
 * Names the lower-case, underscore-joined resources Dynadot's HTTP API answers to: thirteen in
 * all, fewer than the eighteen operations, and a resource name need not match the operation name.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Configuration;

/// <summary>The HTTP resources Dynadot's API answers to.</summary>
internal static class DynadotResources
{
    public const string Search = "search";
    public const string Register = "register";
    public const string Renew = "renew";
    public const string TransferIn = "transfer_in";
    public const string TransferStatus = "transfer_status";
    /// <summary>
    /// The constant is named AuthCode, but its value is transfer_auth_code.
    /// </summary>
    public const string AuthCode = "transfer_auth_code";
    public const string Nameservers = "nameservers";
    public const string RenewOption = "renew_option";
    public const string Privacy = "privacy";
    public const string Lock = "domain_lock";
    public const string DomainContacts = "contacts";
    public const string Records = "records";
    public const string CancelTransfer = "cancel_transfer";
}
