// Stands in for the host panel's plugin SDK (no registry serves it): the enums the plug-in names.
namespace Hostpanel.Sdk.Plugins.Enums;

/// <summary>Why a registrar plug-in refused a request.</summary>
public enum RegistrarRefusalReason
{
    AuthenticationFailed = 1,
    RecordNotSupported,
    InvalidDomainName,
    InvalidRegistration,
    UnsupportedExtendedAttributes,
    ContactRejected,
    InvalidNameservers,
    NameInvalid,
    EppCodeMissing,
    RegistrarOperationFailed,
    TldUnavailable,
    ContactIncomplete,
    NotPermitted,
    CannotUpdate,
    Unsupported,
    IncompleteContact,
    ConflictingContacts,
    DomainNotFound,
    DomainUnavailable,
    InsufficientFunds,
    OrderPending,
}

/// <summary>The DNS record types the host panel knows.</summary>
public enum RegistrarDnsRecordType
{
    A = 1,
    Aaaa,
    Cname,
    Mx,
    Txt,
    Srv,
    Ns,
}

/// <summary>How a connection test ended.</summary>
public enum PanelConnectionOutcome
{
    Connected = 1,
    ConnectionNotConfigured,
    AuthenticationFailed,
    Unreachable,
}

/// <summary>The health a plug-in reports.</summary>
public enum PluginHealth
{
    Healthy = 1,
    Unhealthy,
}

/// <summary>Why a name that is not free is not free, where a reason is known.</summary>
public enum RegistrarAvailabilityReason
{
    Premium = 1,
}

/// <summary>Why an HTTP exchange through the SDK gave no usable response.</summary>
public enum PluginHttpFault
{
    Unreachable = 1,
    TimedOut,
    TooLarge,
    RedirectedAway,
}
