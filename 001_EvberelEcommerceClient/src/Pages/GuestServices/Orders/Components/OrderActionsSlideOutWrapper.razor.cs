/*
 * Renders the body of an Activities slide-out: a white header with the localized title and a close
 * icon button, above an OrderActivities list that fills the remaining height. It passes its
 * Activities list and both loading flags straight through to OrderActivities and closes through
 * the cascaded SlideoutInstance.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models.GuestServices;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using Evberel.Ecommerce.Client.Pages.GuestServices.Components;

namespace Evberel.Ecommerce.Client.Pages.GuestServices.Orders.Components {
    public class OrderActionsSlideOutWrapper : ComponentBase {
        /// <summary>
        /// Emitted as raw markup before the panel so the slide-out content area has zero padding,
        /// leaving spacing to the panel's own p-2.
        /// </summary>
        private const string SlideOutStyle = "<style>    :root .evberel-slide-out__content {\r\n        padding: 0px;\r\n    }\r\n</style>\r\n\r\n";

        private const string CloseIconMarkup = "<path fill=\"currentColor\" d=\"M24 12a12 12 0 1 1-24 0 12 12 0 0 1 24 0ZM8.031 6.969a.751.751 0 1 0-1.062 1.062L10.939 12l-3.97 3.969a.75.75 0 1 0 1.062 1.062L12 13.061l3.969 3.97a.752.752 0 0 0 1.062-1.062L13.061 12l3.97-3.969a.753.753 0 0 0-.244-1.225.751.751 0 0 0-.818.163L12 10.939 8.031 6.97Z\"/>";

        /// <summary>
        /// Must be cascaded by the enclosing slide-out, because the close button's callback is
        /// built from Instance.Cancel on every render.
        /// </summary>
        [CascadingParameter]
        public SlideoutInstance Instance { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }
        [Parameter]
        public bool IsReloading { get; set; }

        [Inject]
        private IStringLocalizer<OrderActionsSlideOutWrapper> _localizer { get; set; }

        /// <summary>
        /// Defaults to an empty list, so OrderActivities receives a non-null list unless a parent
        /// passes null.
        /// </summary>
        [Parameter]
        public List<OrderActivityInfo> Activities { get; set; } = new();

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.AddMarkupContent(0, SlideOutStyle);
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-flex flex-column h-100 background p-2");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "w-100 d-flex justify-content-between bg-white p-2");
            builder.OpenComponent<Text>(5);
            builder.AddAttribute(6, "DisableMargin", true);
            builder.AddAttribute(7, "Typography", Typography.H3);
            builder.AddAttribute(8, "Class", "evberel-text--primary");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(title => title.AddContent(10, _localizer["Activities"].Value)));
            builder.CloseComponent();
            builder.OpenComponent<IconButton>(12);
            builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
            builder.AddAttribute(14, "IconClass", "evberel-text--primary");
            builder.AddAttribute(15, "Markup", CloseIconMarkup);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            // flex-grow-1 inside the h-100 column gives the list all the height left below the
            // header.
            builder.AddAttribute(18, "class", "flex-grow-1");
            builder.OpenComponent<OrderActivities>(19);
            // The header above already shows the title, so the inner title is hidden and reload is
            // hidden too; only the list and its loading states come from OrderActivities.
            builder.AddAttribute(20, "HideTitle", true);
            builder.AddAttribute(21, "Activities", Activities);
            builder.AddAttribute(22, "HideReload", true);
            builder.AddAttribute(23, "IsLoading", IsLoading);
            builder.AddAttribute(24, "IsReloading", IsReloading);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
