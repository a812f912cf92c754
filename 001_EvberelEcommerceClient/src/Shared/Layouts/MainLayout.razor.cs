/*
 * Page layout that puts a meta tag carrying the current culture into the document head, then
 * renders a fixed, transparent-nav header, the routed page body and a footer inside a full-height
 * flex column. On initialization it checks the current address for the login-callback route and,
 * if found, sets a flag on the shared bootstrap state so other readers of that state can tell the
 * visit followed a login.
 */
using System.Globalization;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Shared injected state; this layout only ever sets CameFromLogin to true and never resets
        /// it.
        /// </summary>
        [Inject]
        private IBootstrapState _bootstrapState { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// The integer passed with each builder call is a sequence number that Blazor uses to diff
        /// renders, so each must stay unique and in order here.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.HeadContent>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(2, "meta");
                __builder2.AddAttribute(3, "name", "Client Language Culture");
                // CultureInfo renders through ToString, which yields its name, for example
                // "en-US".
                __builder2.AddAttribute(4, "lang", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Globalization.CultureInfo>(System.Globalization.CultureInfo.CurrentCulture));
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(5, "\r\n\r\n");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "d-flex flex-column min-vh-100");
            __builder.OpenComponent<EvberelHeader>(8);
            __builder.AddAttribute(9, "Fixed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
              true
            ));
            __builder.AddAttribute(10, "EnableTransparentNav", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
                                                        true
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n    ");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "flex-grow-1 flex-column slideout-accommodator");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "flex-grow-1");
            // Body is the routed page's content, supplied through LayoutComponentBase.
            __builder.AddContent(16, Body);
            __builder.CloseElement();
            __builder.AddMarkupContent(17, "\r\n        ");
            __builder.OpenComponent<Footer>(18);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
        protected override async Task OnInitializedAsync()
        {
            // This is a plain substring test on the absolute URI, so the route text appearing
            // anywhere, including the query string, sets the flag.
            if(_navigationManager.Uri.Contains(PageRoutes.AuthenticationLoginCallback))
            {
                _bootstrapState.CameFromLogin = true;
            }

            await base.OnInitializedAsync();
        }
    }
}
