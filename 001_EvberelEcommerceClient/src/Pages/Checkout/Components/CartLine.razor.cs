/*
 * Code-behind for a Blazor checkout component that shows one basket line and the answers given to
 * its product questions. The parent passes in the line and the question list as parameters.
 * Removing the line only reports the line id back through a callback. Answer display runs in three
 * steps: GetProductAnswers picks the questions that match a core product id or an event id,
 * GetQuestionAnswers walks each match, and GetQuestionAnswer turns one question's default values
 * into display strings.
 */
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TraderX.Core.Essentials.Shared.Services;
using Microsoft.Extensions.Localization;
namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;


public partial class CartLine
{
    [Parameter]
    public BasketLineInfo Line { get; set; }

    [Parameter]
    public bool IsAddon { get; set; }

    [Parameter]
    public EventCallback<string> LineRemoved { get; set; }

    [Parameter]
    public string PickupLocation { get; set; }

    [Parameter]
    public List<ProductQuestionInfo> ProductQuestions { get; set; } = new List<ProductQuestionInfo>();
    [Parameter]
    public bool HideQuantity { get; set; }

    [Parameter]
    public EventCallback<string> OnPaymentPlanRemoved { get; set; }

    [Inject]
    private IEvberelModalService _evberelModalService { get; set; }
    [Inject]
    IStringLocalizer<CartLine> _localizer { get; set; }
    [Inject]
    private ICultureProvider _cultureProvider { get; set; }


    /// <summary>
    /// The parent handling LineRemoved decides what removal means; this component changes no state
    /// of its own.
    /// </summary>
    public async Task RemoveLine()
    {
        await LineRemoved.InvokeAsync(Line.LineId);
    }

    /// <summary>
    /// Core-product matches are added before event matches. A question that matches both is added
    /// twice: one with CoreProductId 5 and EventIds [9], called with (5, 9), gives its answers
    /// twice. If both ids are null, the list is empty.
    /// </summary>
    private List<string> GetProductAnswers(int? coreProductId, int? eventId)
    {
        var ret = new List<string>();
        // With no questions there is nothing to filter, so the empty list is returned at once.
        if (!ProductQuestions.Any())
        {
            return ret;
        }
        if (coreProductId.HasValue)
        {
            var corePrdouctQuestionInformation = ProductQuestions.Where(p => p.CoreProductId == coreProductId);
            ret.AddRange(GetQuestionAnswers(corePrdouctQuestionInformation));
        }
        if (eventId.HasValue)
        {
            // Every question's EventIds must be non-null here, since Contains is called on it
            // directly.
            var eventQuestionInformation = ProductQuestions.Where(p => p.EventIds.Contains(eventId.Value));
            ret.AddRange(GetQuestionAnswers(eventQuestionInformation));
        }
        return ret;
    }

    private List<string> GetQuestionAnswers(IEnumerable<ProductQuestionInfo> productQuestionInfos)
    {
        var ret = new List<string>();
        foreach (var productInformation in productQuestionInfos)
        {
            ret.AddRange(GetQuestionAnswer(productInformation.QuestionInputInfo));
        }

        return ret;
    }


    /// <summary>
    /// Only one input kind is read per question, checked in the order text, select, date,
    /// multi-select. A text list counts only when it is non-empty; otherwise the next kind is
    /// tried. The answers are the inputs' default values.
    /// </summary>
    private List<string> GetQuestionAnswer(QuestionInputInfo questionInput)
    {
        var ret = new List<string>();
        if (questionInput.TextQuestionInfos != null && questionInput.TextQuestionInfos.Any())
        {
            foreach (var textQuestionInfo in questionInput.TextQuestionInfos)
            {
                // Blank text defaults are skipped, so a question can add no entries.
                if (!string.IsNullOrWhiteSpace(textQuestionInfo.DefaultValue))
                {
                    ret.Add(textQuestionInfo.DefaultValue);
                }
            }
        }
        else if (questionInput.SelectQuestionInfo != null)
        {

            if (questionInput.SelectQuestionInfo.DefaultSelectedAnswerId.HasValue)
            {
                // If no option has the default answer id, nothing is added for this question.
                var selectedOption = questionInput.SelectQuestionInfo.Options.FirstOrDefault(o => o.AnswerId == questionInput.SelectQuestionInfo.DefaultSelectedAnswerId);
                if (selectedOption != null)
                {
                    var displayText = selectedOption.DisplayText;
                    if (selectedOption.AllowFreeForm && !string.IsNullOrWhiteSpace(selectedOption.FreeFormDefaultValue))
                    {
                        // An option "Other" with free-form text "Blue" shows as "Other - Blue".
                        displayText = displayText + " - " + selectedOption.FreeFormDefaultValue;
                    }
                    ret.Add(displayText);

                }
            }

        }
        else if (questionInput.DateQuestionInfo != null)
        {
            // A missing date gives null, which the blank check below drops.
            var displayText = questionInput.DateQuestionInfo.DefaultValue.HasValue ? questionInput.DateQuestionInfo.DefaultValue.Value.ToString() : null;
            if (!string.IsNullOrWhiteSpace(displayText))
            {
                ret.Add(displayText);
            }
        }

        else if (questionInput.MultiSelectQuestionInfo != null)
        {
            // Entries come out in the order of DefaultSelectedAnswerIds, one per id that matches
            // an option.
            foreach (var selectedAnswerId in questionInput.MultiSelectQuestionInfo.DefaultSelectedAnswerIds)
            {
                var selectedOption = questionInput.MultiSelectQuestionInfo.Options.FirstOrDefault(o => o.AnswerId == selectedAnswerId);

                if (selectedOption != null)
                {
                    var displayText = selectedOption.DisplayText;
                    if (selectedOption.AllowFreeForm && !string.IsNullOrWhiteSpace(selectedOption.FreeFormDefaultValue))
                    {
                        displayText = displayText + " - " + selectedOption.FreeFormDefaultValue;
                    }
                    ret.Add(displayText);

                }
            }
        }
        return ret;
    }
}
