/*
 * Wraps a product questionnaire in the cart. It keeps its own question list, taken from the first
 * parameter set, and revalidates that list on every answer change. Most validation runs silently.
 * Only a non-silent call triggers form validation and shows a three-second danger banner on
 * failure. The parent is notified through OnAnswersUpdated only when overall validity flips. It
 * can query IsSelectionComplete or call ValidateAnswers to get the answers.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.Client.Pages.Checkout.Components;
using Evberel.Ecommerce.Client.Shared.Components;
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.Client.Shared.Components.Organisms;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;

public partial class CartQuestionnaires
{
    [Parameter]
    public List<QuestionModel> Questions { get; set; }
    [Parameter]
    public EventCallback OnAnswersUpdated { get; set; }
    private List<QuestionModel> _questions;
    private ProductQuestionnaire _ref;
    private bool? _previousValidationState;
    private bool _isSelectionValid;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }
    protected override Task OnParametersSetAsync()
    {
        // Questions is copied only while _questions is null, so later parameter updates do not
        // overwrite answers edited here.
        if(_questions == null)
        {
            _questions = Questions;
            bool isValid = ValidateAnswers(isSilent: true).isSelectionValid;
            _previousValidationState = isValid;
        }

        return base.OnParametersSetAsync();
    }

    [Inject]
    private IEvberelBannerService _bannerService { get; set; }
    [Inject]
    private IStringLocalizer<CartQuestionnaires> _localizer { get; set; }

    public bool IsSelectionComplete()
    {
        var validation = ValidateAnswers(isSilent: true);
        return validation.isSelectionValid;
    }

    private void HandleAnswersChanged(List<QuestionModel> questions)
    {
        _questions = questions;

        var validation = ValidateAnswers(isSilent: true);
        bool isValid = validation.isSelectionValid;

        // The baseline is the validity from the first parameter set. Example: invalid to valid
        // fires the callback, but valid to valid does not.
        if (isValid != _previousValidationState)
        {
            _previousValidationState = isValid;
            OnAnswersUpdated.InvokeAsync();
        }
        StateHasChanged();
    }

    public (bool isSelectionValid, List<GuestQuestionAnswer> validatedAnswers) ValidateAnswers(bool isSilent = false)
    {
        var validation = _questions.Validate();
        bool validationPassed = validation.Item1;

        // Form validation is triggered only once the questionnaire reference has been set.
        if(!isSilent && _ref != null)
        {
            _ref.TriggerFormValidation();
        }

        if (!validationPassed && !isSilent)
        {
            _bannerService.Open(new BannerRequest(_localizer["Please ensure you have answered all required questions."], BannerVariant.Danger, 3000));
        }
        // Item1 of the Validate result is the pass flag, and Item2 is the answer list returned
        // with it.
        return (validationPassed, validation.Item2);
    }
}
