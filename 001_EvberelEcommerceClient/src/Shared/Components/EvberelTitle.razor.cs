/*
 * Sets the browser page title from ChildContent, optionally joined with a site title from
 * bootstrap state. OnInitialized reads the site title and its placement once. BuildRenderTree then
 * picks one of three PageTitle layouts from that placement. Because the settings are read only at
 * initialization, later changes to bootstrap state are not reflected until the component is
 * created again.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models.Enums;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Shared.Components;
public class EvberelTitle : ComponentBase
{
    /// <summary>
    /// This fragment is part of the title in every layout, either alone or next to the site title.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; } = default!;
    [Inject]
    private IBootstrapState _bootstrapState { get; set; } = default!;

    /// <summary>
    /// Stays empty unless bootstrap settings exist, and it is rendered only in the Appended and
    /// Prepended layouts.
    /// </summary>
    private string _title = "";
    /// <summary>
    /// With None as the default, missing bootstrap settings leave the title as ChildContent alone.
    /// </summary>
    private TitleTextLocation _titleTextLocation = TitleTextLocation.None;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // With ChildContent "Basket" and site title "Shop", Appended gives "Basket Shop" and Prepended
        // gives "Shop Basket". Any other value, including None, uses ChildContent alone.
        switch (_titleTextLocation)
        {
            case TitleTextLocation.Appended:
                __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
                __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(2, ChildContent);
                    // A single space separates the page text from the site title in both combined
                    // layouts.
                    __builder2.AddContent(3, " ");
                    __builder2.AddContent(4, _title);
                }
                ));
                __builder.CloseComponent();
                break;
            case TitleTextLocation.Prepended:
                __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(5);
                __builder.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(7, _title);
                    __builder2.AddContent(8, " ");
                    __builder2.AddContent(9, ChildContent);
                }
                ));
                __builder.CloseComponent();
                break;
            default:
                __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(10);
                __builder.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(12, ChildContent);
                }
                ));
                __builder.CloseComponent();
                break;
        }
    }

    /// <summary>
    /// Initialize the component
    /// </summary>
    protected override void OnInitialized()
    {
        //Get the title of the page
        var bootstrapInfo = _bootstrapState.Bootstrap.GetItem();
        // Both the bootstrap item and its Settings must be present. If either is missing, the
        // empty title and the None placement are kept.
        if (bootstrapInfo is not null && bootstrapInfo.Settings is not null)
        {
            _title = bootstrapInfo.Settings.Title;
            _titleTextLocation = bootstrapInfo.Settings.TitleTextLocation;
        }
    }
}
