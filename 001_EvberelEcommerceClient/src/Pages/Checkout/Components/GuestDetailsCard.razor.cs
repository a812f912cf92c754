/*
 * Renders one guest's checkout card, built by hand in BuildRenderTree. The card has a header with
 * a completion icon, the guest's name and a collapse toggle, and a body with the guest's basket
 * lines, a guest selector, a modal for adding a guest by web code or creating one, optional
 * renter-detail and questionnaire sections, and a save button. Completeness and validation are
 * read from the renter-details and questionnaire child components, captured by reference while
 * rendering. Bootstrap settings load during initialization, and a one-shot timer after the first
 * render sets the initial collapse state and removes the loading bar. Removing lines, editing
 * lines, selecting guests and saving are passed up to the parent through EventCallback parameters.
 */
using BlazorPro.BlazorSize;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using static Evberel.Ecommerce.Client.Shared.Components.GuestSelector;
using Evberel.Ecommerce.Client.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evberel.Ecommerce.ViewModel.Shared.Models.Basket;
using Evberel.Core.Constants;
using System.Threading;
using RenterDetailSettings = Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings.RenterDetailSettings;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    /// <summary>
    /// Implements IDisposable so the one-shot initialization timer started after the first render
    /// can be stopped when the component is removed.
    /// </summary>
    public class GuestDetailsCard : ComponentBase, IDisposable
    {
        /// <summary>
        /// Added as a valueless attribute to every HTML element this component opens, so the
        /// element matches this component's scoped stylesheet rules. Child components do not
        /// receive it.
        /// </summary>
        private const string CssScope = "b-l4w40bknp0";

        /// <summary>
        /// SVG path markup handed to the Icon and IconButton components through their Markup
        /// parameter. The header toggle uses the expand markup while Collapsed is true and the
        /// collapse markup otherwise.
        /// </summary>
        private const string CompleteIconMarkup = "<path fill=\"currentColor\" d=\"M12 20.8a8.8 8.8 0 1 1 0-17.6 8.8 8.8 0 0 1 0 17.6ZM12 1a11 11 0 1 0 0 22 11 11 0 0 0 0-22Z\"/>\r\n  <path fill=\"currentColor\" d=\"M10.929 15 7 11.641l1.108-.954 2.82 2.412L16.893 8 18 8.954\"/>";
        private const string ExpandIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M2.469 6.969a.75.75 0 0 1 1.062 0L12 15.439l8.469-8.47a.75.75 0 1 1 1.062 1.062l-9 9a.75.75 0 0 1-1.062 0l-9-9a.75.75 0 0 1 0-1.062Z\" clip-rule=\"evenodd\"/>";
        private const string CollapseIconMarkup = "<path fill=\"currentColor\" fill-rule=\"evenodd\" d=\"M21.531 17.031a.751.751 0 0 1-1.062 0L12 8.561l-8.469 8.47a.752.752 0 0 1-1.282-.531.751.751 0 0 1 .22-.531l9-9a.75.75 0 0 1 1.062 0l9 9a.75.75 0 0 1 0 1.062Z\" clip-rule=\"evenodd\"/>";

        [Inject]
        IEvberelBannerService _bannerService { get; set; }
        [Inject]
        IEvberelModalService _modalService { get; set; }
        [Inject]
        IStringLocalizer<GuestDetailsCard> _localizer { get; set; }
        [Inject]
        BootstrapService _bootstrapService { get; set; }
        [Inject]
        IJSRuntime _runtime { get; set; }

        [Parameter]
        public BasketGuestInfo GuestInfo { get; set; }
        [Parameter]
        public GuestQuestionnaire GuestQuestionnaire { get; set; }
        [Parameter]
        public EventCallback<BasketLineInfo> RemoveLineCallback { get; set; }
        [Parameter]
        public EventCallback<Guid> RemoveGuestCallback { get; set; }
        [Parameter]
        public EventCallback<(List<GuestQuestionAnswer> answers, RenterDetails renterDetails)> ProductAnswersAndRenterDetailsUpdatedCallback { get; set; }
        [Parameter]
        public EventCallback<SimpleGuestProfile> ProfileSelectedCallback { get; set; }
        [Parameter]
        public EventCallback<(string webCode, int relationshipId)> WebCodeConfirmedCallback { get; set; }
        [Parameter]
        public EventCallback<GuestCreationRequest> CreateGuestCallback { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }
        [Parameter]
        public IEnumerable<SimpleGuestProfile> FriendsAndFamily { get; set; }
        [Parameter]
        public bool Collapsed { get; set; }
        [Parameter]
        public EventCallback<bool> CollapsedChanged { get; set; }
        [Parameter]
        public EventCallback<string> OnPaymentPlanRemoved { get; set; }
        [Parameter]
        public EventCallback OnOpenSearchGuestModal { get; set; }
        [Parameter]
        public EventCallback<BasketLineInfo> OnEditFixedStartDateCallback { get; set; }
        [Parameter]
        public EventCallback<(UpdateRentalPackageRequest request, Dictionary<int, string> optionNames)> OnEditRentalPackageCallback { get; set; }
        [Parameter]
        public bool CollapseOnInitIfComplete { get; set; }

        /// <summary>
        /// Set by the MediaQuery component at the end of the render tree and passed to each
        /// CartSummaryLine as IsCompact.
        /// </summary>
        bool _isSmallScreen { get; set; }
        /// <summary>
        /// Stays null until the bootstrap fetch in OnInitializedAsync completes. While it is null,
        /// ShouldShowRentalFields returns false, so the renter-details section can only appear once
        /// the settings have loaded.
        /// </summary>
        BootstrapInfo _bootstrapInfo;
        /// <summary>
        /// Rebuilt in OnParametersSet. It is null when the questionnaire has no product questions,
        /// and ShouldShowQuestions treats null as nothing to show.
        /// </summary>
        List<QuestionModel> _questions;
        SimpleGuestProfile _currentGuest => FriendsAndFamily?.FirstOrDefault(f => f.CoreGuestId == GuestInfo.Id);
        string _id => $"g{GuestInfo.Reference}";
        /// <summary>
        /// Opened by the selector's create-guest action and cleared by the modal's close request.
        /// It is never closed here after a web code is confirmed or a guest is created.
        /// </summary>
        bool _isSelectFromWebCodeOrCreateModalOpen;
        /// <summary>
        /// Assigned only when the matching section is rendered. While a reference is null, the
        /// completeness checks treat that section as complete but validation treats it as invalid.
        /// </summary>
        CartGuestRenterDetails _renterDetailsComponent;
        CartQuestionnaires _questionnairesComponent;
        /// <summary>
        /// Flipped once by the timer callback. It drives the loading bar, the "initializing" CSS
        /// class, and the early return that stops the callback from running its work twice.
        /// </summary>
        bool _hasInitialized = false;
        Timer? _timer;

        /// <summary>
        /// Sequence numbers are fixed literals tied to each source position so Blazor's diff can
        /// match frames between renders. Each Open call must be paired with its Close call in the
        /// same order, or the tree nesting breaks.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "guest-details-selector " + GetCssClasses());
            builder.AddAttribute(2, CssScope);

            // The loading bar shows on every render until the timer sets _hasInitialized, which is
            // about one second after the first render.
            if (!_hasInitialized)
            {
                builder.OpenComponent<LoadingBar>(3);
                builder.AddAttribute(4, "Loading", !_hasInitialized);
                builder.CloseComponent();
            }

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "guest-details-selector-header");
            builder.AddAttribute(7, CssScope);

            // Evaluated on every render from the child components' current state. The complete
            // icon therefore appears or disappears whenever a child triggers a re-render.
            if (IsSelectionComplete())
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "guest-details-selection-status-indicator");
                builder.AddAttribute(10, CssScope);
                builder.OpenComponent<Icon>(11);
                builder.AddAttribute(12, "Size", 20);
                builder.AddAttribute(13, "Markup", CompleteIconMarkup);
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "guest-name");
            builder.AddAttribute(16, CssScope);
            builder.OpenComponent<Text>(17);
            builder.AddAttribute(18, "DisableMargin", true);
            builder.AddAttribute(19, "Typography", Typography.H4);
            builder.AddAttribute(20, "Class", "guest-name");
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(22, GuestInfo.Label)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "control");
            builder.AddAttribute(26, CssScope);
            builder.OpenComponent<IconButton>(27);
            builder.AddAttribute(28, "Size", 10);
            // The toggle does not change Collapsed itself. It raises CollapsedChanged with the
            // opposite value, and the parent must pass the new Collapsed back for the icon and the
            // "collapsed" class to change.
            builder.AddAttribute(29, "Markup", Collapsed ? ExpandIconMarkup : CollapseIconMarkup);
            builder.AddAttribute(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapse));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "guest-details-selector-body");
            builder.AddAttribute(34, CssScope);

            builder.OpenComponent<Divider>(35);
            builder.CloseComponent();

            // A thin divider goes between lines but not after the last one. The last line is found
            // by comparing each line by reference with lines.Last().
            var lines = GuestInfo.Lines.OrderByEarliestDate();
            foreach (var line in lines)
            {
                builder.OpenComponent<CartSummaryLine>(36);
                builder.AddAttribute(37, "Line", (BasketLineInfo)line);
                builder.AddAttribute(38, "RemoveLineCallback", EventCallback.Factory.Create<BasketLineInfo>(this, HandleRemoveLine));
                // The payment-plan, fixed-start-date and rental-package callbacks are forwarded
                // straight to the parent's parameters. Only line removal is routed through a local
                // handler.
                builder.AddAttribute(39, "OnRemovePaymentPlanCallback", EventCallback.Factory.Create<string>(this, OnPaymentPlanRemoved));
                builder.AddAttribute(40, "OnEditFixedStartDateCallback", EventCallback.Factory.Create<BasketLineInfo>(this, OnEditFixedStartDateCallback));
                builder.AddAttribute(41, "OnEditRentalPackageCallback", EventCallback.Factory.Create<(UpdateRentalPackageRequest, Dictionary<int, string>)>(this, OnEditRentalPackageCallback));
                builder.AddAttribute(42, "IsCompact", _isSmallScreen);
                builder.CloseComponent();

                if (!ReferenceEquals(line, lines.Last()))
                {
                    builder.OpenComponent<Divider>(43);
                    builder.AddAttribute(44, "Thin", true);
                    builder.AddAttribute(45, "Subtle", true);
                    builder.CloseComponent();
                }
            }

            builder.OpenComponent<Divider>(46);
            builder.AddAttribute(47, "Thin", true);
            builder.AddAttribute(48, "Subtle", true);
            builder.CloseComponent();

            // The selector reports its choice as a Guest, which HandleGuestSelected resolves back
            // to a SimpleGuestProfile from FriendsAndFamily.
            builder.OpenComponent<CartGuestSelector>(50);
            builder.AddAttribute(51, "SelectedGuest", GuestInfo);
            builder.AddAttribute(52, "FriendsAndFamily", FriendsAndFamily);
            builder.AddAttribute(53, "OnGuestSelected", EventCallback.Factory.Create<Guest>(this, HandleGuestSelected));
            builder.AddAttribute(54, "OnCreateGuestClicked", EventCallback.Factory.Create(this, HandleCreateNewGuestClicked));
            builder.AddAttribute(55, "BasketLines", (IEnumerable<BasketLineInfo>)GuestInfo.Lines);
            builder.CloseComponent();

            // The modal is always in the tree, and its visibility is controlled only by IsOpen.
            builder.OpenComponent<GuestSelectFromWebCodeOrCreateModal>(57);
            builder.AddAttribute(58, "IsOpen", _isSelectFromWebCodeOrCreateModalOpen);
            // Because the callback is created with this component as the receiver, Blazor
            // re-renders the card after the flag is cleared, so the modal closes.
            builder.AddAttribute(59, "OnRequestClose", EventCallback.Factory.Create(this, () => { _isSelectFromWebCodeOrCreateModalOpen = false; }));
            builder.AddAttribute(60, "OnWebCodeConfirmed", EventCallback.Factory.Create<WebcodeConfirmedRequest>(this, HandleAddGuestViaWebCode));
            builder.AddAttribute(61, "OnGuestCreated", EventCallback.Factory.Create<GuestCreationRequest>(this, HandleGuestCreated));
            builder.CloseComponent();

            if (ShouldShowRentalFields())
            {
                builder.OpenComponent<Divider>(62);
                builder.AddAttribute(63, "Thin", true);
                builder.AddAttribute(64, "Subtle", true);
                builder.CloseComponent();

                // Receives the bootstrap renter settings and answer options. A null-conditional
                // read is kept here, although this branch only runs when ShouldShowRentalFields
                // found settings present.
                builder.OpenComponent<CartGuestRenterDetails>(66);
                builder.AddAttribute(67, "GuestId", GuestInfo.Id);
                builder.AddAttribute(68, "RenterDetails", GuestInfo.RenterDetails);
                builder.AddAttribute(69, "RenterDetailSettings", _bootstrapInfo?.RenterDetailSettings);
                builder.AddAttribute(70, "Options", _bootstrapInfo?.RentalAnswerOptions);
                builder.AddAttribute(71, "OnStateChanged", EventCallback.Factory.Create(this, StateHasChanged));
                // The captured reference is what ValidateRentalDetails and
                // HasCompletedRenterDetails call into.
                builder.AddComponentReferenceCapture(72, component => _renterDetailsComponent = (CartGuestRenterDetails)component);
                builder.CloseComponent();
            }

            if (ShouldShowQuestions())
            {
                builder.OpenComponent<Divider>(73);
                builder.AddAttribute(74, "Thin", true);
                builder.AddAttribute(75, "Subtle", true);
                builder.CloseComponent();

                // The question models are built in OnParametersSet. A change in answers re-renders
                // the card so the header's complete state refreshes.
                builder.OpenComponent<CartQuestionnaires>(77);
                builder.AddAttribute(78, "Questions", _questions);
                builder.AddAttribute(79, "OnAnswersUpdated", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentReferenceCapture(80, component => _questionnairesComponent = (CartQuestionnaires)component);
                builder.CloseComponent();
            }

            builder.OpenComponent<Divider>(81);
            builder.CloseComponent();

            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "guest-details-selector-footer");
            builder.AddAttribute(85, CssScope);
            builder.OpenComponent<Button>(86);
            // The save button is disabled while the parent reports IsLoading, and its label
            // switches to the saving text.
            builder.AddAttribute(87, "Disabled", IsLoading);
            builder.AddAttribute(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveGuestAnswersAndRenterDetails));
            builder.AddAttribute(89, "Variant", Variant.Primary);
            builder.AddAttribute(90, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(91, IsLoading ? _localizer["Saving Details..."].Value : _localizer["Save Details"].Value)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            // Reports whether the viewport is at most 767.98px wide. Updating _isSmallScreen
            // through a receiver-bound callback re-renders the card, so each line's IsCompact
            // follows the breakpoint.
            builder.OpenComponent<MediaQuery>(93);
            builder.AddAttribute(94, "Media", "(max-width: 767.98px)");
            builder.AddAttribute(95, "Matches", _isSmallScreen);
            builder.AddAttribute(96, "MatchesChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { _isSmallScreen = value; }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Blazor renders once before this await completes, so the first render happens with
            // _bootstrapInfo null and without renter fields.
            _bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs on every parameter update, so _questions is remapped each time the parent
        /// re-renders this card, not only when the questionnaire changes.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Only map questions if they exist
            if (GuestQuestionnaire?.ProductQuestions != null && GuestQuestionnaire.ProductQuestions.Any())
            {
                _questions = GuestQuestionnaire.ProductQuestions.MapToQuestionModels();
            }
            else
            {
                _questions = null;
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Wait a second before initializing so that the loading bar can show
                _timer = new Timer(async _ =>
                {
                    if (_hasInitialized) return;

                    if (IsSelectionComplete() && CollapseOnInitIfComplete)
                    {
                        await CollapsedChanged.InvokeAsync(true);
                    }
                    else
                    {
                        await CollapsedChanged.InvokeAsync(false);
                    }

                    _hasInitialized = true;
                    await InvokeAsync(StateHasChanged);
                }, state: null, 1000, Timeout.Infinite);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Builds the modifier classes appended after "guest-details-selector". For example, a
        /// complete, collapsed, initialized card gives "complete collapsed". An expanded,
        /// incomplete, initialized card gives an empty string.
        /// </summary>
        private string GetCssClasses()
        {
            var cssClasses = new List<string>();

            if (IsSelectionComplete())
                cssClasses.Add("complete");

            if (Collapsed)
                cssClasses.Add("collapsed");

            if (!_hasInitialized)
                cssClasses.Add("initializing");

            return string.Join(" ", cssClasses);
        }

        private async Task ToggleCollapse()
        {
            await CollapsedChanged.InvokeAsync(!Collapsed);
        }

        /// <summary>
        /// Runs both validations non-silently and without short-circuiting, so each visible section
        /// can show its own messages even when the other fails. A section that is not shown yields
        /// a null output and counts as valid.
        /// </summary>
        public void ValidateGuestAnswersAndRenterDetails(out bool isValid, out List<GuestQuestionAnswer> questionAnswers, out RenterDetails renterDetails)
        {
            (bool rentalIsValid, RenterDetails rentalModel) = ValidateRentalDetails(silent: false);
            renterDetails = rentalModel;

            (bool questionIsValid, List<GuestQuestionAnswer> modelItems) = ValidateQuestionAnswers(silent: false);
            questionAnswers = modelItems;

            isValid = rentalIsValid && questionIsValid;
        }

        /// <summary>
        /// Returns (true, null) when there are no questions. It returns (false, null) when
        /// questions should show but the questionnaire component has not been captured yet, which
        /// blocks saving until it has rendered.
        /// </summary>
        private (bool isValid, List<GuestQuestionAnswer> modelItems) ValidateQuestionAnswers(bool silent = true)
        {
            if (!ShouldShowQuestions())
                return (true, null);

            if (_questionnairesComponent != null)
                return _questionnairesComponent.ValidateAnswers(silent);

            return (false, null);
        }

        /// <summary>
        /// Mirrors ValidateQuestionAnswers for renter details. It is valid with null when the
        /// section is hidden and invalid when the section should show but no component reference
        /// exists yet.
        /// </summary>
        private (bool isValid, RenterDetails rentalModel) ValidateRentalDetails(bool silent = true)
        {
            if (!ShouldShowRentalFields())
                return (true, null);

            if (_renterDetailsComponent != null)
                return _renterDetailsComponent.Validate(silent);

            return (false, null);
        }

        /// <summary>
        /// All four conditions must hold: renter details complete, questions complete, first and
        /// last name present, and no line errors. Unlike validation, a missing child reference
        /// counts as complete here.
        /// </summary>
        public bool IsSelectionComplete()
        {
            var hasRequiredRenterDetails = HasCompletedRenterDetails();
            var hasRequiredQuestionAnswers = HasCompletedQuestions();
            var guestSelectionValid = IsGuestSelectionValid();
            var lineErrors = HasLineErrors();

            return hasRequiredRenterDetails && hasRequiredQuestionAnswers && guestSelectionValid && !lineErrors;
        }

        /// <summary>
        /// A guest counts as selected only when both FirstName and LastName are non-empty. Save
        /// uses this check before any validation.
        /// </summary>
        private bool IsGuestSelectionValid()
        {
            return !string.IsNullOrEmpty(GuestInfo.FirstName) && !string.IsNullOrEmpty(GuestInfo.LastName);
        }

        public bool HasLineErrors()
        {
            // True when at least one line carries at least one error. Any line error keeps the
            // card from showing as complete.
            return GuestInfo.Lines.Any(x => x.Errors.Any());
        }

        public bool HasCompletedQuestions()
        {
            if (!ShouldShowQuestions())
                return true; // No questions = considered complete

            return _questionnairesComponent?.IsSelectionComplete() ?? true;
        }

        public bool HasCompletedRenterDetails()
        {
            if (!ShouldShowRentalFields())
                return true; // No rental fields = considered complete

            return _renterDetailsComponent?.IsSelectionComplete() ?? true;
        }

        /// <summary>
        /// Checks in order: guest selected, then both sections validate. Each failure shows an
        /// error banner and stops. On success the parent gets the answers and renter details as a
        /// tuple, where either value is null when its section is hidden.
        /// </summary>
        private async void SaveGuestAnswersAndRenterDetails()
        {
            if (!IsGuestSelectionValid())
            {
                _bannerService.Open(_localizer["You must select a guest"], BannerVariant.Error);
                return;
            }

            ValidateGuestAnswersAndRenterDetails(out bool isValid, out List<GuestQuestionAnswer> questionAnswers, out RenterDetails renterDetails);

            if (!isValid)
            {
                _bannerService.Open(_localizer["Please complete required Questions and Rental Details"], BannerVariant.Error);
                return;
            }

            await ProductAnswersAndRenterDetailsUpdatedCallback.InvokeAsync((questionAnswers, renterDetails));
        }

        /// <summary>
        /// Matching depends on the profile. A profile with a CoreGuestId compares that Guid's
        /// string form with the selected Uid, and a profile without one compares its
        /// GuestReference. If nothing matches, no callback is raised.
        /// </summary>
        private async Task HandleGuestSelected(Guest selectedGuest)
        {
            var guest = FriendsAndFamily?.FirstOrDefault(x => (x.CoreGuestId.HasValue && x.CoreGuestId.Value.ToString() == selectedGuest.Uid)
                                                              || (!x.CoreGuestId.HasValue && x.GuestReference == selectedGuest.Uid));
            if (guest != null)
            {
                await ProfileSelectedCallback.InvokeAsync(guest);
            }
        }

        /// <summary>
        /// Unpacks the modal's request into the (webCode, relationshipId) tuple the parent callback
        /// expects.
        /// </summary>
        private async Task HandleAddGuestViaWebCode(WebcodeConfirmedRequest request)
        {
            await WebCodeConfirmedCallback.InvokeAsync((request.WebCode, request.RelationshipId));
        }

        private async Task HandleGuestCreated(GuestCreationRequest request)
        {
            await CreateGuestCallback.InvokeAsync(request);
        }

        /// <summary>
        /// Only opens the modal. The created guest arrives later through HandleGuestCreated.
        /// </summary>
        private async Task HandleCreateNewGuestClicked()
        {
            _isSelectFromWebCodeOrCreateModalOpen = true;
        }

        /// <summary>
        /// Requires loaded settings, a guest whose lines require renter details, and at least one
        /// of the six capture settings not set to NotAvailable. For example, if all six are
        /// NotAvailable, the section stays hidden even though RequiresRenterDetails is true.
        /// </summary>
        private bool ShouldShowRentalFields()
        {
            var renterDetailSettings = _bootstrapInfo?.RenterDetailSettings;
            if (renterDetailSettings == null)
                return false;

            return GuestInfo.RequiresRenterDetails &&
                   (renterDetailSettings.CaptureRenterAbility != FieldVisibility.NotAvailable ||
                    renterDetailSettings.CaptureRenterAgeRange != FieldVisibility.NotAvailable ||
                    renterDetailSettings.CaptureRenterBootSize != FieldVisibility.NotAvailable ||
                    renterDetailSettings.CaptureRenterStyle != FieldVisibility.NotAvailable ||
                    renterDetailSettings.CaptureRenterWeight != FieldVisibility.NotAvailable ||
                    renterDetailSettings.CaptureRenterHeight != FieldVisibility.NotAvailable);
        }

        /// <summary>
        /// An empty list and null are treated the same, although OnParametersSet already maps an
        /// empty question set to null.
        /// </summary>
        private bool ShouldShowQuestions()
        {
            return _questions != null && _questions.Any();
        }

        private async Task HandleRemoveLine(BasketLineInfo line)
        {
            await RemoveLineCallback.InvokeAsync(line);
        }

        /// <summary>
        /// Disposing the timer stops a callback that has not fired yet. A callback already running
        /// can still finish.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
