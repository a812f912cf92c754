/*
 * Shows a modal where the shopper swaps the rental package on one basket line, and saves the
 * choice through the parent's OnSaveFunc. OnParametersSet seeds the pending selection from the
 * current package. The selector writes changes back through HandleRentalPackageSelected. Confirm
 * calls Close, which sends an UpdateRentalPackageRequest only when the selection differs. While
 * the activity monitor reports loading, a spinner replaces the selector and both buttons are
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Components.Client;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Pages.Shop.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using TraderX.Core.Shared.Client.StateManagement;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class EditRentalPackageModal : ComponentBase
    {
        [Inject] IStringLocalizer<EditRentalPackageModal> _localizer { get; set; }

        [CascadingParameter] public ModalInstance Instance { get; set; }        
        [Parameter] public string LineId { get; set; }
        [Parameter] public int RentalPackageId { get; set; }
        [Parameter] public Dictionary<int, string> RentalPackageOptions { get; set; }
        [Parameter] public Func<UpdateRentalPackageRequest, Task<bool>> OnSaveFunc { get; set; }

        private ActivityMonitor _activityMonitor = new ActivityMonitor();
        private string _validationMessage;

        /// <summary>
        /// Pending choice, kept apart from RentalPackageId so the original value is still there to
        /// compare against. Null means nothing is selected.
        /// </summary>
        private int? _newRentalPackageId;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals that Blazor's diffing matches across renders.
            // The two branches below use separate ranges (6–15 and 16–24), so renumbering or
            // reusing them can make the renderer mismatch elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "action-modal__text--center");
            builder.OpenComponent<Text>(2);
            builder.AddAttribute(3, "Typography", Typography.H5);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddContent(5, _localizer["Update Rental Package"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            if (!_activityMonitor.IsLoading)
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "py-4");
                builder.OpenComponent<RentalPackageSelector>(8);
                // Binds the pending value rather than the parameter, so the selector shows the
                // user's pick before it is saved.
                builder.AddAttribute(9, "RentalPackageId", _newRentalPackageId);
                builder.AddAttribute(10, "RentalPackageIdChanged", EventCallback.Factory.Create<int?>(this, HandleRentalPackageSelected));
                builder.AddAttribute(11, "PackageOptions", RentalPackageOptions);
                builder.CloseComponent();

                // The error text sits inside the selector block, so it is hidden while loading and
                // shows again once the save returns.
                if (!string.IsNullOrWhiteSpace(_validationMessage))
                {
                    builder.OpenComponent<Text>(12);
                    builder.AddAttribute(13, "Class", "evberel-text--error");
                    builder.AddAttribute(14, "ChildContent", (RenderFragment)(message => message.AddContent(15, _validationMessage)));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "w-100 d-flex flex-column justify-content-center align-items-center");
                builder.OpenComponent<BubbleSpinner>(18);
                builder.AddAttribute(19, "Size", BubbleSpinner.SpinnerSize.Medium);
                builder.AddAttribute(20, "ColorClass", "evberel-bg--primary");
                builder.CloseComponent();
                builder.AddMarkupContent(21, "\r\n        ");
                builder.OpenComponent<Text>(22);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(status => status.AddContent(24, _localizer["Validating"].Value)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<ModalActions>(25);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenElement(27, "div");
                actions.AddAttribute(28, "class", "d-flex gap-2 justify-content-center");

                actions.OpenComponent<Button>(29);
                // Cancel goes straight to the modal instance without calling OnSaveFunc.
                actions.AddAttribute(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Instance.Cancel));
                actions.AddAttribute(31, "Variant", Variant.Outlined);
                actions.AddAttribute(32, "Disabled", _activityMonitor.IsLoading);
                actions.AddAttribute(33, "ChildContent", (RenderFragment)(label => label.AddContent(34, _localizer["Cancel"].Value)));
                actions.CloseComponent();

                actions.AddMarkupContent(35, "\r\n        ");

                actions.OpenComponent<Button>(36);
                actions.AddAttribute(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                // Confirm is enabled only for a real change. With RentalPackageId 3, a selection
                // of 5 enables it, while 3 or null keeps it disabled.
                actions.AddAttribute(38, "Disabled", _activityMonitor.IsLoading || !CanSaveRentalPackage());
                actions.AddAttribute(39, "ChildContent", (RenderFragment)(label => label.AddContent(40, _localizer["Confirm"].Value)));
                actions.CloseComponent();

                actions.CloseElement();
            }));
            builder.CloseComponent();
        }

        private void HandleRentalPackageSelected(int? rentalPackageId)
        {
            _newRentalPackageId = rentalPackageId;
        }

        /// <summary>
        /// Resets the pending selection to the current package whenever the parent supplies
        /// parameters, so the modal opens with the existing package selected.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (_newRentalPackageId != RentalPackageId) _newRentalPackageId = RentalPackageId;
            base.OnParametersSet();
        }

        /// <summary>
        /// A null selection already fails HasValue, so the second test only decides whether the
        /// chosen id differs from the current one.
        /// </summary>
        private bool CanSaveRentalPackage()
        {
            return _newRentalPackageId.HasValue && _newRentalPackageId != RentalPackageId;
        }

        /// <summary>
        /// Clears any old error first. If there is nothing to save, it closes with true. Otherwise
        /// it awaits OnSaveFunc and closes with true on success. On false the modal stays open with
        /// the localized failure message, so the user can pick again or cancel.
        /// </summary>
        private async Task Close()
        {
            _validationMessage = string.Empty;

            // An unchanged or empty selection counts as success without calling OnSaveFunc.
            if (!_newRentalPackageId.HasValue || _newRentalPackageId == RentalPackageId)
            {
                Instance.Close(true);
                return;
            }

            if (_newRentalPackageId.HasValue)
            {
                // OnSaveFunc is invoked here with the line id and the unwrapped pending id, and
                // its task is handed to the activity monitor's RunTask.
                var updateSucess = await _activityMonitor.RunTask(OnSaveFunc(new UpdateRentalPackageRequest
                {
                    LineId = LineId,
                    RentalPackageId = _newRentalPackageId.Value
                }));

                if (updateSucess)
                {
                    Instance.Close(updateSucess);
                }
                else
                {
                    _validationMessage = _localizer["Failed to update rental package. Please try again, or contact guest services for further assistance."].Value;
                }
            }
        }

    }
}
