/*
 * Renders one questionnaire question as an input chosen by QuestionModel.Type, inside an EditForm
 * driven by an EditContext built over the QuestionModel. Each value change writes to the matching
 * model property and calls Validate. That raises OnValidationRequested, whose handler recomputes
 * errors with ValidateQuestion, stores them against the field GetFieldName picks, and raises
 * ValueChanged with the model. OnInitialized must create the context before the first render uses
 * it. A holder of a reference to this component can call IsQuestionValid, with or without showing
 * messages.
 */
using Evberel.Components.Client;
using Evberel.Core.Validation;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules
{
    public class ProductQuestion : ComponentBase
    {
        [Parameter, EditorRequired]
        public QuestionModel QuestionModel { get; set; }
        [Parameter]
        public bool Show { get; set; }
        [Parameter]
        public EventCallback<QuestionModel> ValueChanged { get; set; }
        /// <summary>
        /// Filled by the reference capture once the EditForm has rendered.
        /// </summary>
        private EditForm _editForm;
        private EditContext _editContext;
        /// <summary>
        /// Holds the errors from the latest validation request; the handler clears and refills it
        /// each time.
        /// </summary>
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// The question is visible only when both ShouldShow and Show are true. Otherwise it gets
        /// the d-none class but stays in the render tree, so its state is kept.
        /// </summary>
        private string _showClass
        {
            get
            {
                if (QuestionModel.ShouldShow && Show)
                {
                    return "";
                }
                return "d-none";
            }
        }
        /// <summary>
        /// Replaced by the result of ValidateQuestion on each validation request.
        /// </summary>
        private QuestionValidation _validationResult = new QuestionValidation();
        [Inject]
        private IStringLocalizer<ProductQuestion> _localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // For example, ShouldShow true and Show false gives "product-question d-none".
            builder.AddAttribute(1, "class", "product-question " + _showClass);
            builder.OpenComponent<EditForm>(2);
            // Passing EditContext rather than Model makes the form use the context from
            // OnInitialized, which carries the validation handler.
            builder.AddAttribute(3, "EditContext", _editContext);
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildQuestionInput(formBuilder)));
            // Sequence number 43 stays clear of the numbers 5 to 42 that BuildQuestionInput uses.
            builder.AddComponentReferenceCapture(43, value => _editForm = (EditForm)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildQuestionInput(RenderTreeBuilder builder)
        {
            // Each case binds its input to the same property that GetFieldName returns for that
            // type, so stored messages attach to the field the input shows.
            switch (QuestionModel.Type)
            {
                case ProductQuestionType.Text:
                    builder.OpenComponent<TextInput>(5);
                    builder.AddAttribute(6, "Value", QuestionModel.TextAnswerValue);
                    builder.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => QuestionModel.TextAnswerValue));
                    builder.AddAttribute(8, "DisplayName", QuestionModel.Label);
                    builder.AddAttribute(9, "Required", QuestionModel.Required);
                    builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(TextValueChanged)));
                    builder.AddAttribute(11, "ValidateFor", (Expression<Func<string>>)(() => QuestionModel.TextAnswerValue));
                    builder.CloseComponent();
                    break;
                case ProductQuestionType.Select:
                    var selectInfo = QuestionModel.QuestionInputInfo.SelectQuestionInfo;
                    // With no select info, nothing is rendered for this question.
                    if (selectInfo != null)
                    {
                        builder.OpenComponent<SelectInput<int?>>(12);
                        builder.AddAttribute(13, "Value", QuestionModel.DropdownSelectedAnswerId);
                        builder.AddAttribute(14, "ValueExpression", (Expression<Func<int?>>)(() => QuestionModel.DropdownSelectedAnswerId));
                        builder.AddAttribute(15, "Required", QuestionModel.Required);
                        builder.AddAttribute(16, "DisplayName", QuestionModel.Label);
                        builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<int?>(this, new Action<int?>(SelectValueChanged)));
                        builder.AddAttribute(18, "ValidateFor", (Expression<Func<int?>>)(() => QuestionModel.DropdownSelectedAnswerId));
                        builder.AddAttribute(19, "ChildContent", (RenderFragment)(optionsBuilder =>
                        {
                            // The null placeholder option appears only while no answer is chosen.
                            // Once an answer is picked, the dropdown no longer offers an empty
                            // choice.
                            if (!QuestionModel.DropdownSelectedAnswerId.HasValue)
                            {
                                optionsBuilder.OpenComponent<SelectInputOption<int?>>(20);
                                optionsBuilder.AddAttribute(21, "Value", (int?)null);
                                optionsBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(23, (string)_localizer["Please select an option"])));
                                optionsBuilder.CloseComponent();
                            }
                            // A foreach variable is fresh on each iteration, so each option's
                            // lambda renders its own DisplayText.
                            foreach (var option in selectInfo.Options)
                            {
                                optionsBuilder.OpenComponent<SelectInputOption<int>>(24);
                                optionsBuilder.AddAttribute(25, "Value", option.AnswerId);
                                optionsBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(27, option.DisplayText)));
                                optionsBuilder.CloseComponent();
                            }
                        }));
                        builder.CloseComponent();
                    }
                    break;
                case ProductQuestionType.MultiSelect:
                    var multiSelectInfo = QuestionModel.QuestionInputInfo.MultiSelectQuestionInfo;
                    if (multiSelectInfo != null)
                    {
                        builder.OpenComponent<CheckboxMultiSelect>(28);
                        builder.AddAttribute(29, "Value", QuestionModel.MultiSelectAnswerIds);
                        builder.AddAttribute(30, "ValueExpression", (Expression<Func<int[]>>)(() => QuestionModel.MultiSelectAnswerIds));
                        builder.AddAttribute(31, "DisplayName", QuestionModel.Label);
                        builder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<int[]>(this, new Action<int[]>(MultiSelectValueChanged)));
                        builder.AddAttribute(33, "ValidateFor", (Expression<Func<int[]>>)(() => QuestionModel.MultiSelectAnswerIds));
                        builder.AddAttribute(34, "Required", QuestionModel.Required);
                        // A duplicate AnswerId makes ToDictionary throw ArgumentException.
                        builder.AddAttribute(35, "Options", multiSelectInfo.Options.ToDictionary(k => k.AnswerId, v => v.DisplayText));
                        builder.CloseComponent();
                    }
                    break;
                case ProductQuestionType.Date:
                    if (QuestionModel.QuestionInputInfo.DateQuestionInfo != null)
                    {
                        builder.OpenComponent<DateInputCulture>(36);
                        builder.AddAttribute(37, "Value", QuestionModel.DateTimeAnswerValue);
                        builder.AddAttribute(38, "ValueExpression", (Expression<Func<DateTime?>>)(() => QuestionModel.DateTimeAnswerValue));
                        builder.AddAttribute(39, "DisplayName", QuestionModel.Label);
                        builder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, new Action<DateTime?>(DateValueChanged)));
                        builder.AddAttribute(41, "Required", QuestionModel.Required);
                        builder.AddAttribute(42, "ValidateFor", (Expression<Func<DateTime?>>)(() => QuestionModel.DateTimeAnswerValue));
                        builder.CloseComponent();
                    }
                    break;
                default:
                    // An unknown type throws during render, while GetFieldName falls back to an
                    // empty string instead.
                    throw new InvalidOperationException($"Type {QuestionModel.Type} is an unsupported questionnaire type.");
            }
        }

        protected override void OnInitialized()
        {
            // The context is built once, so it stays tied to the QuestionModel instance received
            // at initialization.
            _editContext = new EditContext(QuestionModel);
            _messageStore = new ValidationMessageStore(_editContext);
            // Every _editContext.Validate call raises this event. That happens on each value
            // change, on a first render that has an answer, and on a non-silent IsQuestionValid.
            _editContext.OnValidationRequested += ValidateAndNotifyValidation;
        }


        /// <summary>
        /// A silent check runs ModelValidator.ValidateModel without the context, so no messages
        /// appear and ValueChanged is not raised. Otherwise Validate fills the message store,
        /// notifies the parent, and returns true only when the context holds no messages.
        /// validModel is null whenever the result is false.
        /// </summary>
        public bool IsQuestionValid(out QuestionModel validModel, bool isSilent = false)
        {
            var isValid = false;
            if (isSilent)
            {
                isValid = ModelValidator.ValidateModel(QuestionModel);
            }
            else
            {
                isValid = _editContext.Validate();
            }
            validModel = null;
            if (isValid)
            {
                validModel = QuestionModel;
            }
            return isValid;
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // An answer that is already present is validated on first render, so its errors show
            // at once; an empty question is not flagged until it changes or is checked.
            if(firstRender && QuestionModel.HasValue())
            {
                _editContext.Validate();
            }
            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Each change handler writes the new value into the model and then revalidates. Validation
        /// is also the only path that raises ValueChanged to the parent.
        /// </summary>
        private void TextValueChanged(string newValue)
        {
            QuestionModel.TextAnswerValue = newValue;
            HandleValueChange();
        }

        private void SelectValueChanged(int? newValue)
        {
            QuestionModel.DropdownSelectedAnswerId= newValue;
            HandleValueChange();
        }

        private void MultiSelectValueChanged(int[] newValue)
        {
            QuestionModel.MultiSelectAnswerIds = newValue;
            HandleValueChange();
        }

        private void DateValueChanged(DateTime? newValue)
        {
            QuestionModel.DateTimeAnswerValue = newValue;
            HandleValueChange();
        }

        private void HandleValueChange()
        {
            _editContext.Validate();
        }

        /// <summary>
        /// Everything before the await runs synchronously inside Validate, so the messages are in
        /// the store before Validate counts them. Clearing first keeps errors from earlier runs
        /// from piling up.
        /// </summary>
        private async void ValidateAndNotifyValidation(object sender, ValidationRequestedEventArgs e)
        {
            _messageStore.Clear();
            _validationResult = QuestionModel.ValidateQuestion();
            // Field builds an identifier on the context's model, which is QuestionModel, so errors
            // land on the property the input's ValueExpression names, for example
            // DateTimeAnswerValue for a Date question.
            var field = _editContext.Field(GetFieldName());
            _messageStore.Add(field, _validationResult.Errors);
            await ValueChanged.InvokeAsync(QuestionModel);
        }

        /// <summary>
        /// The names here must match the ValueExpression properties in BuildQuestionInput, or
        /// messages attach to a field no input displays.
        /// </summary>
        private string GetFieldName()
        {
            string fieldName;
            switch (QuestionModel.Type)
            {
                case ProductQuestionType.Text:
                    fieldName = nameof(QuestionModel.TextAnswerValue);
                    break;
                case ProductQuestionType.Select:
                    fieldName = nameof(QuestionModel.DropdownSelectedAnswerId);
                    break;
                case ProductQuestionType.MultiSelect:
                    fieldName = nameof(QuestionModel.MultiSelectAnswerIds);
                    break;
                case ProductQuestionType.Date:
                    fieldName = nameof(QuestionModel.DateTimeAnswerValue);
                    break;
                default:
                    fieldName = string.Empty;
                    break;
            }
            return fieldName;
        }
    }
}
