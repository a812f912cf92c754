/*
 * Renders a modal body where the user enters a web code and adds a relationship to the guest it
 * identifies. A WebCodeSearchEntry child raises callbacks when its code becomes valid or is
 * cleared, and these toggle whether the Add New button appears. Clicking that button reads the
 * guest id and relationship type id from the child and sends them through
 * IAccountRelationshipApi.SetRelationship. It then merges the returned associate into the list
 * passed in as Modal.Value and calls Modal.Submit. Three flags, _isProcessing, _haveValidWebCode
 * and _haveException, decide what BuildRenderTree shows on each render.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evberel.Ecommerce.Client.Extensions;
using Evberel.Ecommerce.ViewModel.Shared.Api.Account;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals
{
    public class AddNewRelationshipModal : ModalBase
    {
        [CascadingParameter]
        public ModalOptions Modal { get; set; }

        [Parameter]
        public List<Relationship> RelationshipTypes { get; set; }

        [Inject]
        private IStringLocalizer<ModalHelper.GlobalModal> _generalLocalizer   { get; set; }

        [Inject]
        private IAccountRelationshipApi _relationshipApi { get; set; }

        [Inject]
        private IStringLocalizer<AddNewRelationshipModal> _localizer { get; set; }

        /// <summary>
        /// Assigned by the reference capture during rendering, so it is null until the first render
        /// has completed; AddNewRelationship reads it, which only happens after the button has been
        /// rendered.
        /// </summary>
        private WebCodeSearchEntry _webCodeSearchEntry { get; set; }

        private bool _isProcessing { get; set; }
        private bool _haveValidWebCode { get; set; }
        private bool _haveException { get; set; }
        /// <summary>
        /// After OnParametersSet this is the same list object the caller placed in Modal.Value,
        /// because an as-cast keeps the reference, so additions made here are visible to the
        /// caller; it becomes null if Modal.Value is not a List&lt;GuestAssociateInfo&gt;.
        /// </summary>
        List<GuestAssociateInfo> _associates { get; set; } = new List<GuestAssociateInfo>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The search entry is always rendered first with its own buttons hidden, so this
            // component's button row is where the user acts on the entered code.
            builder.OpenComponent<WebCodeSearchEntry>(0);
            builder.AddAttribute(1, "OnValidWebCodeEntered", EventCallback.Factory.Create(this, OnValidWebCodeEntered));
            builder.AddAttribute(2, "OnClearWebCode", EventCallback.Factory.Create(this, OnClearWebCode));
            builder.AddAttribute(3, "ShowButtons", false);
            builder.AddComponentReferenceCapture(4, component => _webCodeSearchEntry = (WebCodeSearchEntry)component);
            builder.CloseComponent();

            // The error line appears after a failed add and disappears again when the child
            // reports either a new valid code or a clear.
            if (_haveException)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "text-danger my-2");
                builder.AddContent(7, _localizer["An error occurred trying to add a new relationship. Please try again later."].Value);
                builder.CloseElement();
            }

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-wrap justify-content-center justify-content-sm-end mt-4 gap-2");

            builder.OpenElement(10, "button");
            builder.AddAttribute(11, "type", "button");
            builder.AddAttribute(12, "disabled", _isProcessing);
            // Cancel is disabled only while a request is in flight, so the modal cannot be
            // dismissed halfway through SetRelationship.
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Modal.Cancel));
            builder.AddAttribute(14, "class", "button button--secondary");
            builder.AddAttribute(15, "data-bs-dismiss", "modal");
            builder.OpenComponent<Evberel.Components.Client.Text>(16);
            builder.AddAttribute(17, "Typography", Evberel.Components.Client.Typography.Body1);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, _localizer["Cancel"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            // The primary button exists only after the child has raised OnValidWebCodeEntered;
            // OnClearWebCode removes it again.
            if (_haveValidWebCode)
            {
                builder.OpenElement(20, "button");
                builder.AddAttribute(21, "disabled", _isProcessing || !_haveValidWebCode);
                builder.AddAttribute(22, "class", "button button--primary");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewRelationship));
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "d-flex flex-row align-items-center");
                // While processing, the label is replaced by the shared Processing... text and a
                // small white spinner inside the same button.
                if (_isProcessing)
                {
                    builder.OpenElement(26, "div");
                    builder.OpenComponent<Evberel.Components.Client.Text>(27);
                    builder.AddAttribute(28, "Typography", Evberel.Components.Client.Typography.Body1);
                    builder.AddAttribute(29, "ChildContent", (RenderFragment)(content => content.AddContent(30, _generalLocalizer["Processing..."].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(31, "\r\n                    ");
                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "flex-column");
                    builder.OpenComponent<BubbleSpinner>(34);
                    builder.AddAttribute(35, "Size", BubbleSpinner.SpinnerSize.Small);
                    builder.AddAttribute(36, "ColorClass", "bg-white");
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(37, "div");
                    builder.OpenComponent<Evberel.Components.Client.Text>(38);
                    builder.AddAttribute(39, "Typography", Evberel.Components.Client.Typography.Body1);
                    builder.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, _localizer["Add New"].Value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // This is re-read on every parameter set, so a new Modal.Value replaces the list that
            // later additions go into.
            _associates = Modal.Value as List<GuestAssociateInfo>;
        }


        async Task AddNewRelationship()
        {
            // The flag is set and a re-render requested before the await, so the buttons disable
            // and the spinner shows while SetRelationship runs.
            _isProcessing = true;
            StateHasChanged();

            try
            {
                // If the child reports invalid input, nothing is sent and no error is shown; the
                // modal stays open and only the processing flag is reset below.
                if (_webCodeSearchEntry.IsValid())
                {

                    // Reading .Value on a nullable id that has no value throws; that exception
                    // lands in the catch below and shows the error line.
                    var response = await _relationshipApi.SetRelationship(new GuestRelationshipRequest()
                    {
                        ToGuestId = _webCodeSearchEntry.WebCodeGuestId.Value,
                        RelationshipTypeId = _webCodeSearchEntry.RelationshipTypeId.Value,
                    });

                    var associate = response;
                    // The predicate compares Profile.CoreGuestId, so the returned associate is
                    // matched against any entry for the same guest already in the caller's list.
                    _associates.AddOrUpdateByPredicate(associate, a => a.Profile.CoreGuestId == associate.Profile.CoreGuestId);
                    Modal.Submit();
                }
                
            }
            catch (Exception)
            {
                // A failure in the API call, in the merge or in Submit all end here; the modal
                // stays open and the next render shows the error text.
                _haveException = true;
            }

            // This runs after success and after failure alike, because the catch takes every
            // Exception, so the buttons are always re-enabled.
            _isProcessing = false;
            StateHasChanged();
        }

        void OnValidWebCodeEntered()
        {
            // The EventCallback created for this component re-renders it after the handler runs,
            // which makes the Add New button appear.
            _haveException = false;
            _haveValidWebCode = true;
        }

        void OnClearWebCode()
        {
            _haveException = false;
            _haveValidWebCode = false;
        }
    }
}
