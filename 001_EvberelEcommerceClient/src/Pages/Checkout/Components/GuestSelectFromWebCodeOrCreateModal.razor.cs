/*
 * Shows a two-part dialog for adding a person at checkout. The top section looks up an existing
 * guest by web code. The bottom section, which creates a new guest, is shown only while
 * `_displayNewGuestForm` is true. The web-code entry child raises four callbacks: a valid code
 * hides the create section, clearing the code shows it again, and a confirmation or a cancel is
 * forwarded to the parent before the dialog closes through the inherited `OnRequestClose`. Labels
 * and help text come from bootstrap settings that `OnInitializedAsync` loads and that the body
 * fragment reads on each render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    /// <summary>
    /// Inherits `IsOpen` and `OnRequestClose` from `DialogComponent`. The parent controls opening
    /// and gets guests back through `OnWebCodeConfirmed` and `OnGuestCreated`.
    /// </summary>
    public class GuestSelectFromWebCodeOrCreateModal : Evberel.Components.Client.DialogComponent
    {
        /// <summary>
        /// Each element and attribute carries a fixed sequence number, which Blazor uses to match
        /// the tree between renders, so the numbers must stay constant per position and not be
        /// reused.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "guest-select-from-webcode-or-create-modal");
            __builder.AddAttribute(2, "b-593t6v46ri");
            __builder.OpenComponent<Evberel.Components.Client.Dialog>(3);
            // The Dialog's visibility follows the inherited `IsOpen`. The Dialog's own close
            // request goes to `OnRequestClose`, the same callback the handlers below invoke when
            // they finish.
            __builder.AddAttribute(4, "IsOpen", base.IsOpen);
            __builder.AddAttribute(5, "OnRequestClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, this.OnRequestClose)));
            __builder.AddAttribute(6, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Evberel.Components.Client.Text>(7);
                __builder2.AddAttribute(8, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.Title));
                __builder2.AddAttribute(9, "DisableMargin", true);
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(11, _localizer["Add a new Person"]);
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.AddAttribute(12, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(13, "div");
                __builder2.AddAttribute(14, "class", "select-guest-from-webcode");
                __builder2.AddAttribute(15, "b-593t6v46ri");
                __builder2.OpenElement(16, "div");
                __builder2.AddAttribute(17, "class", "title");
                __builder2.AddAttribute(18, "b-593t6v46ri");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(19);
                __builder2.AddAttribute(20, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.HeaderTwo));
                __builder2.AddAttribute(21, "DisableMargin", true);
                __builder2.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The indexer with arguments formats the localized template, so {0} becomes
                    // the configured web code display name.
                    __builder3.AddContent(23, _localizer["Add an existing {0} guest", _webCodeSettings.WebCodeDisplayName]);
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(24, "\r\n                    ");
                __builder2.OpenComponent<Evberel.Components.Client.InfoButton>(25);
                __builder2.AddAttribute(26, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_localizer["{0} Information", _webCodeSettings.WebCodeDisplayName]));
                // The help text is passed as-is, not through the localizer, unlike the title and
                // button text beside it.
                __builder2.AddAttribute(27, "Content", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_webCodeSettings.WebCodeHelpText));
                __builder2.AddAttribute(28, "ButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_localizer["What is a {0}?", _webCodeSettings.WebCodeDisplayName]));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(29, "\r\n                ");
                __builder2.OpenElement(30, "div");
                __builder2.AddAttribute(31, "class", "webcode-card");
                __builder2.AddAttribute(32, "b-593t6v46ri");
                __builder2.OpenComponent<Evberel.Components.Client.Text>(33);
                __builder2.AddAttribute(34, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.BodyLarge));
                __builder2.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(36, _webCodeSettings.WebCodeDescriptionText);
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(37, "\r\n                    ");
                __builder2.OpenComponent<Evberel.Ecommerce.Client.Shared.Components.WebCodeSearchEntry>(38);
                // `FriendsAndFamily` is passed through as the already associated people. A
                // confirmation comes back as a (web code, relationship id) tuple.
                __builder2.AddAttribute(39, "AssociatedGuests", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<Evberel.Ecommerce.ViewModel.Shared.Models.SimpleGuestProfile>>(FriendsAndFamily));
                __builder2.AddAttribute(40, "OnWebCodeConfirmed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<(string, int)>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<(string, int)>(this, HandleWebCodeGuestConfirmed)));
                __builder2.AddAttribute(41, "OnCancel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, HandleCancel)));
                // A valid code hides the create-new-guest section and clearing it brings the
                // section back, so the create form is out of view while a looked-up guest is
                // pending.
                __builder2.AddAttribute(42, "OnValidWebCodeEntered", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => SetNewGuestFormDisplayed(false))));
                __builder2.AddAttribute(43, "OnClearWebCode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => SetNewGuestFormDisplayed(true))));
                // The info button is already rendered next to the section title, so the child's
                // own copy is hidden to avoid showing it twice.
                __builder2.AddAttribute(44, "HideInfoButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                // The flag starts true, so a freshly opened dialog shows both routes separated by
                // an OR divider.
                if (_displayNewGuestForm)
                {
                    __builder2.OpenComponent<Evberel.Components.Client.Divider>(45);
                    __builder2.AddAttribute(46, "CenterText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_localizer["OR"]));
                    __builder2.AddAttribute(47, "DashedLine", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(48, "\r\n                ");
                    __builder2.OpenElement(49, "div");
                    __builder2.AddAttribute(50, "class", "create-new-guest");
                    __builder2.AddAttribute(51, "b-593t6v46ri");
                    __builder2.OpenElement(52, "div");
                    __builder2.AddAttribute(53, "class", "title");
                    __builder2.AddAttribute(54, "b-593t6v46ri");
                    __builder2.OpenComponent<Evberel.Components.Client.Text>(55);
                    __builder2.AddAttribute(56, "DisableMargin", true);
                    __builder2.AddAttribute(57, "Typography", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Components.Client.Typography>(Typography.HeaderTwo));
                    __builder2.AddAttribute(58, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // `NewGuestLabel` is used as a resource key. When no resource matches,
                        // `IStringLocalizer` returns the key itself, so the configured label still
                        // appears.
                        __builder3.AddContent(59, _localizer[_settings.NewGuestLabel]);
                        __builder3.AddContent(60, " ");
                        __builder3.AddContent(61, _localizer["Create a New Guest"]);
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(62, "\r\n                    ");
                    __builder2.OpenElement(63, "div");
                    __builder2.AddAttribute(64, "class", "new-guest-form");
                    __builder2.AddAttribute(65, "b-593t6v46ri");
                    __builder2.OpenComponent<ConfirmGuestsCreateGuestForm>(66);
                    // `_guest` is never reassigned in this component, so the form is bound to the
                    // same `BasketGuestInfo` object on every render.
                    __builder2.AddAttribute(67, "Guest", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Evberel.Ecommerce.ViewModel.Shared.Models.BasketGuestInfo>(_guest));
                    // A valid submission produces a `GuestCreationRequest` for
                    // `HandleNewGuestAdded`. Cancelling shares `HandleCancel` with the web-code
                    // section.
                    __builder2.AddAttribute(68, "OnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Evberel.Ecommerce.ViewModel.Shared.Models.GuestCreationRequest>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Evberel.Ecommerce.ViewModel.Shared.Models.GuestCreationRequest>(this, HandleNewGuestAdded)));
                    __builder2.AddAttribute(69, "OnCancel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, HandleCancel)));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
            }
            ));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        [Inject]
        private BootstrapService _bootstrapService { get; set; }

        [Inject]
        private IStringLocalizer<GuestSelectFromWebCodeOrCreateModal> _localizer { get; set; }

        /// <summary>
        /// Created once with the component and handed to the create form as its guest.
        /// </summary>
        private BasketGuestInfo _guest = new BasketGuestInfo();
        /// <summary>
        /// Drives whether the divider and create section render. It is toggled by the web-code
        /// entry and reset to true whenever the dialog closes through confirm or cancel.
        /// </summary>
        private bool _displayNewGuestForm = true;
        /// <summary>
        /// `_webCodeSettings` and `_settings` stay null until `OnInitializedAsync` finishes, and
        /// the body fragment dereferences both.
        /// </summary>
        private WebCodeSettings _webCodeSettings;
        private SettingsInfo _settings;

        /// <summary>People already attached to the Person's account as associated People</summary>
        [Parameter]
        public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; }

        /// <summary>
        /// Event to invoke when the webcode has been confirmed valid
        /// </summary>
        [Parameter]
        public EventCallback<WebcodeConfirmedRequest> OnWebCodeConfirmed { get; set; }

        /// <summary>
        /// Receives the create form's request; it is invoked before the dialog is closed.
        /// </summary>
        [Parameter]
        public EventCallback<GuestCreationRequest> OnGuestCreated { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Both settings objects are taken from the one bootstrap result returned by `LazyGet`.
            var bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            _webCodeSettings = bootstrapInfo.WebCodeSettings;
            _settings = bootstrapInfo.Settings;
        }

        /// <summary>
        /// Notifies the parent first, then closes, so the parent already holds the new guest when
        /// the close callback runs. The flag is left alone because the create form, and so this
        /// path, only exists while the flag is true.
        /// </summary>
        private async Task HandleNewGuestAdded(GuestCreationRequest request)
        {
            await OnGuestCreated.InvokeAsync(request);
            await OnRequestClose.InvokeAsync();
        }

        /// <summary>
        /// Wraps the child's tuple in a `WebcodeConfirmedRequest`, notifies the parent, then
        /// closes. For example, (code, 4) becomes WebCode = code and RelationshipId = 4.
        /// </summary>
        private async Task HandleWebCodeGuestConfirmed((string webCodeData, int relationshipId) webCodeGuest)
        {
            await OnWebCodeConfirmed.InvokeAsync(new WebcodeConfirmedRequest
            {
                WebCode = webCodeGuest.webCodeData,
                RelationshipId = webCodeGuest.relationshipId
            });

            await OnRequestClose.InvokeAsync();

            // Reset after closing because entering a valid code hid the create form; without this,
            // the next opening would show only the web-code section.
            _displayNewGuestForm = true;
        }

        /// <summary>
        /// Shared by the cancel actions of both sections; it closes the dialog without sending any
        /// guest to the parent.
        /// </summary>
        private async Task HandleCancel()
        {
            await OnRequestClose.InvokeAsync();

            // Restores the default so a reopened dialog shows the create form even if a valid code
            // had hidden it.
            _displayNewGuestForm = true;
        }

        private void SetNewGuestFormDisplayed(bool displayForm)
        {
            _displayNewGuestForm = displayForm;
            // Requests a re-render so the divider and create section appear or disappear
            // immediately.
            StateHasChanged();
        }
    }
}
