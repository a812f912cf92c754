namespace Evberel.Ecommerce.Client.Pages.Account.Components;

/// <summary>
/// Where an AccountActivityStatusView's load stands; it picks which fragment is shown.
/// </summary>
public enum AccountActivityStatusViewState
{
    Loading,
    LoadedWithContent,
    LoadedWithoutContent,
    FailedToLoad,
}
