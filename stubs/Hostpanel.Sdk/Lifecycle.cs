// Stands in for the host panel's plugin SDK (no registry serves it): the status report.
using Hostpanel.Sdk.Plugins.Enums;

namespace Hostpanel.Sdk.Plugins.Lifecycle;

/// <summary>A plug-in's health as the panel shows it, with a line of detail.</summary>
public sealed record PluginStatusReport(PluginHealth Health, string? Detail = null);
