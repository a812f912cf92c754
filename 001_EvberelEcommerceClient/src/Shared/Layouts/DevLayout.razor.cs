/*
 * Renders the routed page body on its own, with no header, footer or wrapping markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Layouts
{
    public class DevLayout : LayoutComponentBase
    {
        #region Protected methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, Body);
        }

        #endregion
    }
}
