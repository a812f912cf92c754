/*
 * Renders one basket line inside the checkout overview, with the customer's questionnaire answers
 * for that line listed underneath. The line itself is drawn by CartSummaryLine, and this component
 * forwards its remove-line and remove-payment-plan events to the parent. A MediaQuery updates
 * _isSmallScreen, which switches the summary line into compact mode. Answers are gathered from
 * ProductQuestions by matching the line's core product and are reduced to display strings by
 * GetQuestionAnswer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Blazored.SessionStorage;
using Microsoft.Extensions.Localization;
using TraderX.Core.Essentials.Shared.Services;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using BlazorPro.BlazorSize;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components
{
    public class CartOverviewLine : ComponentBase
    {
        private const string ScopeId = "b-1hyc5cib27";

        [Parameter]
        public BasketLineInfo Line { get; set; }

        /// <summary>
        /// Defaults to an empty list so the lookups work when the parent passes no questions.
        /// </summary>
        [Parameter]
        public List<ProductQuestionInfo> ProductQuestions { get; set; } = new List<ProductQuestionInfo>();
       
        [Parameter]
        public bool IsAddon { get; set; } = false;

        [Parameter]
        public EventCallback<BasketLineInfo> LineRemoved { get; set; }

        [Parameter]
        public bool HideQuantity { get; set; }

        #region Inject
        [Inject]
        private IEvberelModalService _evberelModalService { get; set; }
        [Inject]
        private IStringLocalizer<CartOverviewLine> _localizer { get; set; }
        [Inject]
        private ICultureProvider _cultureProvider { get; set; }
        #endregion

        #region Props
        /// <summary>
        /// Set by the MediaQuery callback; false until the first media match is reported.
        /// </summary>
        private bool _isSmallScreen { get; set; }
        #endregion

        [Parameter]
        public EventCallback<string> OnPaymentPlanRemoved { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex-column d-flex w-100");
            builder.AddAttribute(2, ScopeId);

            builder.OpenComponent<CartSummaryLine>(3);
            builder.AddAttribute(4, "Line", Line);
            builder.AddAttribute(5, "RemoveLineCallback", EventCallback.Factory.Create<BasketLineInfo>(this, LineRemoved));
            // The remove-payment-plan event from the summary line is passed up with its line id
            // unchanged.
            builder.AddAttribute(6, "OnRemovePaymentPlanCallback", EventCallback.Factory.Create<string>(this, lineId => OnPaymentPlanRemoved.InvokeAsync(lineId)));
            builder.AddAttribute(7, "IsCompact", _isSmallScreen);
            builder.AddAttribute(8, "ShowPaymentPlanDetails", true);
            builder.CloseComponent();

            // No event id is passed here, so answers come only from questions whose CoreProductId
            // matches the line.
            var answers = GetProductAnswers(Line.CoreProductId, null);
            if (answers != null && answers.Any())
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "cart-overview-question-answers");
                builder.AddAttribute(11, ScopeId);
                // Each answer gets its own caption-styled row, in the order the answers were
                // gathered.
                foreach (var answer in answers)
                {
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, ScopeId);
                    builder.OpenComponent<Text>(14);
                    builder.AddAttribute(15, "DisableMargin", true);
                    builder.AddAttribute(16, "Typography", Typography.Caption);
                    builder.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, answer)));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();

            // Sits outside the line's div; it renders no markup of its own and only reports
            // whether the viewport is at most 767.98px wide.
            builder.OpenComponent<MediaQuery>(20);
            builder.AddAttribute(21, "Media", "(max-width: 767.98px)");
            builder.AddAttribute(22, "Matches", _isSmallScreen);
            // Because the callback is created with this component as receiver, a change in the
            // match re-renders the line and passes the new IsCompact value.
            builder.AddAttribute(23, "MatchesChanged", EventCallback.Factory.Create<bool>(this, matches => _isSmallScreen = matches));
            builder.CloseComponent();
        }

        #region QA Methods
        /// <summary>
        /// Get questions and answers related to the cartItem
        /// </summary>
        private List<string> GetProductAnswers(int? coreProductId, int? eventId)
        {
            List<string> answers = new List<string>();
            // Returns early when there are no questions, so an empty list is returned instead of
            // running the filters.
            if (!ProductQuestions.Any())
            {
                return answers;
            }
            if (coreProductId.HasValue)
            {
                // Comparing with a nullable id means a question whose CoreProductId is null never
                // matches a line that has a product id.
                var coreProductQuestions = ProductQuestions.Where(p => p.CoreProductId == coreProductId);
                answers.AddRange(GetQuestionAnswers(coreProductQuestions));
            }
            if (eventId.HasValue)
            {
                // A question is picked when any of its event ids equals the given one, so one
                // question can apply to several events.
                var eventProductQuestions = ProductQuestions.Where(p => p.EventIds.Contains(eventId.Value));
                answers.AddRange(GetQuestionAnswers(eventProductQuestions));
            }
            return answers;
        }
        private List<string> GetQuestionAnswers(IEnumerable<ProductQuestionInfo> productQuestionInfos)
        {
            List<string> answers = new List<string>();
            foreach (var productQuestion in productQuestionInfos)
            {
                // Answers from every matching question are appended in the order the questions
                // appear in ProductQuestions.
                answers.AddRange(GetQuestionAnswer(productQuestion.QuestionInputInfo));
            }
            return answers;
        }
        /// <summary>
        /// Only the first present question kind is used, in the order text, select, date,
        /// multi-select. Text answers list the DefaultValue entries that are not blank.
        /// </summary>
        private List<string> GetQuestionAnswer(QuestionInputInfo questionInput)
        {
            List<string> answers = new List<string>();
            // An empty TextQuestionInfos list counts as absent, so the select branch is tried
            // next.
            if (questionInput.TextQuestionInfos != null && questionInput.TextQuestionInfos.Any())
            {
                foreach (var textQuestion in questionInput.TextQuestionInfos)
                {
                    if (!string.IsNullOrWhiteSpace(textQuestion.DefaultValue))
                    {
                        answers.Add(textQuestion.DefaultValue);
                    }
                }
            }
            else if (questionInput.SelectQuestionInfo != null)
            {
                var selectedAnswerId = questionInput.SelectQuestionInfo.DefaultSelectedAnswerId;
                if (selectedAnswerId.HasValue)
                {
                    // If the selected id matches no option, nothing is added for this question.
                    var option = questionInput.SelectQuestionInfo.Options.FirstOrDefault(o => o.AnswerId == selectedAnswerId);
                    if (option != null)
                    {
                        var answer = option.DisplayText;
                        // A free-form value is appended only when the option allows it:
                        // DisplayText "Other" with FreeFormDefaultValue "Blue" becomes "Other -
                        // Blue".
                        if (option.AllowFreeForm && !string.IsNullOrWhiteSpace(option.FreeFormDefaultValue))
                        {
                            answer += $" - {option.FreeFormDefaultValue}";
                        }
                        answers.Add(answer);
                    }
                }
            }
            else if (questionInput.DateQuestionInfo != null)
            {
                // A missing date gives null, which the blank check then skips.
                var answer = questionInput.DateQuestionInfo.DefaultValue?.ToString();
                if (!string.IsNullOrWhiteSpace(answer))
                {
                    answers.Add(answer);
                }
            }
            else if (questionInput.MultiSelectQuestionInfo != null)
            {
                // Answers follow the order of the selected ids, and ids with no matching option
                // are skipped.
                foreach (var selectedAnswerId in questionInput.MultiSelectQuestionInfo.DefaultSelectedAnswerIds)
                {
                    var option = questionInput.MultiSelectQuestionInfo.Options.FirstOrDefault(o => o.AnswerId == selectedAnswerId);
                    if (option != null)
                    {
                        var answer = option.DisplayText;
                        if (option.AllowFreeForm && !string.IsNullOrWhiteSpace(option.FreeFormDefaultValue))
                        {
                            answer += $" - {option.FreeFormDefaultValue}";
                        }
                        answers.Add(answer);
                    }
                }
            }

            return answers;
        }
        #endregion
    }
}
