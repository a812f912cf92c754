/*
 * Renders the footer as one content slot scoped to a footer type. It also keeps two version
 * strings: the client deployment version, read once at initialization, and the API application
 * version taken from bootstrap state. When bootstrap state exists, the component subscribes to its
 * Changed event to refresh the API version and re-render. Dispose removes that subscription.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using Evberel.Ecommerce.ViewModel.Shared.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.State;

using Microsoft.AspNetCore.Components;

using TraderX.Core.Shared.Client.RenderMode;

#endregion

namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    public class Footer : ComponentBase, IDisposable
    {
        [Inject] private IRenderMode Mode { get; set; }

        [Inject] private IBootstrapState bootstrapState { get; set; }

        [Inject] private DeploymentVersionProvider deploymentVersionProvider { get; set; }

        private string _clientVersion;
        private string _apiVersion;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TraderX.Core.ContentManagement.Shared.Components.Content.ContentSlot>(0);
            __builder.AddAttribute(1, "Scope", "Evberel.Ecommerce.Client.Shared.TUICs.TUICFooter, Evberel.Ecommerce.Client");
            __builder.AddAttribute(2, "Native", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder.AddAttribute(3, "DataSource", "");
            __builder.CloseComponent();
        }
        #region Initialization

        protected override Task OnInitializedAsync()
        {
            _clientVersion = deploymentVersionProvider.GetDeploymentVersion().Version;

            // When Bootstrap is null, nothing is subscribed and _apiVersion stays null.
            if (bootstrapState.Bootstrap != null)
            {
                // This handler must be removed in Dispose, or the bootstrap source keeps
                // referencing a removed component.
                bootstrapState.Bootstrap.Changed += UpdateDeployment;
                // GetItem may return null, which leaves the version null instead of throwing.
                _apiVersion = bootstrapState.Bootstrap.GetItem()?.ApplicationVersion;
            }

            return base.OnInitializedAsync();
        }

        #endregion
        private void UpdateDeployment()
        {
            _apiVersion = bootstrapState.Bootstrap.GetItem()?.ApplicationVersion;
            // Changed is raised outside Blazor's own lifecycle, so a re-render is requested
            // explicitly.
            StateHasChanged();
        }
        public void Dispose()
        {
            // This uses the same null guard as subscription, so it only unsubscribes what was
            // subscribed.
            if (bootstrapState.Bootstrap != null)
            {
                bootstrapState.Bootstrap.Changed -= UpdateDeployment;
            }
        }
    }
}
