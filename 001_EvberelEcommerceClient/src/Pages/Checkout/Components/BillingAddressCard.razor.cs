/*
 * Renders the billing step of checkout, either as a read-only summary of the address with a
 * Change/Cancel button or as an expandable edit form, plus a toggle for saving edits for future
 * purchases. At initialization it snapshots the incoming BillingAddress, and that snapshot feeds
 * the summary, the reset on cancel and the check for whether anything has changed. Edits flow from
 * the child form up through BillingAddressChanged, and the save choice flows up through
 * SaveChangesChanged. The parent calls Validate before submitting; a failure opens the form and,
 * when the JavaScript module loaded, scrolls to it.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class BillingAddressCard : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Added as a value-less attribute to each element this class renders, so styles scoped by
        /// that attribute apply to them.
        /// </summary>
        private const string ScopeId = "b-doqbww2fz7";

        [Inject]
        private IJSRuntime _jsRunTime { get; set; }
        [Inject]
        private IBootstrapState _boostrap { get; set; }
        [Inject]
        private IStringLocalizer<BillingAddressCard> _localizer { get; set; }

        #region Parameters

        [Parameter]
        public GuestBillingAddressInfo BillingAddress { get; set; }
        [Parameter]
        public EventCallback<GuestBillingAddressInfo> BillingAddressChanged { get; set; }
        [Parameter]
        public bool SaveChanges { get; set; }
        [Parameter]
        public EventCallback<bool> SaveChangesChanged { get; set; }
        [Parameter]
        public bool Processing { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// True while the form is opened by the Change button or by a failed Validate; together
        /// with _toBeEntered it decides whether the expander is open.
        /// </summary>
        private bool _changeBillingAddress;
        /// <summary>
        /// Snapshot taken once at initialization: the summary shows it, cancelling restores it, and
        /// SaveChangesEnabled compares the live address against it.
        /// </summary>
        private GuestBillingAddressInfo _originalBillingAddress = new GuestBillingAddressInfo();
        /// <summary>
        /// Set only at initialization; when true the summary and Change button are never rendered
        /// and the form stays open.
        /// </summary>
        private bool _toBeEntered;
        /// <summary>
        /// Filled by the component reference capture during render, so it stays null until the form
        /// has rendered at least once.
        /// </summary>
        private BillingAddressForm _form;
        /// <summary>
        /// Stays null unless the JavaScript runtime is in-process, so Validate and DisposeAsync
        /// both check it first.
        /// </summary>
        IJSInProcessObjectReference _handler;
        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "billing-address");
            builder.AddAttribute(2, ScopeId);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, ScopeId);
            builder.OpenComponent<Text>(5);
            builder.AddAttribute(6, "Typography", Typography.H6);
            builder.AddAttribute(7, "Class", "text-capitalize mb-3");
            builder.AddAttribute(8, "DisableMargin", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
                content.AddContent(10, _localizer["Billing Address"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(11, $"<div id=\"billing-address-form\" {ScopeId}></div>");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "d-flex flex-column gap-3");
            builder.AddAttribute(14, ScopeId);

            // The summary is built from the snapshot, not the live address, so it keeps showing
            // the old values while the user edits.
            if (!_toBeEntered)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "bg-white d-flex justify-content-between align-items-center billing-address__border");
                builder.AddAttribute(17, ScopeId);

                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "d-flex flex-column");
                builder.AddAttribute(20, ScopeId);
                // Each AddAddressText call uses four sequence numbers, so the calls step by five:
                // 21–24, 26–29, 31–34, 36–39, 41–44, which keeps them clear of the button at 46.
                AddAddressText(builder, 21, _originalBillingAddress.Name);
                AddAddressText(builder, 26, _originalBillingAddress.Address);
                AddAddressText(builder, 31, _originalBillingAddress.City);
                // State and Zipcode share one line joined by a space, so if both are null the line
                // holds just that space.
                AddAddressText(builder, 36, _originalBillingAddress.State + " " + _originalBillingAddress.Zipcode);
                AddAddressText(builder, 41, _originalBillingAddress.Country);
                builder.CloseElement();

                builder.OpenComponent<Button>(46);
                builder.AddAttribute(47, "Disabled", Processing);
                builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeBillingAddress));
                builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(50, "span");
                    content.AddAttribute(51, ScopeId);
                    // The label follows the open state, so the same button both opens the form and
                    // cancels the edit.
                    content.AddContent(52, _changeBillingAddress ? _localizer["Cancel"].Value : _localizer["Change"].Value);
                    content.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.OpenComponent<AnimatedExpander>(56);
            // The form opens when the user asked to change the address, when Validate failed, or
            // when the address was incomplete at start.
            builder.AddAttribute(57, "Open", _changeBillingAddress || _toBeEntered);
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(59, "div");
                content.AddAttribute(60, "class", "bg-white p-3");
                content.AddAttribute(61, ScopeId);

                content.OpenComponent<BillingAddressForm>(62);
                content.AddAttribute(63, "BillingAddress", BillingAddress);
                // The parent's callback is passed straight to the form, so form edits reach the
                // parent without passing through this class.
                content.AddAttribute(64, "BillingAddressChanged", EventCallback.Factory.Create<GuestBillingAddressInfo>(this, BillingAddressChanged));
                content.AddComponentReferenceCapture(65, value => _form = (BillingAddressForm)value);
                content.CloseComponent();

                content.OpenElement(67, "div");
                content.AddAttribute(68, "class", "d-flex align-items-center gap-2");
                content.AddAttribute(69, ScopeId);

                content.OpenComponent<Toggle>(70);
                // The toggle is usable only while nothing is processing and at least one field
                // differs from the snapshot.
                content.AddAttribute(71, "Disabled", Processing || !SaveChangesEnabled());
                content.AddAttribute(72, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ToggleSaveChange));
                content.AddAttribute(73, "Checked", SaveChanges);
                content.CloseComponent();

                content.OpenComponent<Text>(75);
                content.AddAttribute(76, "DisableMargin", true);
                content.AddAttribute(77, "Typography", Typography.Caption);
                content.AddAttribute(78, "Class", "");
                content.AddAttribute(79, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(80, _localizer["Save billing address for future purchases?"].Value)));
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenComponent<LoadingBar>(82);
            builder.AddAttribute(83, "Loading", Processing);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders one address line as a Text component, using sequence through sequence + 3.
        /// </summary>
        private static void AddAddressText(RenderTreeBuilder builder, int sequence, string value)
        {
            builder.OpenComponent<Text>(sequence);
            builder.AddAttribute(sequence + 1, "DisableMargin", true);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
                content.AddContent(sequence + 3, value)));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // An address with no Country or no Zipcode counts as not yet entered, for example a
            // guest whose Zipcode is still null.
            _toBeEntered = BillingAddress?.Country == null || BillingAddress?.Zipcode == null;
            // A separate copy, so later edits made to the bound BillingAddress object do not
            // change the summary or the values used for reset.
            _originalBillingAddress = CopyBillingAddressInfo(BillingAddress);
            if (_jsRunTime is IJSInProcessRuntime jsRuntime)
            {
                // The module reference is kept for synchronous calls from Validate and is released
                // in DisposeAsync.
                var module = await _jsRunTime.InvokeAsync<IJSInProcessObjectReference>(
                    "import", "./Pages/Checkout/Components/BillingAddressCard.razor.js");
                _handler = module;
            }
        }
        public bool Validate()
        {
            var valid = true;

            // Only fields flagged as mandatory are checked, and whitespace counts as empty; any
            // miss opens the form so the user can see it.
            if ((BillingAddress.CountryMandatory && string.IsNullOrWhiteSpace(BillingAddress.Country))
                || (BillingAddress.AddressMandatory && string.IsNullOrWhiteSpace(BillingAddress.Address))
                || (BillingAddress.CityMandatory && string.IsNullOrWhiteSpace(BillingAddress.City))
                || (BillingAddress.StateMandatory && string.IsNullOrWhiteSpace(BillingAddress.State))
                || (BillingAddress.ZipcodeMandatory && string.IsNullOrWhiteSpace(BillingAddress.Zipcode))
                || (BillingAddress.NameMandatory && string.IsNullOrWhiteSpace(BillingAddress.Name))
                || (BillingAddress.EmailMandatory && string.IsNullOrWhiteSpace(BillingAddress.Email)))
            {
                _changeBillingAddress = true;
                valid = false;
            }

            if (_form != null)
            {
                // The form's own validation runs even when the mandatory check has already failed,
                // so the form still gets to run its checks.
                if (_form.Validate() == false)
                    valid = false;
            }

            if (_handler != null)
            {
                if (valid == false)
                {
                    // The scroll happens only on failure and only when the module was loaded at
                    // initialization.
                    _handler.InvokeVoid("ScrollElementIntoView");
                }
            }

            return valid;
        }
        private void ChangeBillingAddress()
        {
            // Each click flips the state: the first click opens the form, the next one cancels.
            _changeBillingAddress = !_changeBillingAddress;
            if (!_changeBillingAddress)
            {
                // Cancelling turns off saving and replaces the bound address with a fresh copy of
                // the snapshot, so edits typed so far are dropped.
                ToggleSaveChange(false);
                BillingAddress = CopyBillingAddressInfo(_originalBillingAddress);
                //Reset state
                BillingAddressChanged.InvokeAsync(BillingAddress);
            }
        }
        private void ToggleSaveChange(bool change)
        {
            // The parent's flag can only be true while the address differs from the snapshot; with
            // no changes, a request for true still yields false.
            SaveChanges = SaveChangesEnabled() && change;
            SaveChangesChanged.InvokeAsync(SaveChanges);
        }
        private void OnBillingAddressUpdated(GuestBillingAddressInfo billingAddress)
        {
            BillingAddressChanged.InvokeAsync(billingAddress);
        }
        /// <summary>
        /// Make a copy of the billingAddress
        /// </summary>
        private GuestBillingAddressInfo CopyBillingAddressInfo(GuestBillingAddressInfo billingAddress)
        {
            // Builds a new instance holding the listed values, so assigning properties on the copy
            // leaves the source object unchanged.
            return new GuestBillingAddressInfo
            {
                BillingAddressId = billingAddress.BillingAddressId,
                Name = billingAddress.Name,
                Email = billingAddress.Email,
                Address = billingAddress.Address,
                City = billingAddress.City,
                State = billingAddress.State,
                Country = billingAddress.Country,
                Zipcode = billingAddress.Zipcode,
                NameVisible = billingAddress.NameVisible,
                EmailVisible = billingAddress.EmailVisible,
                AddressVisible = billingAddress.AddressVisible,
                CityVisible = billingAddress.CityVisible,
                ZipcodeVisible = billingAddress.ZipcodeVisible,
                StateVisible = billingAddress.StateVisible,
                CountryVisible = billingAddress.CountryVisible,
                NameMandatory = billingAddress.NameMandatory,
                EmailMandatory = billingAddress.EmailMandatory,
                AddressMandatory = billingAddress.AddressMandatory,
                CityMandatory = billingAddress.CityMandatory,
                ZipcodeMandatory = billingAddress.ZipcodeMandatory,
                StateMandatory = billingAddress.StateMandatory,
                CountryMandatory = billingAddress.CountryMandatory,
            };
        }
        private bool SaveChangesEnabled()
        {
            // string.Equals compares ordinally and case-sensitively, and two nulls are equal; a
            // Name changed from "Ann" to "ann" therefore counts as a change.
            if (!string.Equals(BillingAddress.Name, _originalBillingAddress.Name))
                return true;
            if (!string.Equals(BillingAddress.Address, _originalBillingAddress.Address))
                return true;
            if (!string.Equals(BillingAddress.Country, _originalBillingAddress.Country))
                return true;
            if (!string.Equals(BillingAddress.City, _originalBillingAddress.City))
                return true;
            if (!string.Equals(BillingAddress.State, _originalBillingAddress.State))
                return true;
            if (!string.Equals(BillingAddress.Zipcode, _originalBillingAddress.Zipcode))
                return true;
            if (!string.Equals(BillingAddress.Email, _originalBillingAddress.Email))
                return true;

            // Reached only when all seven compared fields match the snapshot.
            return false;
        }

        public async ValueTask DisposeAsync()
        {
            if (_handler != null)
            {
                // Releases the imported JavaScript module when the component is torn down.
                await _handler.DisposeAsync();
            }
        }
    }
}
