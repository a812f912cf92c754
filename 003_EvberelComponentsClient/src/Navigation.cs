/*
 * Renders a top bar with a logo, a link area, right-hand content and a menu button, plus a
 * slide-out menu panel. The panel is opened by the menu button. It is closed by its close button,
 * by the Escape key, or by any navigation to a new location. While the menu is open, focus is
 * moved to the panel's content element after every render, so key presses reach OnKey.
 * LocationChanged is subscribed in OnInitialized and unsubscribed in Dispose.
 */
using Evberel.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client;
public class Navigation : ComponentBase, IDisposable
{
    [Parameter] public RenderFragment? LogoContent { get; set; }
    [Parameter] public RenderFragment? NavigationContent { get; set; }
    [Parameter] public RenderFragment? NavigationLinkContent { get; set; }
    [Parameter] public RenderFragment? MenuContent { get; set; }
    [Parameter] public RenderFragment? MenuBottomContent { get; set; }
    [Parameter] public bool EnableTransparentNav { get; set; }
    [Parameter] public bool Fixed { get; set; }
    [Parameter] public bool IsBannerOpen { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; } = null!;

    [Parameter] public string AdditionalClass { get; set; } = "";

    private bool _menuOpen { get; set; }

    private string _menuClass => _menuOpen ? "navigation__menu--open" : "";
    /// <summary>
    /// If Fixed is false the class is empty; if Fixed is true, IsBannerOpen picks the with-banner
    /// variant.
    /// </summary>
    private string _navigationClass => Fixed ? IsBannerOpen ? "navigation--fixed-with-banner" : "navigation--fixed" : "";

    private string _transparentNavBar => EnableTransparentNav ? "navigation--transparent-bar " : "";

    /// <summary>
    /// No explicit StateHasChanged is needed here, because every caller runs from an event callback
    /// bound to this component, which re-renders afterwards.
    /// </summary>
    private void ToggleMenu()
    {
        _menuOpen = !_menuOpen;
    }

    /// <summary>
    /// This is filled by the element capture on the menu content div during rendering, and stays
    /// null before the first render.
    /// </summary>
    private ElementReference? _elementReference;

    private void OnKey(
        KeyboardEventArgs eventArgs)
    {
        // The physical key code is lowercased so that "Escape" matches; Escape does nothing while
        // the menu is already closed.
        if (eventArgs.Code.ToLower() == "escape")
        {
            if (_menuOpen)
            {
                ToggleMenu();
            }
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The content div is rendered on every pass, so the reference is set by now. Focus is
        // reapplied after each render while the menu is open, not only on the render that opened
        // it.
        if (_menuOpen)
        {
            await _elementReference!.Value.FocusAsync();
        }
        await base.OnAfterRenderAsync(firstRender);
    }
    protected override void OnInitialized()
    {
        _navigationManager.LocationChanged += NavigationManagerOnLocationChanged;
        base.OnInitialized();
    }

    private void NavigationManagerOnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Any location change closes the menu, for example after a link inside it is followed.
        if (_menuOpen)
        {
            _menuOpen = false;
        }
        // The event comes from NavigationManager, not from a UI callback, so a render must be
        // requested explicitly.
        StateHasChanged();
    }

    public void Dispose()
    {
        _navigationManager.LocationChanged -= NavigationManagerOnLocationChanged;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"navigation mw-100 {_navigationClass} {AdditionalClass}");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-column");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", $"navigation__bar {_transparentNavBar}");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "navigation__logo");
        builder.AddContent(8, LogoContent);
        builder.CloseElement();

        builder.AddMarkupContent(9, "\r\n            ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "navigation__items");
        builder.AddContent(12, NavigationLinkContent);
        builder.CloseElement();

        builder.AddMarkupContent(13, "\r\n            ");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "navigation__items");
        builder.AddAttribute(16, "style", "width: unset; justify-content: end");
        builder.AddContent(17, NavigationContent);
        builder.AddMarkupContent(18, "\r\n                ");
        builder.OpenElement(19, "button");
        builder.AddAttribute(20, "class", "navigation__button");
        // The hamburger is a plain button using the DOM onclick attribute. The close control below
        // is the Button component and takes its OnClick parameter.
        builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
        builder.OpenComponent<Icon>(22);
        builder.AddAttribute(23, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M3.75 18a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15a.75.75 0 0 1-.75-.75Zm0-6a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15a.75.75 0 0 1-.75-.75Zm0-6a.75.75 0 0 1 .75-.75h15a.75.75 0 1 1 0 1.5h-15A.75.75 0 0 1 3.75 6Z\" clip-rule=\"evenodd\"/>");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(24, "\r\n        \r\n        ");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", $"navigation__menu {_menuClass}");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "navigation__menu-actions");
        builder.OpenComponent<Button>(29);
        builder.AddAttribute(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
        builder.AddAttribute(31, "CssClass", "navigation__collapse-icon");
        builder.AddAttribute(32, "Size", ButtonSize.Small);
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Icon>(34);
            content.AddAttribute(35, "Markup", "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>");
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(36, "\r\n            ");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "navigation__content");
        // When open, tabindex -1 lets FocusAsync focus the div without adding it to the tab order.
        // A null value leaves the attribute out when closed.
        builder.AddAttribute(39, "tabindex", _menuOpen ? "-1" : null);
        builder.AddAttribute(40, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKey));
        builder.AddElementReferenceCapture(41, reference => _elementReference = reference);
        builder.AddContent(42, MenuContent);
        // The spacer separates MenuContent from MenuBottomContent in the panel.
        builder.AddMarkupContent(43, "\r\n                <div class=\"navigation__spacer\"></div>\r\n                ");
        builder.AddContent(44, MenuBottomContent);
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
