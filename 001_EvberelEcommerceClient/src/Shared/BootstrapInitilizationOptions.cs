namespace Evberel.Ecommerce.Client.Shared;

/// <summary>
/// The Bootstrap plugins that only work once started from script; BootstrapInitializer passes
/// each name to the page's bootstrapInitializer function for the elements inside it.
/// </summary>
public enum BootstrapInitilizationOptions
{
    Tooltip,
    Popover,
}
