/*
 * Turns IEvberelBannerService events into rendered banners, subscribing in OnInitialized and
 * unsubscribing in Dispose. Closing a banner, by click or by timeout, marks it as dismissing and
 * re-renders so the holder gets its dismissing class. About 100 ms later the banner is removed
 * from both dictionaries.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;

/// <summary>
/// Shows banners raised through IEvberelBannerService. Each request gets a fresh Guid token that
/// keys both dictionaries.
/// </summary>
public class EvberelBannerProvider : ComponentBase, IDisposable
{
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;
    [Inject] private IEvberelBannerService _evberelBannerService { get; set; } = null!;

    private Dictionary<Guid, BannerRequestSource> _bannerRequests = new();
    private Dictionary<Guid, bool> _dismissing = new();

    protected override void OnInitialized()
    {
        _evberelBannerService.BannerRequested += EvberelBannerServiceOnBannerRequested;
        base.OnInitialized();
    }

    /// <summary>
    /// As an async void event handler, exceptions here are not returned to the service. A Timeout
    /// of 0 or less leaves the banner open until it is clicked.
    /// </summary>
    private async void EvberelBannerServiceOnBannerRequested(object? sender, BannerRequestSource request)
    {
        var token = Guid.NewGuid();
        _bannerRequests.Add(token, request);
        StateHasChanged();
        if (request.Request.Timeout > 0)
        {
            // Remove banner after timeout
            await Task.Delay(request.Request.Timeout);
            CloseBanner(token);
        }
    }

    public void CloseBanner(Guid token)
    {
        // TryAdd makes closing idempotent: if a click and the timeout both fire for one token, the
        // second call returns here and removal is scheduled once.
        if (!_dismissing.TryAdd(token, true))
            return;
        // This render applies the dismissing class before the entry disappears.
        StateHasChanged();
        RemoveBanner(token);
    }

    private async void RemoveBanner(Guid token)
    {
        // The 100 ms gap keeps the dismissing holder on screen before it is removed.
        await Task.Delay(100);
        _bannerRequests.Remove(token);
        _dismissing.Remove(token);
        StateHasChanged();
    }

    public void Dispose()
    {
        _evberelBannerService.BannerRequested -= EvberelBannerServiceOnBannerRequested;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "data-context", "evberel-banner-provider");
        foreach (var bannerRequest in _bannerRequests)
        {
            var dismissClass = _dismissing.ContainsKey(bannerRequest.Key)
                ? "banner-holder--dismissing"
                : "";
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", $"banner-holder {dismissClass}");
            // Keying each holder by token keeps its DOM element tied to that banner when others
            // are removed.
            builder.SetKey(bannerRequest.Key);

            builder.OpenComponent<Banner>(4);
            // Each click handler captures its own iteration's token.
            builder.AddAttribute(5, "OnClick", EventCallback.Factory.Create(this, () => CloseBanner(bannerRequest.Key)));
            builder.AddAttribute(6, "Variant", bannerRequest.Value.Request.BannerVariant);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(message => message.AddContent(8, bannerRequest.Value.Request.Message)));
            builder.CloseComponent();

            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
