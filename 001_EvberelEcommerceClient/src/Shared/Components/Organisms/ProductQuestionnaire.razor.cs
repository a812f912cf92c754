/*
 * Renders a product questionnaire as a flat list of question controls, with each top-level
 * question followed by the follow-up questions its current answer unlocks. The Questions parameter
 * is copied into a private list whenever its contents stop matching that list. Each answer change
 * from a child control replaces that question with a fresh copy, recomputes which follow-ups are
 * visible, and hands the whole list back through QuestionsChanged. Rendered controls are captured
 * by reference, so TriggerFormValidation can validate the visible ones on demand.
 * ShouldShowQuestionById is a caller-supplied filter, checked alongside each model's own
 * ShouldShow flag.
 */
using Evberel.Ecommerce.Client.Shared.Components.Molecules;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Shared.Components.Organisms;

public class ProductQuestionnaire : ComponentBase
{
    [Parameter, EditorRequired]
    public List<QuestionModel> Questions { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<List<QuestionModel>> QuestionsChanged { get; set; }

    [Parameter, EditorRequired]
    public Func<int, bool> ShouldShowQuestionById { get; set; }

    [Parameter]
    public Guid? GuestReference { get; set; }


    private Guid? _existingGuestReference;

    private List<QuestionModel> _questionModels;
    
    /// <summary>
    /// True only if at least one local model is both flagged ShouldShow and passes the caller's
    /// filter; it is false before the first parameter set.
    /// </summary>
    private bool _anyQuestionsToShow =>
        _questionModels != null
        && _questionModels.Any(m => m.ShouldShow && ShouldShowQuestionById(m.QuestionId));

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // When nothing is visible the component emits no markup at all, not even the wrapping div.
        if (!_anyQuestionsToShow)
            return;

        builder.OpenElement(0, "div");

        foreach (var parent in GetParents())
        {
            // A fresh key is made on each render pass, and the capture callback stores the
            // rendered control under it for TriggerFormValidation.
            var reference = Guid.NewGuid();

            builder.OpenComponent<ProductQuestion>(1);
            builder.AddAttribute(2, "QuestionModel", parent);
            // Show here comes only from the caller's filter; the model's own ShouldShow flag
            // travels inside the model.
            builder.AddAttribute(3, "Show", ShouldShowQuestionById(parent.QuestionId));
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<QuestionModel>(this, HandleValueChange));
            builder.AddComponentReferenceCapture(5, value => _productQuestionElements[reference] = (ProductQuestion)value);
            builder.CloseComponent();

            // Children are emitted straight after their parent, so each follow-up appears directly
            // beneath the question that unlocked it.
            foreach (var child in GetChildren(parent))
            {
                var childReference = Guid.NewGuid();

                builder.OpenComponent<ProductQuestion>(6);
                builder.AddAttribute(7, "QuestionModel", child);
                builder.AddAttribute(8, "Show", ShouldShowQuestionById(child.QuestionId));
                builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<QuestionModel>(this, HandleValueChange));
                builder.AddComponentReferenceCapture(10, value => _productQuestionElements[childReference] = (ProductQuestion)value);
                builder.CloseComponent();
            }
        }

        builder.CloseElement();
    }

    private Dictionary<Guid, ProductQuestion> _productQuestionElements = new();

    /// <summary>
    /// Validates all the questions on display.
    /// </summary>
    public void TriggerFormValidation()
    {
        // Only non-null controls whose model passes both the caller's filter and its own
        // ShouldShow flag are checked. The result and the out model of IsQuestionValid are not
        // used here.
        var activeProductQuestions = _productQuestionElements.Values
            .Where(e => e is not null 
            && ShouldShowQuestionById(e.QuestionModel.QuestionId) && e.QuestionModel.ShouldShow);

        foreach (var control in activeProductQuestions)
        {
            control.IsQuestionValid(out var questionModel, false);
        }
    }

    /// <summary>
    /// Re-copies the questions only when AreQuestionsSame reports a difference, so a re-render with
    /// unchanged questions keeps the local state. The first call always copies, because the local
    /// list is still null.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        /// Note:
        /// This is for when the questions in this component are updated by other sections via
        /// the binding, to update the questionnaire visually.
        if (!AreQuestionsSame(Questions))
            InitModels();

        await base.OnParametersSetAsync();
    }

    private bool AreQuestionsSame(List<QuestionModel> questions)
    {
        if (_questionModels == null)
            return false;

        if (questions.Count != _questionModels.Count)
            return false;

        // Every incoming question must match some local model by IsMatch. Example: local [A,B] and
        // incoming [A,C] have the same count, but C has no match, so InitModels runs.
        if (questions.Any(q => 
            !_questionModels.Any(m => m.IsMatch(q))))
            return false;

        return true;
    }

    public void InitModels()
    {
        // ToList makes a new list holding the same model objects. The caller's list object itself
        // is never modified here, but its model objects are shared with this list.
        _questionModels = Questions.ToList();

        // Triggers the change event on these questions, to 
        // handle all necessary question-ui changes.
        var dropdownAndMultipleQs = _questionModels.Where(m => 
        m.DropdownSelectedAnswerId.HasValue 
        || (m.MultiSelectAnswerIds != null && m.MultiSelectAnswerIds.Any()));

        foreach (var qm in dropdownAndMultipleQs)
        {
            // Replaying the change for each answered select question recomputes follow-up
            // visibility from the stored answers. Each of these calls also raises
            // QuestionsChanged, and InitModels does not wait for any of them.
            HandleValueChange(qm);
        }

        // Manually refresh UI on parent variable change
        StateHasChanged();
    }

    private async void HandleValueChange(QuestionModel questionModel)
    {
        // A model that matches is swapped for a new object, while the rest keep their existing
        // objects. Because of this, the ShouldShow flags set on dependents during the same pass
        // carry into the new list.
        _questionModels = _questionModels.Select(model =>
        {
            if (model.IsMatch(questionModel))
            {
                model = MapQuestion(model, questionModel);

                HandleDynamicField(model);
            }

            return model;
        })
        .ToList();

        await QuestionsChanged.InvokeAsync(_questionModels);
    }

    private void HandleDynamicField(QuestionModel model)
    {
        // Only select-type questions drive visibility. Dependents are models with the same
        // QuestionId and a non-null ParentAnswerId, which names the answer that reveals them.
        if (model.Type == ProductQuestionType.SingleSelect
            || model.Type == ProductQuestionType.MultipleSelect)
        {
            // Show+hide questions, for all related questions
            var dependents = _questionModels.Where(m => m.QuestionId == model.QuestionId 
            && m.ParentAnswerId is not null);

            if (dependents.Any())
            {
                foreach (var dependent in dependents)
                {
                    if (model.Type == ProductQuestionType.SingleSelect)
                    {
                        // Example: with dropdown answer 7 selected, a dependent with
                        // ParentAnswerId 7 is shown and one with ParentAnswerId 8 is hidden. With
                        // no selection, every dependent is hidden.
                        dependent.ShouldShow = model.DropdownSelectedAnswerId is not null
                        && dependent.ParentAnswerId!.Value == model.DropdownSelectedAnswerId.Value;
                    }
                    else
                    { 
                        // Example: with answers {3,5} selected, dependents keyed 3 or 5 are shown;
                        // a null or empty set hides every dependent.
                        dependent.ShouldShow = model.MultiSelectAnswerIds != null && model.MultiSelectAnswerIds.Any()
                        && model.MultiSelectAnswerIds.Contains(dependent.ParentAnswerId!.Value);
                    }
                }
            }
        }
    }

    private QuestionModel MapQuestion(QuestionModel model, QuestionModel question)
    {

        // Identity fields, including ParentAnswerId when present, come from the stored model,
        // while answer and display fields come from the incoming one.
        var mappedQuestion = model.ParentAnswerId is not null
            ? new QuestionModel(model.QuestionGroupId, model.QuestionId, model.QuestionGroupType, model.ParentAnswerId!.Value)
            : new QuestionModel(model.QuestionGroupId, model.QuestionId, model.QuestionGroupType);

        mappedQuestion.Required = question.Required;
        mappedQuestion.Type = question.Type;
        mappedQuestion.DateTimeAnswerValue = question.DateTimeAnswerValue;
        mappedQuestion.DropdownSelectedAnswerId = question.DropdownSelectedAnswerId;
        mappedQuestion.Label = question.Label;
        mappedQuestion.MaxCharacters = question.MaxCharacters;
        mappedQuestion.MultiSelectAnswerIds = question.MultiSelectAnswerIds;
        mappedQuestion.QuestionInputInfo = question.QuestionInputInfo;
        mappedQuestion.ShouldShow = question.ShouldShow;
        mappedQuestion.TextAnswerId = question.TextAnswerId;
        mappedQuestion.TextAnswerValue = question.TextAnswerValue;

        return mappedQuestion;
    }

    private IEnumerable<QuestionModel> GetParents()
    {
        // Returns only top-level questions; models that share both QuestionId and TextAnswerId
        // collapse to the first one.
        return _questionModels
            .DistinctBy(q => new { q.QuestionId, q.TextAnswerId })
            .Where(q => q.ParentAnswerId == null);
    }

    private IEnumerable<QuestionModel> GetChildren(QuestionModel parent)
    {
        if (parent.Type == ProductQuestionType.SingleSelect)
        {
            if (parent.DropdownSelectedAnswerId is not null)
            {
                // DistinctBy on ParentAnswerId keeps only the first model for the chosen answer,
                // so at most one follow-up renders.
                return _questionModels
                    .Where(q => q.ParentAnswerId == parent.DropdownSelectedAnswerId!.Value)
                    .DistinctBy(q => q.ParentAnswerId);

            }
        }
        else if (parent.Type == ProductQuestionType.MultipleSelect)
        {
            if (parent.MultiSelectAnswerIds is not null)
            {
                // Returns one follow-up per selected answer id, taking the first match for each in
                // list order.
                return _questionModels
                    .Where(q => q.ParentAnswerId is not null
                    && parent.MultiSelectAnswerIds!.Contains(q.ParentAnswerId!.Value))
                    .DistinctBy(q => q.ParentAnswerId);
            }
        }

        // Questions of any other type, or select questions with no answer yet, have no children.
        return Enumerable.Empty<QuestionModel>();
    }
}
