/*
 * Lets the user pick one guest from two lists: saved guest profiles and guests already in the
 * basket. Both lists render as ItemSelector rows. A click stores that row's object as the
 * selection, which marks the row selected and enables Confirm, and Submit closes the cascaded
 * ModalInstance with it.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class AdditionalGuestSelectionModal : ComponentBase
    {
        [CascadingParameter]
        public ModalInstance Instance { get; set; } = null!;

        [Inject]
        private IStringLocalizer<AdditionalGuestSelectionModal> _localizer { get; set; } = null!;

        [Parameter]
        public List<SimpleGuestProfile> GuestList { get; set; } = new List<SimpleGuestProfile>();

        [Parameter]
        public List<BasketGuestInfo> BasketGuestList { get; set; } = new List<BasketGuestInfo>();

        /// <summary>
        /// Called once per rendered guest with the ids of that guest's age group rules, and its
        /// result disables the row. It has no default, so it must be supplied whenever either list
        /// has items.
        /// </summary>
        [Parameter]
        public Func<IEnumerable<int>, bool> IsDisabledFunc { get; set; } = null!;

        /// <summary>
        /// Typed as object because it may be a SimpleGuestProfile or a BasketGuestInfo, so whoever
        /// receives Instance.Close has to check which. Rows are matched by reference, so only the
        /// exact instance clicked shows as selected.
        /// </summary>
        private object? _selectedGuest { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-content-container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "w-100 overflow-scroll gap-2 d-flex flex-column");
            if (GuestList != null && GuestList.Any())
            {
                foreach (var guest in GuestList)
                {
                    builder.OpenComponent<ItemSelector>(4);
                    builder.AddAttribute(5, "DisplayName", guest?.FirstName);
                    builder.AddAttribute(6, "Disabled", IsDisabledFunc(guest.AgeGroupRules.Select(rule => rule.Id)));
                    builder.AddAttribute(7, "Selected", ReferenceEquals(_selectedGuest, guest));
                    builder.AddAttribute(8, "ItemClickedCallback",
                        EventCallback.Factory.Create<bool>(this, _ => _selectedGuest = guest));
                    builder.CloseComponent();
                }
            }
            if (BasketGuestList != null && BasketGuestList.Any())
            {
                foreach (var guest in BasketGuestList)
                {
                    // A sequence number distinct from the first loop lets the renderer tell
                    // profile rows from basket rows when diffing.
                    builder.OpenComponent<ItemSelector>(9);
                    builder.AddAttribute(10, "DisplayName", guest?.Label);
                    builder.AddAttribute(11, "Disabled", IsDisabledFunc(guest.AgeGroupRules.Select(rule => rule.Id)));
                    builder.AddAttribute(12, "Selected", ReferenceEquals(_selectedGuest, guest));
                    builder.AddAttribute(13, "ItemClickedCallback",
                        EventCallback.Factory.Create<bool>(this, _ => _selectedGuest = guest));
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "mt-4");
            builder.OpenComponent<ModalActions>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<Button>(0);
                // Confirm stays disabled until a row is clicked. The click's EventCallback
                // re-renders this component, and that render evaluates this condition again.
                actions.AddAttribute(1, "Disabled", _selectedGuest == null);
                actions.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                actions.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(0, _localizer["Confirm"].Value);
                }));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void Submit()
        {
            Instance.Close(_selectedGuest);
        }
    }
}
