// Stands in for Dynadot's REST API (v2), which can't be reached here: an HttpMessageHandler that answers the
// plug-in's calls from in-memory accounts, names, contacts, zones and transfer orders, in the envelope the
// plug-in reads. It keeps to what those calls need.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Stubs.Dynadot;

/// <summary>A working replacement for Dynadot's REST API, for the example host and the tests.</summary>
public sealed class DynadotStandIn(TimeProvider time) : HttpMessageHandler
{
    private const string Root = "/restful/v2/";
    private const string Pending = "Created";
    private const string ZoneTtl = "3600";
    private const string NoDomain = "Can not find the domain in the account.";
    private const string NoContact = "Can not find the contact.";
    private const string OwnedAlready = "The domain is already owned by your account and cannot be purchased again.";

    private readonly object _gate = new();
    private readonly Dictionary<string, string> _secrets = new(StringComparer.Ordinal);
    private readonly Dictionary<string, Name> _names = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<int, (string Account, JsonObject Contact)> _contacts = [];
    private readonly List<Order> _orders = [];
    private readonly HashSet<string> _premium = new(StringComparer.OrdinalIgnoreCase);
    private int _lastId = 1000;

    public DynadotStandIn()
        : this(TimeProvider.System)
    {
    }

    /// <summary>Opens an account: its API key, and the secret its signatures are made with.</summary>
    public void AddAccount(string key, string secret)
    {
        lock (_gate)
        {
            _secrets[key] = secret;
        }
    }

    /// <summary>Marks a name as premium, so it is not sold at the standard price.</summary>
    public void MarkPremium(string name)
    {
        lock (_gate)
        {
            _premium.Add(name);
        }
    }

    /// <summary>
    /// Stands for the other registrar's answer to the pending transfer of a name: approved, the name moves
    /// into the asking account for a year; refused, the order fails.
    /// </summary>
    public void AnswerTransfer(string name, bool approved)
    {
        lock (_gate)
        {
            Order order = _orders.Single(order => order.Name == name && order.Status == Pending);
            order.Status = approved ? "Transferred" : "Failed";
            if (approved)
            {
                DateTimeOffset from = _names.TryGetValue(name, out Name? held) ? held.Expiry : time.GetUtcNow();
                Hold(order.Account, name, from.AddYears(1), order.Domain);
            }
        }
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
    {
        string body = request.Content is null ? string.Empty : await request.Content.ReadAsStringAsync(ct);
        (HttpStatusCode status, JsonObject reply) = Answer(request, body);
        reply["code"] = (int)status;
        return new HttpResponseMessage(status)
        {
            Content = new StringContent(reply.ToJsonString(), Encoding.UTF8, "application/json"),
            RequestMessage = request,
        };
    }

    private (HttpStatusCode, JsonObject) Answer(HttpRequestMessage request, string body)
    {
        lock (_gate)
        {
            string? account = request.Headers.Authorization?.Parameter;
            if (account is null || !_secrets.TryGetValue(account, out string? secret) || !Signed(request, account, secret, body))
            {
                return Refuse(HttpStatusCode.Unauthorized, "Invalid API key or signature.");
            }

            string path = request.RequestUri!.AbsolutePath;
            string[] parts = path.StartsWith(Root, StringComparison.Ordinal)
                ? path[Root.Length..].Split('/').Select(Uri.UnescapeDataString).ToArray()
                : [];
            JsonObject? sent = body.Length == 0 ? null : JsonNode.Parse(body)?.AsObject();
            string method = request.Method.Method;
            return (method, parts) switch
            {
                ("GET", ["accounts", "info"]) => Done(),
                ("POST", ["contacts"]) => Done(new JsonObject { ["contact_id"] = AddContact(account, sent!["contact"]!.AsObject()) }),
                ("GET", ["contacts", var id]) => ReadContact(account, id),
                ("POST", ["orders", var id, "cancel_transfer"]) => CancelTransfer(account, id),
                ("GET", ["domains", var name, "search"]) => Search(name),
                ("POST", ["domains", var name, "register"]) => Register(account, name, sent!["domain"]!.AsObject()),
                ("POST", ["domains", var name, "transfer_in"]) => TransferIn(account, name, sent!["domain"]!.AsObject()),
                ("GET", ["domains", var name, "transfer_status"]) => TransferStatus(account, name),
                (_, ["domains", var name, ..]) when Owned(account, name) is null =>
                    Refuse(HttpStatusCode.NotFound, NoDomain),
                ("GET", ["domains", var name]) => Done(new JsonObject { ["domain_info"] = View(name, _names[name]) }),
                (_, ["domains", var name, var resource]) => Change(account, _names[name], method, resource, sent),
                _ => Refuse(HttpStatusCode.NotFound, null),
            };
        }
    }

    /// <summary>An unsigned request passes on its key alone; a signed one must carry the HMAC under the secret.</summary>
    private static bool Signed(HttpRequestMessage request, string key, string secret, string body)
    {
        if (!request.Headers.TryGetValues("X-Signature", out IEnumerable<string>? given))
        {
            return true;
        }

        string requestId = request.Headers.TryGetValues("X-Request-ID", out IEnumerable<string>? ids) ? ids.First() : string.Empty;
        string signed = $"{key}\n{request.RequestUri!.PathAndQuery}\n{requestId}\n{body}";
        byte[] mac = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(signed));
        return given.Single() == Convert.ToBase64String(mac);
    }

    private Name? Owned(string account, string name) =>
        _names.TryGetValue(name, out Name? held) && held.Account == account ? held : null;

    private (HttpStatusCode, JsonObject) Search(string name) => Done(new JsonObject
    {
        ["domain_name"] = name,
        ["available"] = _names.ContainsKey(name) ? "No" : "Yes",
        ["premium"] = _premium.Contains(name) ? "yes" : "no",
    });

    private (HttpStatusCode, JsonObject) Register(string account, string name, JsonObject order)
    {
        if (Owned(account, name) is not null)
        {
            return Refuse(HttpStatusCode.Conflict, OwnedAlready);
        }

        if (_names.ContainsKey(name))
        {
            return Refuse(HttpStatusCode.Conflict, "The domain is not available.");
        }

        if (_premium.Contains(name))
        {
            return Refuse(HttpStatusCode.Conflict, "This domain is a premium domain, please use register_premium option.");
        }

        int years = (int)order["duration"]!;
        Name held = Hold(account, name, time.GetUtcNow().AddYears(years), order);
        return Done(new JsonObject { ["expiration_date"] = Milliseconds(held.Expiry) });
    }

    /// <summary>Puts a name in an account with the order's contacts, privacy and nameservers.</summary>
    private Name Hold(string account, string name, DateTimeOffset expiry, JsonObject order)
    {
        var servers = (order["name_server_list"]?.AsArray() ?? []).Select(server => (string)server!).ToList();
        var held = new Name(account, expiry, Convert.ToHexString(RandomNumberGenerator.GetBytes(8)))
        {
            Privacy = (string?)order["privacy"] ?? "off",
            Nameservers = servers,
            Hosted = servers.Count == 0,
        };
        held.Roles = new[] { "registrant_contact", "admin_contact", "tech_contact", "billing_contact" }
            .Select(role => order[role] is JsonObject contact ? AddContact(account, contact) : 0)
            .ToArray();
        _names[name] = held;
        return held;
    }

    private int AddContact(string account, JsonObject contact)
    {
        _contacts[++_lastId] = (account, (JsonObject)contact.DeepClone());
        return _lastId;
    }

    private (HttpStatusCode, JsonObject) ReadContact(string account, string id) =>
        int.TryParse(id, CultureInfo.InvariantCulture, out int contactId) &&
        _contacts.TryGetValue(contactId, out var held) && held.Account == account
            ? Done(new JsonObject { ["contact"] = held.Contact.DeepClone() })
            : Refuse(HttpStatusCode.NotFound, NoContact);

    private (HttpStatusCode, JsonObject) TransferIn(string account, string name, JsonObject order)
    {
        if (Owned(account, name) is not null)
        {
            return Refuse(HttpStatusCode.Conflict, OwnedAlready);
        }

        if (_orders.Any(held => held.Name == name && held.Status == Pending))
        {
            return Refuse(HttpStatusCode.Conflict, "Order exists already.");
        }

        _orders.Add(new Order(++_lastId, account, name, (JsonObject)order.DeepClone()));
        return Done();
    }

    private (HttpStatusCode, JsonObject) TransferStatus(string account, string name) => Done(new JsonObject
    {
        ["domain_transfer_status_list"] = new JsonArray(_orders
            .Where(order => order.Account == account && order.Name == name)
            .Select(order => (JsonNode)new JsonObject
            {
                ["order_id"] = order.Id.ToString(CultureInfo.InvariantCulture),
                ["transfer_status"] = order.Status,
            })
            .ToArray()),
    });

    private (HttpStatusCode, JsonObject) CancelTransfer(string account, string id)
    {
        Order? order = _orders.Find(order =>
            order.Account == account && order.Status == Pending && order.Id.ToString(CultureInfo.InvariantCulture) == id);
        if (order is null)
        {
            return Refuse(HttpStatusCode.NotFound, "Can not find the transferring order in the domain.");
        }

        order.Status = "Cancelled";
        return Done();
    }

    /// <summary>The writes on a name this account holds.</summary>
    private (HttpStatusCode, JsonObject) Change(string account, Name held, string method, string resource, JsonObject? sent)
    {
        switch (method, resource)
        {
            case ("GET", "transfer_auth_code"):
                return Done(new JsonObject { ["auth_code"] = held.AuthCode });
            case ("POST", "renew"):
                held.Expiry = held.Expiry.AddYears((int)sent!["duration"]!);
                return Done(new JsonObject { ["expiration_date"] = Milliseconds(held.Expiry) });
            case ("PUT", "nameservers"):
                held.Nameservers = sent!["nameserver_list"]!.AsArray().Select(server => (string)server!).ToList();
                held.Hosted = false;
                return Done();
            case ("PUT", "renew_option"):
                held.RenewOption = (string)sent!["renew_option"]!;
                return Done();
            case ("PUT", "privacy"):
                held.Privacy = (string)sent!["privacy_level"]!;
                return Done();
            case ("PUT", "domain_lock"):
                held.Locked = (bool)sent!["lock"]!;
                return Done();
            case ("PUT", "contacts"):
                int[] roles = new[] { "registrant_contact_id", "admin_contact_id", "technical_contact_id", "billing_contact_id" }
                    .Select(role => (int)sent![role]!).ToArray();
                if (roles.Any(id => !_contacts.TryGetValue(id, out var contact) || contact.Account != account))
                {
                    return Refuse(HttpStatusCode.NotFound, NoContact);
                }

                held.Roles = roles;
                return Done();
            case ("POST" or "DELETE", "records"):
                foreach (Record record in Records(sent!))
                {
                    if (method == "POST")
                    {
                        held.Records.Add(record);
                    }
                    else
                    {
                        held.Records.Remove(record);
                    }
                }

                return Done();
            default:
                return Refuse(HttpStatusCode.NotFound, null);
        }
    }

    /// <summary>The records a body names: "@" from the main list, every other host from the sub list.</summary>
    private static IEnumerable<Record> Records(JsonObject sent) =>
        (sent["dns_main_list"]?.AsArray() ?? []).Select(item => Record.Of("@", item!))
            .Concat((sent["dns_sub_list"]?.AsArray() ?? []).Select(item => Record.Of((string)item!["sub_host"]!, item)));

    /// <summary>The whole view the plug-in reads of one name.</summary>
    private static JsonObject View(string name, Name held)
    {
        // Every held name reads back with status active and the single ZoneTtl, whatever its
        // expiry; this stub keeps no per-record TTL and never changes a name's status, while the
        // real service reports a name's actual state.
        var info = new JsonObject
        {
            ["domain_name"] = name,
            ["status"] = "active",
            ["expiration_date"] = Milliseconds(held.Expiry),
            ["locked"] = held.Locked ? "Yes" : "No",
            ["renew_option"] = held.RenewOption,
            ["privacy"] = held.Privacy,
            ["glue_info"] = new JsonObject
            {
                ["glue_type"] = held.Hosted ? "dns" : "ns",
                ["nameserver_list"] = new JsonArray(held.Nameservers.Select(server => (JsonNode)new JsonObject { ["server_name"] = server }).ToArray()),
                ["dns_main_list"] = new JsonArray(held.Records.Where(record => record.Host == "@").Select(record => record.Wire(main: true)).ToArray()),
                ["dns_sub_list"] = new JsonArray(held.Records.Where(record => record.Host != "@").Select(record => record.Wire(main: false)).ToArray()),
                ["ttl"] = ZoneTtl,
            },
        };
        if (held.Roles[0] > 0)
        {
            info["registrant_contact_id"] = held.Roles[0];
        }

        return info;
    }

    private static string Milliseconds(DateTimeOffset at) => at.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture);

    private static (HttpStatusCode, JsonObject) Done(JsonObject? data = null) =>
        (HttpStatusCode.OK, data is null ? new JsonObject() : new JsonObject { ["data"] = data });

    private static (HttpStatusCode, JsonObject) Refuse(HttpStatusCode status, string? sentence) =>
        (status, new JsonObject { ["error"] = new JsonObject { ["description"] = sentence } });

    /// <summary>One name in an account.</summary>
    private sealed class Name(string account, DateTimeOffset expiry, string authCode)
    {
        public string Account { get; } = account;

        public string AuthCode { get; } = authCode;

        public DateTimeOffset Expiry { get; set; } = expiry;

        public string RenewOption { get; set; } = "donot";

        public string Privacy { get; set; } = "off";

        public bool Locked { get; set; } = true;

        public bool Hosted { get; set; }

        public List<string> Nameservers { get; set; } = [];

        public List<Record> Records { get; } = [];

        /// <summary>Registrant, admin, technical and billing contact ids; 0 where none is set.</summary>
        public int[] Roles { get; set; } = [0, 0, 0, 0];
    }

    /// <summary>One transfer-in order and where it stands.</summary>
    private sealed class Order(int id, string account, string name, JsonObject domain)
    {
        public int Id { get; } = id;

        public string Account { get; } = account;

        public string Name { get; } = name;

        public JsonObject Domain { get; } = domain;

        public string Status { get; set; } = Pending;
    }

    /// <summary>One DNS record, compared as the plug-in writes it.</summary>
    private sealed record Record(string Host, string Type, string Value1, string? Value2)
    {
        public static Record Of(string host, JsonNode item) =>
            new(host, (string)item["record_type"]!, (string)item["record_value1"]!, (string?)item["record_value2"]);

        public JsonNode Wire(bool main)
        {
            var wire = new JsonObject { ["record_type"] = Type, ["record_value1"] = Value1, ["record_value2"] = Value2 };
            if (!main)
            {
                wire["sub_host"] = Host;
            }

            return wire;
        }
    }
}
