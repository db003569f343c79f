using System.Text;

namespace Renrelia.Hostpanel.Plugins.Dynadot.Infrastructure.Wire;

/// <summary>
/// Dynadot's get_auth_code result. The code is masked in the record's text form.
/// </summary>
internal sealed record DynadotAuthCodeWire(string? AuthCode)
{
    private bool PrintMembers(StringBuilder builder)
    {
        // Shows whether a code exists, never its value; an empty code still prints "***".
        builder.Append("AuthCode = ").Append(AuthCode is null ? "null" : "***");
        return true;
    }
}
