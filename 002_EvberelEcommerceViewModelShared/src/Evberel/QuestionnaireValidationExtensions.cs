/*
 * Checks a QuestionModel against its required flag and, for free text, its character limit,
 * collecting the messages in a QuestionValidation. HasValue gives the same presence test without
 * messages.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

namespace Evberel
{
    public static class QuestionnaireValidationExtensions
    {
        private const string _requiredValidationMessage = "This field is required.";
        private const string _maxCharactersMessage = "Answer must be within {0} characters";

        public static QuestionValidation ValidateQuestion(this QuestionModel questionModel)
        {
            var validation = new QuestionValidation();

            if (questionModel.Required)
            {
                // Required presence is judged per type, with whitespace-only text counting as
                // empty; types outside the four add no error. MultiSelectAnswerIds must be
                // non-null for a required multi-select.
                var requiredValidationError = questionModel.Type switch
                {
                    ProductQuestionType.FreeformText => string.IsNullOrWhiteSpace(questionModel.TextAnswerValue) ? _requiredValidationMessage : null,
                    ProductQuestionType.DropdownSelect => !questionModel.DropdownSelectedAnswerId.HasValue ? _requiredValidationMessage : null,
                    ProductQuestionType.MultiSelect => !questionModel.MultiSelectAnswerIds.Any() ? _requiredValidationMessage : null,
                    ProductQuestionType.DateTime => !questionModel.DateTimeAnswerValue.HasValue ? _requiredValidationMessage : null,
                    _ => null,
                };

                if (requiredValidationError != null) validation.Errors.Add(requiredValidationError);
            }

            // The limit applies whether or not the question is required. A required error means
            // the text is blank, which counts as length 0, so at most one error is ever added.
            if (questionModel.Type == ProductQuestionType.FreeformText)
            {
                if (questionModel.MaxCharacters.HasValue)
                {
                    // For example, MaxCharacters 5 and "abcdef" gives 6 > 5 and the message
                    // "Answer must be within 5 characters".
                    var answerLength = string.IsNullOrWhiteSpace(questionModel.TextAnswerValue) ? 0 : questionModel.TextAnswerValue.Count();

                    if (answerLength > questionModel.MaxCharacters.Value)
                    {
                        validation.Errors.Add(string.Format(_maxCharactersMessage, questionModel.MaxCharacters));
                    }
                }
            }

            return validation;
        }

        /// <summary>
        /// Any other type reports false, and a null multi-select list throws.
        /// </summary>
        public static bool HasValue(this QuestionModel questionModel) => questionModel.Type switch
        {
            ProductQuestionType.FreeformText => !string.IsNullOrWhiteSpace(questionModel.TextAnswerValue),
            ProductQuestionType.DropdownSelect => questionModel.DropdownSelectedAnswerId.HasValue,
            ProductQuestionType.MultiSelect => questionModel.MultiSelectAnswerIds.Any(),
            ProductQuestionType.DateTime => questionModel.DateTimeAnswerValue.HasValue,
            _ => false
        };
    }
}
