/*
 * Draws a loading-style placeholder: a padded white full-width column of Skeleton bars, with one
 * half-width 30px bar and two full-width 30px bars, plus a tall 200px full-width block when
 * Checkout is false. The only input is the Checkout parameter, and the layout is rebuilt from it
 * on each render.
 */
using Microsoft.AspNetCore.Components;

namespace Evberel.Ecommerce.Client.Pages.Account.Payment;

public class AccountCheckoutGhostTiles : ComponentBase
{
    [Parameter]
    public bool Checkout { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-column gap-3 p-5 mt-5 bg-white w-100");
        __builder.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Skeleton>(2);
        __builder.AddAttribute(3, "Height", "30px");
        __builder.AddAttribute(4, "Width", "50%");
        __builder.CloseComponent();
        __builder.AddMarkupContent(5, "\r\n    ");
        __builder.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Skeleton>(6);
        __builder.AddAttribute(7, "Height", "30px");
        __builder.AddAttribute(8, "Width", "100%");
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n    ");
        __builder.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Skeleton>(10);
        __builder.AddAttribute(11, "Height", "30px");
        __builder.AddAttribute(12, "Width", "100%");
        __builder.CloseComponent();
        // Setting Checkout to true leaves out the 200px block, so only the three 30px bars remain;
        // the default false keeps all four shapes.
        if (!Checkout)
        {
            __builder.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.Skeleton>(13);
            __builder.AddAttribute(14, "Height", "200px");
            __builder.AddAttribute(15, "Width", "100%");
            __builder.CloseComponent();
        }
        __builder.CloseElement();
    }
}
