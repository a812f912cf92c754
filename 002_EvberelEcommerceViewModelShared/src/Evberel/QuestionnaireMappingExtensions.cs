/*
 * Converts product question definitions into flat QuestionModel lists for editing, and converts
 * edited models back into GuestQuestionAnswer records. MapToQuestionModels expands each question:
 * free text gives one model per text input, while dropdown and multi-select give a parent model
 * plus a hidden free-text child for every option that allows free text, tied to that option's
 * answer id. MapQuestionModelsToAnswers validates every model with ValidateQuestion, then builds
 * answers from the valid top-level models and folds in the text of valid children whose option is
 * selected. Validate turns that pair into a success flag.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;

namespace Evberel
{
    public static class QuestionnaireMappingExtensions
    {
        /// <summary>
        /// Two models match when their question id and parent answer id agree. For free text the
        /// text answer id must also agree, because one free-text question yields a model per text
        /// input and those models share the question id. Only the argument's type decides whether
        /// that extra check applies.
        /// </summary>
        public static bool IsMatch(this QuestionModel thisModel, QuestionModel questionModel)
        {
            bool isMatch = thisModel.QuestionId == questionModel.QuestionId
                && thisModel.ParentAnswerId == questionModel.ParentAnswerId;

            if (questionModel.Type == ProductQuestionType.FreeformText)
            {
                isMatch = isMatch && questionModel.TextAnswerId == thisModel.TextAnswerId;
            }

            return isMatch;
        }

        /// <summary>
        /// Validates each question model and maps the valid top-level ones to guest question answers.
        /// Returns the answers together with the invalid questions and their error messages.
        /// </summary>
        /// <param name="questionModels"></param>
        /// <returns></returns>
        public static (List<GuestQuestionAnswer> valids, Dictionary<QuestionModel, string> invalids) MapQuestionModelsToAnswers(this IEnumerable<QuestionModel> questionModels)
        {
            var answers = new List<GuestQuestionAnswer>();
            var validModels = new List<QuestionModel>();
            // Keyed by the model itself, so Dictionary.Add throws when a key equal to one already
            // present is added, for instance when the same failing model is listed twice.
            var invalids = new Dictionary<QuestionModel, string>();

            if (questionModels != null)
            {
                foreach (var model in questionModels)
                {
                    var validation = model.ValidateQuestion();

                    if (validation.IsValid)
                    {
                        validModels.Add(model);
                    }

                    // Failed models that are optional or hidden are neither kept nor reported, and
                    // only the first error message is recorded. Children built by
                    // CreateNewChildFreeformField start hidden, so they are reported here only if
                    // ShouldShow was set later.
                    if (!validation.IsValid && model.Required && model.ShouldShow)
                    {
                        invalids.Add(model, validation.Errors.FirstOrDefault());
                    }
                }
            }

            // With nothing valid, answers stays empty and the reported invalids are returned as
            // they are.
            if (!validModels.Any())
            {
                return (answers, invalids);
            }

            // Only models without a parent answer id start an answer; child free-text models are
            // read through their parent's selection below.
            foreach (var questionModel in validModels.Where(v => !v.ParentAnswerId.HasValue).ToList())
            {
                var answer = new GuestQuestionAnswer
                {
                    QuestionId = questionModel.QuestionId,
                    QuestionGroupId = questionModel.QuestionGroupId,
                    QuestionGroupType = questionModel.QuestionGroupType,
                    QuestionType = questionModel.Type
                };

                switch (questionModel.Type)
                {
                    case ProductQuestionType.FreeformText:
                        {
                            // Free-text models of one question share its question and group ids.
                            // The first accepted one creates the answer, and later ones add their
                            // text answer id and value to it.
                            var existingAnswer = answers.FirstOrDefault(a => a.QuestionId == questionModel.QuestionId && a.QuestionGroupId == questionModel.QuestionGroupId);

                            if (existingAnswer != null)
                            {
                                if (string.IsNullOrEmpty(questionModel.TextAnswerValue) && questionModel.Required && questionModel.ShouldShow)
                                {
                                    invalids.Add(questionModel, "Please enter a value for this question.");
                                }
                                else
                                {
                                    existingAnswer.TextAnswerIds.Add(questionModel.TextAnswerId);
                                    // TryAdd keeps the first value when a text answer id repeats,
                                    // while the id list still gains the repeat.
                                    existingAnswer.TextValues.TryAdd(questionModel.TextAnswerId, questionModel.TextAnswerValue);
                                }
                            }
                            else
                            {
                                answer.TextAnswerIds = new List<int> { questionModel.TextAnswerId };
                                answer.TextValues = new Dictionary<int, string> { { questionModel.TextAnswerId, questionModel.TextAnswerValue } };

                                if (string.IsNullOrEmpty(questionModel.TextAnswerValue) && questionModel.Required && questionModel.ShouldShow)
                                {
                                    invalids.Add(questionModel, "Please enter a value for this question.");
                                }
                                else
                                {
                                    answers.Add(answer);
                                }
                            }
                            break;
                        }
                    case ProductQuestionType.DropdownSelect:
                        {
                            answer.DropdownSelectedValue = questionModel.DropdownSelectedAnswerId;
                            // The search spans all valid models and matches on parent answer id
                            // alone, and the first hit supplies the free text. For example,
                            // selected answer 12 and a child with parent answer id 12 holding "x"
                            // gives "x". With no selection or no such child, the value is null.
                            var childModel = validModels.Where(v => v.ParentAnswerId.HasValue && v.ParentAnswerId.Value == answer.DropdownSelectedValue).FirstOrDefault();
                            answer.DropdownSelectedFreeFormValue = childModel?.TextAnswerValue;
                            answers.Add(answer);
                            break;
                        }
                    case ProductQuestionType.MultiSelect:
                        {
                            // MultiSelectAnswerIds must be non-null here, since ToList throws on
                            // null.
                            answer.MultiSelectedValues = questionModel.MultiSelectAnswerIds.ToList();
                            var childModels = validModels.Where(v => v.ParentAnswerId.HasValue && answer.MultiSelectedValues.Contains(v.ParentAnswerId.Value));
                            // DistinctBy keeps the first child per parent answer id, so
                            // ToDictionary gets unique keys. For example, selections {3, 5} with
                            // valid children under 3 ("a") and 7 ("b") give {3: "a"}.
                            answer.MultiSelectedFreeFormValues = childModels?.DistinctBy(q => q.ParentAnswerId)?.ToDictionary(k => k.ParentAnswerId.Value, v => v.TextAnswerValue) ?? new Dictionary<int, string>();

                            if (questionModel.ParentAnswerId.HasValue && !answer.MultiSelectedFreeFormValues.Any() && questionModel.Required && questionModel.ShouldShow)
                            {
                                invalids.Add(questionModel, "Please select an option for this question.");
                            }
                            else
                            {
                                answers.Add(answer);
                            }
                            break;
                        }
                    case ProductQuestionType.DateTime:
                        answer.DateTimeValue = questionModel.DateTimeAnswerValue;
                        answers.Add(answer);
                        break;
                    default:
                        // Any other type throws here, so the caller gets no partial result.
                        throw new InvalidOperationException($"{questionModel.Type} is not supported.");
                }
            }

            return (answers, invalids);
        }

        /// <summary>
        /// This method translate the ProductQuestionInfo object into classes that bind to the reusable elements and are more flexible.
        /// </summary>
        /// <param name="questions"></param>
        /// <returns></returns>
        public static List<QuestionModel> MapToQuestionModels(this IEnumerable<ProductQuestionInfo> questions)
        {
            var models = new List<QuestionModel>();

            // A null sequence throws when enumerated. The output keeps input order, with each
            // parent model directly followed by its children, and types outside the four cases add
            // nothing.
            foreach (var question in questions)
            {
                switch (question.Type)
                {
                    case ProductQuestionType.FreeformText:
                        models.AddRange(CreateFreeFormFields(question));
                        break;
                    case ProductQuestionType.DropdownSelect:
                        models.Add(CreateDropdownField(question));
                        // SelectQuestionInfo and its Options must be non-null here. Each option
                        // flagged AllowFreeForm adds one hidden child text model.
                        foreach (var childFreeformOption in question.QuestionInputInfo.SelectQuestionInfo.Options.Where(o => o.AllowFreeForm).ToList())
                        {
                            models.Add(CreateNewChildFreeformField(question, childFreeformOption));
                        }
                        break;
                    case ProductQuestionType.MultiSelect:
                        models.Add(CreateMultiSelectField(question));
                        // Same expansion for multi-select, which requires MultiSelectQuestionInfo
                        // and its Options to be non-null.
                        foreach (var childFreeFormOption in question.QuestionInputInfo.MultiSelectQuestionInfo.Options.Where(o => o.AllowFreeForm).ToList())
                        {
                            models.Add(CreateNewChildFreeformField(question, childFreeFormOption));
                        }
                        break;
                    case ProductQuestionType.DateTime:
                        models.Add(CreateDateField(question));
                        break;
                }
            }

            return models;
        }

        /// <summary>
        /// Given a list of questionmodels, validate the model. If invalid, return false with the invalid questions.
        /// If valid, return true and return the question models mapped to question answers.
        /// </summary>
        /// <param name="questions"></param>
        /// <returns></returns>
        public static (bool, List<GuestQuestionAnswer> valids, Dictionary<QuestionModel, string> invalids) Validate(this List<QuestionModel> questions)
        {
            // Any throws on a null list. An empty list counts as valid and returns null for both
            // collections, so callers must handle nulls.
            if (!questions.Any())
            {
                return (true, null, null);
            }

            var (valids, invalids) = MapQuestionModelsToAnswers(questions);

            // When no answers were produced, the result is invalid and only the invalid list is
            // returned.
            if (!valids.Any())
            {
                // This dictionary can be empty, for example when the only model is optional free
                // text over its character limit.
                return (false, null, invalids);
            }

            // Some answers were built but at least one shown, required model failed, so both
            // collections come back with a false flag.
            if (invalids.Any())
            {
                return (false, valids, invalids);
            }

            // Success needs at least one answer and no reported failures; optional or hidden
            // models that failed validation do not affect the flag.
            return (true, valids, null);
        }

        private static List<QuestionModel> CreateFreeFormFields(ProductQuestionInfo question)
        {
            var models = new List<QuestionModel>();

            // Each text input becomes its own model with its own answer id, default value, limit,
            // required flag and label. All of them share the question's ids, so answer mapping
            // merges them.
            foreach (var textQuestionInfo in question.QuestionInputInfo.TextQuestionInfos)
            {
                // The braces that follow are a plain block, not an object initializer, so these
                // assignments run after the constructor.
                var model = new QuestionModel(question.QuestionGroupId, question.QuestionId, question.QuestionGroupType);
                {
                    model.Type = question.Type;
                    model.QuestionInputInfo = question.QuestionInputInfo;
                    model.ShouldShow = true;
                    model.TextAnswerId = textQuestionInfo.AnswerId;
                    model.TextAnswerValue = textQuestionInfo.DefaultValue;
                    model.MaxCharacters = textQuestionInfo.MaxCharacters;
                    model.Required = textQuestionInfo.Required;
                    model.Label = textQuestionInfo.QuestionText;
                }

                models.Add(model);
            }

            return models;
        }

        private static QuestionModel CreateDropdownField(ProductQuestionInfo question)
        {
            // When SelectQuestionInfo is missing, the selection is null and Required falls back to
            // false.
            return new QuestionModel(question.QuestionGroupId, question.QuestionId, question.QuestionGroupType)
            {
                Type = question.Type,
                Label = question.Label,
                QuestionInputInfo = question.QuestionInputInfo,
                ShouldShow = true,
                DropdownSelectedAnswerId = question?.QuestionInputInfo?.SelectQuestionInfo?.DefaultSelectedAnswerId,
                Required = question?.QuestionInputInfo?.SelectQuestionInfo?.Required ?? false,
            };
        }

        private static QuestionModel CreateMultiSelectField(ProductQuestionInfo question)
        {
            // Required falls back to false when MultiSelectQuestionInfo is missing.
            return new QuestionModel(question.QuestionGroupId, question.QuestionId, question.QuestionGroupType)
            {
                Type = question.Type,
                Label = question.Label,
                QuestionInputInfo = question.QuestionInputInfo,
                ShouldShow = true,
                MultiSelectAnswerIds = question?.QuestionInputInfo?.MultiSelectQuestionInfo?.DefaultSelectedAnswerIds,
                Required = question?.QuestionInputInfo?.MultiSelectQuestionInfo?.Required ?? false
            };
        }

        private static QuestionModel CreateDateField(ProductQuestionInfo question)
        {
            // A missing DateQuestionInfo leaves the date null and Required false.
            return new QuestionModel(question.QuestionGroupId, question.QuestionId, question.QuestionGroupType)
            {
                Type = question.Type,
                Label = question.Label,
                QuestionInputInfo = question.QuestionInputInfo,
                ShouldShow = true,
                DateTimeAnswerValue = question?.QuestionInputInfo?.DateQuestionInfo?.DefaultValue,
                Required = question?.QuestionInputInfo?.DateQuestionInfo?.Required ?? false
            };
        }

        private static QuestionModel CreateNewChildFreeformField(ProductQuestionInfo question, SelectQuestionOption parentAnswer)
        {
            // The option's answer id goes in as the extra constructor argument, and the option's
            // free-text settings fill the model. The model starts hidden, and QuestionInputInfo is
            // left unset.
            return new QuestionModel(question.QuestionGroupId, question.QuestionId, question.QuestionGroupType, parentAnswer.AnswerId)
            {
                Type = ProductQuestionType.FreeformText,
                Label = parentAnswer.DisplayText,
                Required = parentAnswer.FreeFormIsMandatory,
                TextAnswerValue = parentAnswer.FreeFormDefaultValue,
                MaxCharacters = parentAnswer.FreeFormMaxCharacters,
                ShouldShow = false,
            };
        }
    }
}
