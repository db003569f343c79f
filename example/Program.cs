// The short example host: it does the host's part and no more. It joins the gateway to the registrar
// stand-in through the host's transport, then runs a few jobs and prints what each returned.
using Hostpanel.Sdk.Plugins.Enums;
using Hostpanel.Sdk.Plugins.Provisioning;
using Hostpanel.Sdk.Plugins.Registrar;
using Microsoft.Extensions.Logging;
using Renrelia.Hostpanel.Plugins.Dynadot;
using Stubs.Dynadot;

var registrar = new DynadotStandIn();
registrar.AddAccount("example-key", "example-secret");
registrar.MarkPremium("premium-name.com");

using ILoggerFactory logging = LoggerFactory.Create(builder => builder.AddConsole());
var gateway = new DynadotGateway(new PanelHandlerTransport(registrar), logging.CreateLogger("Dynadot"), TimeProvider.System);

// The host keeps the plug-in's settings under the keys the plug-in names.
var settings = new Dictionary<string, string>
{
    ["api_username"] = "example-key",
    ["api_key"] = "example-secret",
    ["test_mode"] = "true",
};
RegistrarConnection connection = DynadotGateway.ToConnection(key => settings[key]);
var domain = new RegistrarDomain("free-name.com");
var owner = new RegistrarContact(
    "Ana", "Lee", null, "ana@example.com", "+1.5551234567", "1 Main St", null, "Springfield", "IL", "62701", "US");

Console.WriteLine($"Test the connection: {await gateway.TestConnectionAsync(new(connection), default)}");
Console.WriteLine($"Check a free name: {await gateway.CheckAvailabilityAsync(new(connection, domain.Name), default)}");
Console.WriteLine($"Check a premium name: {await gateway.CheckAvailabilityAsync(new(connection, "premium-name.com"), default)}");
Console.WriteLine($"Register {domain.Name}: {await gateway.RegisterAsync(
    new(connection, domain.Name, 2, owner, new RegistrarRoleContacts(), [], AutoRenew: true, WhoisPrivacy: true), default)}");
Console.WriteLine($"Add a DNS record: {await gateway.AddDnsRecordAsync(
    new(connection, domain, new RegistrarDnsRecord(null, RegistrarDnsRecordType.A, "www", "192.0.2.10", 3600)), default)}");

var records = await gateway.GetDnsRecordsAsync(new(connection, domain), default);
Console.WriteLine($"List the DNS records: {records.Outcome}");
foreach (RegistrarDnsRecord record in records.Value ?? [])
{
    Console.WriteLine($"  {record}");
}
