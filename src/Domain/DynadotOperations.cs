/*
 * Gives each of the eighteen IDynadotApi methods a fixed string name, spelled as the method name
 * without its Async suffix.
 */
namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain;

/// <summary>The names of the operations performed against Dynadot's API.</summary>
internal static class DynadotOperations
{
    /// <summary>
    /// Every value is spelled exactly as its constant's name, and nothing derives one from the
    /// other, so adding or renaming an operation means editing both.
    /// </summary>
    public const string GetDomain = "GetDomain";
    public const string CheckAvailability = "CheckAvailability";
    public const string Register = "Register";
    public const string Renew = "Renew";
    public const string TransferIn = "TransferIn";
    public const string GetTransfers = "GetTransfers";
    public const string CancelTransfer = "CancelTransfer";
    public const string GetAuthCode = "GetAuthCode";
    public const string SetNameservers = "SetNameservers";
    public const string SetRenewOption = "SetRenewOption";
    public const string SetPrivacy = "SetPrivacy";
    public const string SetLock = "SetLock";
    public const string GetContact = "GetContact";
    public const string CreateContact = "CreateContact";
    public const string SetContacts = "SetContacts";
    public const string AddRecord = "AddRecord";
    public const string RemoveRecord = "RemoveRecord";
    /// <summary>
    /// GetAccount's interface method is the only one that takes neither a domain nor a contact.
    /// </summary>
    public const string GetAccount = "GetAccount";
}
