namespace Renrelia.Hostpanel.Plugins.Dynadot.Domain.Enums;

/// <summary>Which of Dynadot's API environments a request goes to.</summary>
internal enum DynadotEnvironment
{
    /// <summary>The live environment — a real account.</summary>
    Live = 1,
    /// <summary>The sandbox environment.</summary>
    Sandbox = 2,
}

/// <summary>What Dynadot says a domain is doing.</summary>
internal enum DynadotDomainStatus
{
    /// <summary>The domain is in good standing.</summary>
    Active = 1,
    /// <summary>The account's action on this domain failed.</summary>
    Failed = 2,
}

/// <summary>Whether a transfer order completed, is pending or failed.</summary>
internal enum DynadotTransferState
{
    /// <summary>The name is in the account.</summary>
    Transferred = 1,
    /// <summary>The transfer is still working through.</summary>
    Pending = 2,
    /// <summary>The transfer did not complete.</summary>
    Failed = 3,
}

/// <summary>What Dynadot says happens to a name at expiry.</summary>
internal enum DynadotRenewOption
{
    /// <summary>Renew automatically.</summary>
    Auto = 1,
    /// <summary>Do not renew; the name is left to lapse at expiry.</summary>
    DoNot = 2,
    /// <summary>Reset the renew option.</summary>
    Reset = 3,
}

/// <summary>How much of the contact data shows publicly.</summary>
internal enum DynadotPrivacy
{
    /// <summary>No privacy; the contact data is shown in full.</summary>
    Off = 1,
    /// <summary>Some of the contact data is withheld.</summary>
    Partial = 2,
    /// <summary>The contact data is withheld, where the registry allows.</summary>
    Full = 3,
}

/// <summary>The failures Dynadot reports that the gateway can name.</summary>
internal enum DynadotFailure
{
    /// <summary>The name is not there.</summary>
    NotFound = 1,
    /// <summary>The name is not free to register.</summary>
    DomainUnavailable = 2,
    /// <summary>The contacts are wrong.</summary>
    ContactInvalid = 3,
    /// <summary>A nameserver is wrong.</summary>
    NameserverInvalid = 4,
    /// <summary>The account balance does not cover it.</summary>
    InsufficientFunds = 5,
    /// <summary>The API key is wrong or not permitted.</summary>
    AccessDenied = 6,
    /// <summary>A request for this name is still in flight.</summary>
    OrderExists = 7,
}

/// <summary>Why Dynadot could not be used for a request.</summary>
internal enum DynadotUnavailableKind
{
    /// <summary>The rate limit was hit across the bounded retry.</summary>
    RateLimited = 1,
    /// <summary>A server error after the retry.</summary>
    ServerError = 2,
    /// <summary>The host could not be reached at all.</summary>
    Unreachable = 3,
    /// <summary>The request did not complete before its deadline.</summary>
    TimedOut = 4,
    /// <summary>The body arrived larger than the client will hold.</summary>
    TooLarge = 5,
    /// <summary>The endpoint redirected to another host.</summary>
    RedirectedAway = 6,
    /// <summary>A reply that did not read as any expected shape.</summary>
    Unexpected = 7,
    /// <summary>The operation is still running.</summary>
    Busy = 8,
    /// <summary>A reply that arrived but was cut off before its body could be read.</summary>
    Incomplete = 9,
}
