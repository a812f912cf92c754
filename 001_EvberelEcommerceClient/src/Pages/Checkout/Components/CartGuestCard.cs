/*
 * Renders one guest's card at checkout as a Blazor component. The title shows the guest label, an
 * optional remove button and a collapse toggle. The body lists the guest's basket lines and a
 * guest selector, plus renter-detail and questionnaire forms with a Save button when either is
 * needed. Parameters supply the data, and OnParametersSet turns product questions into question
 * models while OnInitializedAsync loads bootstrap info for the sub-components. Saving validates
 * through captured child component references, then raises callbacks with the collected answers
 * and renter details; a parent can also run that validation directly.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class CartGuestCard : ComponentBase
    {
        // Data that a page using this component must provide
        [Parameter]
        public BasketGuestInfo GuestInfo { get; set; }

        [Parameter]
        public GuestQuestionnaire GuestQuestionnaire { get; set; }

        /// <summary>
        /// Receives the string reported by a CartSummaryLine, paired with whether that line has any
        /// reservations.
        /// </summary>
        [Parameter]
        public EventCallback<(string, bool)> RemoveLineCallback { get; set; }

        /// <summary>
        /// The remove-guest button is rendered only when the parent binds this callback, and
        /// clicking it invokes the callback with GuestInfo.Reference.
        /// </summary>
        [Parameter]
        public EventCallback<Guid> RemoveGuestCallback { get; set; }

        [Parameter]
        public EventCallback<(List<GuestQuestionAnswer>, RenterDetails)> ProductAnswersAndRenterDetailsUpdatedCallback { get; set; }

        [Parameter]
        public EventCallback<SimpleGuestProfile> ProfileSelectedCallback { get; set; }

        [Parameter]
        public EventCallback<(string OriginalSearchTerm, int CoreRenterId)> WebCodeConfirmedCallback { get; set; }

        [Parameter]
        public EventCallback<GuestCreationRequest> CreateGuestCallback { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; }

        /// <summary>
        /// Collapsed and CollapsedChanged form a bindable pair: the card toggles its own copy and
        /// reports each new value through CollapsedChanged.
        /// </summary>
        [Parameter]
        public bool Collapsed { get; set; }

        [Parameter]
        public EventCallback<bool> CollapsedChanged { get; set; }

        /// <summary>
        /// Only ever invoked with false, after a successful save when GuestInfo.Id matches no
        /// profile in FriendsAndFamily.
        /// </summary>
        [Parameter]
        public EventCallback<bool> HasGuestBeenSetOnSave { get; set; }

        [Parameter]
        public int? NumberOfOptionsToDisplay { get; set; }

        [Parameter]
        public EventCallback<string> OnPaymentPlanRemoved { get; set; }

        [Parameter]
        public EventCallback OnOpenSearchGuestModal { get; set; }

        [Parameter]
        public EventCallback<BasketLineInfo> OnEditFixedStartDateCallback { get; set; }

        [Parameter]
        public EventCallback<(UpdateRentalPackageRequest, Dictionary<int, string>)> OnEditRentalPackageCallback { get; set; }

        // Component state and services
        [Inject]
        private IStringLocalizer<CartGuestCard> _localizer { get; set; }

        [Inject]
        private BootstrapService _bootstrapService { get; set; }

        [Inject]
        private IJSRuntime _runtime { get; set; }

        /// <summary>
        /// True only for a non-null, non-empty list; it controls both whether the questionnaire
        /// section renders and whether validation consults the questionnaire component.
        /// </summary>
        private bool _hasQuestions => _questions != null && _questions.Any();
        private BootstrapInfo _bootstrapInfo;
        private List<QuestionModel> _questions;
        /// <summary>
        /// Overwritten from Collapsed on every parameter set, so a parent that does not store the
        /// value sent through CollapsedChanged resets the toggle on its next render.
        /// </summary>
        private bool _collapsed;

        /// <summary>
        /// Recomputed on each access; null when FriendsAndFamily is null or no profile has
        /// CoreGuestId equal to GuestInfo.Id.
        /// </summary>
        private SimpleGuestProfile _currentGuest => FriendsAndFamily?.FirstOrDefault(f => f.CoreGuestId == GuestInfo.Id);

        // Facilitator (direct reference to sub-component instance)
        private CartGuestRenterDetails _renterDetailsComponent;
        /// <summary>
        /// Both references are filled by AddComponentReferenceCapture when the child renders and
        /// stay null until then, which validation checks for.
        /// </summary>
        private CartQuestionnaires _questionnairesComponent;

        /// <summary>
        /// Prefixes the reference with "g", so a Reference of "abc" gives the element id "gabc".
        /// </summary>
        private string _id => $"g{GuestInfo.Reference}";

        // Markup
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Title and content are passed as separate render fragments, each with its own
            // builder, so their sequence numbers start again at zero.
            builder.OpenComponent<Card>(0);
            builder.AddAttribute(1, "Id", _id);
            builder.AddAttribute(2, "PaddingDisabled", true);
            builder.AddAttribute(3, "CardTitle", new RenderFragment(RenderCardTitle));
            builder.AddAttribute(4, "CardContent", new RenderFragment(RenderCardContent));
            builder.CloseComponent();
        }

        private void RenderCardTitle(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex gap-2 align-items-center");
            builder.OpenComponent<Icon>(4);
            builder.AddAttribute(5, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M12 12c3 0 5-2 5-5s-2-5-5-5-5 2-5 5 2 5 5 5ZM3 22c0-5 4-8 9-8s9 3 9 8H3Z\" clip-rule=\"evenodd\"/>");
            builder.CloseComponent();
            builder.AddContent(6, " ");
            builder.AddContent(7, GuestInfo.Label);
            builder.CloseElement();

            builder.OpenElement(8, "div");
            // HasDelegate is false when the parent leaves RemoveGuestCallback unbound, which hides
            // the remove button.
            if (RemoveGuestCallback.HasDelegate)
            {
                builder.OpenComponent<IconButton>(9);
                builder.AddAttribute(10, "Size", 16);
                builder.AddAttribute(11, "Markup", "<path fill=\"currentColor\" d=\"M.3 1.7A1 1 0 1 1 1.7.3L12 10.58 22.3.29a1 1 0 0 1 1.4 1.42L13.42 12l10.3 10.3a1 1 0 0 1-1.42 1.4L12 13.42 1.7 23.71a1 1 0 0 1-1.4-1.42L10.58 12 .29 1.7Z\"/>");
                builder.AddAttribute(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveGuestCallback.InvokeAsync(GuestInfo.Reference)));
                builder.CloseComponent();
            }
            builder.OpenComponent<IconButton>(13);
            // The chevron gets the rotate-180 class only while collapsed; otherwise the class
            // string ends with an empty suffix.
            builder.AddAttribute(14, "IconClass", "text-white rotation-base " + (_collapsed ? "rotate-180" : ""));
            builder.AddAttribute(15, "Size", 24);
            builder.AddAttribute(16, "Markup", "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z\" clip-rule=\"evenodd\"/>");
            builder.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void RenderCardContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Collapsing only drops the visible modifier class; the content stays in the render
            // tree, so child components and their captured references survive collapse.
            builder.AddAttribute(1, "class", "cart-guest-card__content " + (_collapsed ? "" : "cart-guest-card__content--visible"));

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "p-4 cart-guest-card__products");
            foreach (var line in GuestInfo.Lines)
            {
                // The lambda below captures this per-line variable to report whether this
                // particular line has reservations.
                BasketLineInfo basketLine = line;
                builder.OpenComponent<CartSummaryLine>(4);
                builder.AddAttribute(5, "Line", basketLine);
                builder.AddAttribute(6, "RemoveLineCallback", EventCallback.Factory.Create<string>(this, (string l) => RemoveLineCallback.InvokeAsync((l, basketLine.Reservations.Any()))));
                builder.AddAttribute(7, "OnRemovePaymentPlanCallback", OnPaymentPlanRemoved);
                builder.AddAttribute(8, "OnEditFixedStartDateCallback", OnEditFixedStartDateCallback);
                builder.AddAttribute(9, "OnEditRentalPackageCallback", OnEditRentalPackageCallback);
                builder.CloseComponent();
                // Adds a separator after every line except the one equal to the last element, so n
                // lines get n minus 1 rules.
                if (line != GuestInfo.Lines.Last())
                {
                    builder.AddMarkupContent(10, "<hr>");
                }
            }
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "cart-guest-card__secondary");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "cart-guest-card__guests w-100 p-4");
            builder.OpenComponent<CartSelectGuest>(15);
            builder.AddAttribute(16, "CurrentGuest", _currentGuest);
            builder.AddAttribute(17, "ProfileSelectedCallback", ProfileSelectedCallback);
            builder.AddAttribute(18, "WebCodeConfirmed", WebCodeConfirmedCallback);
            builder.AddAttribute(19, "FriendsAndFamily", FriendsAndFamily);
            builder.AddAttribute(20, "CreateGuestCallback", CreateGuestCallback);
            builder.AddAttribute(21, "NumberOfOptionsToDisplay", NumberOfOptionsToDisplay);
            // Wraps the parent's parameterless callback so the guest selector can raise it.
            builder.AddAttribute(22, "OnOpenSearchGuestModal", EventCallback.Factory.Create(this, async () => await OnOpenSearchGuestModal.InvokeAsync()));
            // Bootstrap info may still be null on the first render, so these settings can arrive
            // as null.
            builder.AddAttribute(23, "WebCodeSettings", _bootstrapInfo?.WebCodeSettings);
            builder.AddAttribute(24, "SettingsInfo", _bootstrapInfo?.Settings);
            builder.CloseComponent();
            builder.CloseElement();

            // The whole questions section, including the Save button, appears only when renter
            // details are required or questions exist.
            if (GuestInfo.RequiresRenterDetails || _hasQuestions)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "cart-guest-card__questions");

                if (GuestInfo.RequiresRenterDetails)
                {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "p-4 pb-0");
                    builder.OpenComponent<CartGuestRenterDetails>(29);
                    builder.AddAttribute(30, "GuestId", GuestInfo.Id);
                    builder.AddAttribute(31, "RenterDetails", GuestInfo.RenterDetails);
                    builder.AddAttribute(32, "RenterDetailSettings", _bootstrapInfo?.RenterDetailSettings);
                    builder.AddAttribute(33, "Options", _bootstrapInfo?.RentalAnswerOptions);
                    // Stores the child instance so ValidateGuestAnswersAndRenterDetails can call
                    // its Validate method.
                    builder.AddComponentReferenceCapture(34, component => _renterDetailsComponent = (CartGuestRenterDetails)component);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                if (_hasQuestions)
                {
                    builder.OpenElement(35, "div");
                    builder.AddAttribute(36, "class", "p-4 pb-0");
                    builder.OpenComponent<CartQuestionnaires>(37);
                    builder.AddAttribute(38, "Questions", _questions);
                    builder.AddComponentReferenceCapture(39, component => _questionnairesComponent = (CartQuestionnaires)component);
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "d-flex justify-content-end pb-4 px-4");
                builder.OpenComponent<Button>(42);
                // Save is disabled while the parent reports a load in progress.
                builder.AddAttribute(43, "Disabled", IsLoading);
                builder.AddAttribute(44, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveGuestAnswersAndRenterDetails));
                builder.AddAttribute(45, "Variant", Variant.Primary);
                builder.AddAttribute(46, "ChildContent", (RenderFragment)(content => content.AddContent(47, _localizer["Save"].Value)));
                builder.CloseComponent();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();

            builder.CloseElement();
        }

        // Lifecycle methods
        protected override async Task OnInitializedAsync()
        {
            // Blazor can render before this await completes, which is why the render code reads
            // _bootstrapInfo with null-conditional access.
            _bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            await base.OnInitializedAsync();
        }

        protected override void OnParametersSet()
        {
            // A null questionnaire, null ProductQuestions or an empty list all give null, which
            // hides the questionnaire form; otherwise a new list is built on every parameter set.
            if (GuestQuestionnaire?.ProductQuestions != null && GuestQuestionnaire.ProductQuestions.Any())
            {
                _questions = GuestQuestionnaire.ProductQuestions.MapToQuestionModels();
            }
            else
            {
                _questions = null;
            }
            _collapsed = Collapsed;
        }

        // UI event handlers and helpers
        private async Task ToggleCollapse()
        {
            // Flips the local state first so the value sent to the parent is the new one.
            _collapsed = !_collapsed;
            await CollapsedChanged.InvokeAsync(_collapsed);
        }

        // Expose validation for parent (button)
        public void ValidateGuestAnswersAndRenterDetails(
            out bool isValid,
            out List<GuestQuestionAnswer> questionAnswers,
            out RenterDetails renterDetails
        )
        {
            // Defaults mean a guest with no renter-detail form and no questions validates as true,
            // with an empty answer list and null renter details.
            isValid = true;
            questionAnswers = new();
            renterDetails = null;

            // Validate renter details if needed
            if (GuestInfo.RequiresRenterDetails && _renterDetailsComponent != null)
            {
                (bool renterDetailsValid, RenterDetails details) = _renterDetailsComponent.Validate();
                isValid = renterDetailsValid;
                renterDetails = details;
            }

            // Validate questionnaire answers if needed
            if (_hasQuestions && _questionnairesComponent != null && isValid)
            {
                (bool questionsValid, List<GuestQuestionAnswer> answers) = _questionnairesComponent.TrySaveAnswers();
                isValid = questionsValid;
                questionAnswers = answers;
            }
        }

        /// <summary>
        /// Bound as the Save button's click handler; nothing is sent to the parent when validation
        /// fails.
        /// </summary>
        private async void SaveGuestAnswersAndRenterDetails()
        {
            ValidateGuestAnswersAndRenterDetails(out bool isValid, out List<GuestQuestionAnswer> questionAnswers, out RenterDetails renterDetails);

            if (isValid)
            {
                // Sends the answers and renter details together in one callback, then checks
                // whether the guest matches a known profile.
                await ProductAnswersAndRenterDetailsUpdatedCallback.InvokeAsync((questionAnswers, renterDetails));
                if (_currentGuest == null)
                {
                    await HasGuestBeenSetOnSave.InvokeAsync(false);
                }
            }
        }
    }
}
