/*
 * Edits the relationship type of one associate, supplied as the cascaded ModalOptions' Value,
 * inside the dialog shell that GlobalModal renders. OnParametersSet reads the associate and its
 * current type, the select writes the user's choice to _selectedRelationshipTypeId, and
 * ValidateForm requires that a type be chosen. UpdateRelationship validates, sends the request
 * through IAccountRelationshipApi, copies the returned type onto the associate and calls
 * Modal.Submit, which GlobalModal maps to its confirm path. A failed request shows an error and
 * leaves Update disabled, so Cancel, wired to Modal.Cancel, is the way out.
 */
using System.Linq.Expressions;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.Client.Shared.Components.ModalHelper;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class UpdateRelationshipModal : ModalBase
    {
        [Inject]
        private IAccountRelationshipApi _accountRelationshipApi { get; set; } = null!;
        [Inject]
        private IStringLocalizer<GlobalModal> _generalLocalizer { get; set; } = null!;
        [Inject]
        private IStringLocalizer<UpdateRelationshipModal> _localizer { get; set; } = null!;
        [CascadingParameter]
        public ModalOptions Modal { get; set; } = null!;

        /// <summary>
        /// Iterated without a null check when the select is rendered, so it must be set.
        /// </summary>
        [Parameter]
        public List<Relationship> RelationshipTypes { get; set; } = null!;

        bool _isProcessing { get; set; }

        /// <summary>
        /// Once set it is not cleared in this component, so after a failure Update stays disabled
        /// for this instance.
        /// </summary>
        bool _haveUpdateException { get; set; }

        GuestAssociateInfo _associate { get; set; } = null!;

        int? _selectedRelationshipTypeId { get; set; }

        /// <summary>
        /// Filled by the reference capture after the first render; UpdateRelationship relies on it
        /// and can only be reached from a rendered button.
        /// </summary>
        BootstrapEditForm _updateForm { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-center mb-2");
            builder.AddMarkupContent(2, "<i class=\"bi bi-person-circle display-2\"></i>");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "ps-3 mb-0 d-flex align-items-center");
            builder.AddContent(5, _associate.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "mb-3");
            builder.OpenComponent<BootstrapEditForm>(8);
            // The selected id is boxed as the form model, and the validation rules come from
            // ValidateForm through HandleValidationRequested.
            builder.AddAttribute(9, "Model", (object?)_selectedRelationshipTypeId);
            builder.AddAttribute(10, "Classes", "w-100");
            builder.AddAttribute(11, "HandleValidationRequested",
                EventCallback.Factory.Create<BootstrapEditForm.BootstrapValidationArgs>(this, ValidateForm));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)RenderRelationshipSelection);
            builder.AddComponentReferenceCapture(13, reference => _updateForm = (BootstrapEditForm)reference);
            builder.CloseComponent();
            builder.CloseElement();

            if (_haveUpdateException)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "text-danger my-2");
                builder.AddContent(16, _localizer["An error occurred trying to update the relationship. Please cancel and try again later."].Value);
                builder.CloseElement();
            }

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "d-flex flex-wrap justify-content-center  gap-2 justify-content-sm-end");

            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "disabled", _isProcessing);
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Modal.Cancel));
            builder.AddAttribute(23, "class", "button button--secondary p-2");
            builder.AddAttribute(24, "data-bs-dismiss", "modal");
            builder.AddContent(25, _generalLocalizer["Cancel"].Value);
            builder.CloseElement();

            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "disabled", _isProcessing || _haveUpdateException);
            builder.AddAttribute(28, "class", "button button--primary p-2");
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateRelationship));
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "d-flex flex-row align-items-center");
            if (_isProcessing)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "me-2");
                builder.AddContent(34, _generalLocalizer["Processing..."].Value);
                builder.CloseElement();
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "flex-column");
                builder.OpenComponent<BubbleSpinner>(37);
                builder.AddAttribute(38, "Size", BubbleSpinner.SpinnerSize.Small);
                builder.AddAttribute(39, "ColorClass", "bg-white");
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(40, "div");
                builder.AddContent(41, _localizer["Update"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderRelationshipSelection(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "for", "relationship");
            builder.AddContent(2, _localizer["Relationship"].Value);
            builder.CloseElement();

            builder.OpenElement(3, "select");
            builder.AddAttribute(4, "id", "relationship");
            builder.AddAttribute(5, "class", "form-select");
            // Two-way binding: CreateBinder parses the chosen option's value into int?, and
            // SetUpdatesAttributeName tells the renderer that the browser changes the value
            // attribute, so diffing keeps the user's choice.
            builder.AddAttribute(6, "value", BindConverter.FormatValue(_selectedRelationshipTypeId));
            builder.AddAttribute(7, "onchange",
                EventCallback.Factory.CreateBinder(this, value => _selectedRelationshipTypeId = value, _selectedRelationshipTypeId));
            builder.SetUpdatesAttributeName("value");
            foreach (var relationshipType in RelationshipTypes)
            {
                builder.OpenElement(8, "option");
                builder.AddAttribute(9, "value", relationshipType.Id);
                builder.AddContent(10, relationshipType.Description);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(11, "small");
            builder.AddAttribute(12, "class", "text-danger");
            builder.OpenComponent<ValidationMessage<int?>>(13);
            // Names the same member that ValidateForm attaches its message to, which is how that
            // message appears under the select.
            builder.AddAttribute(14, "For", (Expression<Func<int?>>)(() => _selectedRelationshipTypeId));
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Value must be a GuestAssociateInfo; anything else leaves _associate null, and
            // rendering its Name then throws. Every parameter update also resets the selection to
            // the associate's stored type, which discards an unsaved choice.
            _associate = Modal.Value as GuestAssociateInfo;
            _selectedRelationshipTypeId = _associate?.RelationshipTypeId;
        }

        async Task UpdateRelationship()
        {
            // An invalid form stops here, its messages are shown and no request is sent.
            if (!_updateForm.Validate(false)) return;

            _isProcessing = true;
            // Renders before the await so the spinner and the disabled buttons appear while the
            // request is in flight.
            StateHasChanged();

            try
            {
                // A missing CoreGuestId makes .Value throw; the catch below turns that, like an
                // API failure, into the error message.
                var relationship = new GuestRelationshipRequest
                {
                    ToGuestId = _associate.Profile.CoreGuestId!.Value,
                    RelationshipTypeId = _selectedRelationshipTypeId!.Value
                };

                var returnValue = await _accountRelationshipApi.SetRelationship(relationship);

                // The type id the API returns, not the one sent, is written onto the associate.
                // That is the same object the opener put in Value, so the caller sees the change.
                _associate.RelationshipTypeId = returnValue.RelationshipTypeId;

                // Reaches GlobalModal's ConfirmModal, which closes the dialog and runs OnSubmitted
                // with the updated associate once its own checks pass.
                Modal.Submit();
            }
            catch (Exception)
            {
                _haveUpdateException = true;
            }

            _isProcessing = false;
            StateHasChanged();
        }


        private void ValidateForm(BootstrapEditForm.BootstrapValidationArgs args)
        {
            // Cleared first so that a message from an earlier failed attempt does not stay once a
            // type is chosen.
            args.ValidationMessageStore.Clear();

            LocalizedString? msg;
            if (!_selectedRelationshipTypeId.HasValue)
            {
                msg = _localizer["Please select a relationship type from the list."];
            }
            else
            {
                // validation is good
                return;
            }

            args.ValidationMessageStore.Add(() => _selectedRelationshipTypeId!, msg);
        }
    }
}
