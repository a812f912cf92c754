namespace Evberel.Ecommerce.Client.Shared.Components;

/// <summary>
/// Scope names under which pages ask the server for their title and meta tags (SEOHint and
/// SEORenderer).
/// </summary>
public static class RendererScope
{
    public const string AccountConfirmation = "AccountConfirmation";
}
