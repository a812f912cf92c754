/*
 * Wraps each page that uses this layout in a full-height flex column: the header sits above, the
 * page body fills a growing middle area, and the footer sits below. On first initialization it
 * also records in shared bootstrap state whether the app arrived via the login callback route.
 */
using Evberel.Ecommerce.ViewModel.Shared;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    public class ContentLayout : LayoutComponentBase
    {
        #region Protected methods 

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column min-vh-100 overflow-hidden");
            builder.OpenComponent<EvberelHeader>(2);
            builder.CloseComponent();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "flex-grow-1");
            builder.AddContent(5, Body);
            builder.CloseElement();
            builder.OpenComponent<Footer>(6);
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // This is a substring match on the full URI, so the route can appear anywhere,
            // including the query. The flag is only ever set to true here. OnInitializedAsync runs
            // once per layout instance, so navigations that keep this layout are not rechecked.
            if (_navigationManager.Uri.Contains(PageRoutes.AuthenticationLoginCallback))
            {
                _bootstrapState.CameFromLogin = true;
            }
            await base.OnInitializedAsync();
        }

        #endregion

        #region Private members
        [Inject] private IBootstrapState _bootstrapState { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        #endregion
    }
}
