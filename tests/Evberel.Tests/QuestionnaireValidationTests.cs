/*
 * Checks the questionnaire rules on single QuestionModel instances through ValidateQuestion and
 * HasValue. It also checks a whole product questionnaire mapped from ProductQuestionInfo through
 * MapToQuestionModels and validated as a set. Error texts are compared exactly, so a changed
 * message fails these tests.
 */
using Evberel;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Xunit;

namespace Evberel.Tests;

public class QuestionnaireValidationTests
{
    /// <summary>
    /// Builds a question of the given type that is required unless the caller says otherwise.
    /// </summary>
    private static QuestionModel Question(ProductQuestionType type, bool required = true) =>
        new(1, 1, 0) { Type = type, Required = required };

    [Fact]
    public void A_required_question_without_an_answer_of_its_type_fails()
    {
        var text = Question(ProductQuestionType.FreeformText);
        // Text made only of spaces must count as no answer.
        text.TextAnswerValue = "  ";
        var dropdown = Question(ProductQuestionType.DropdownSelect);
        var multi = Question(ProductQuestionType.MultiSelect);
        var date = Question(ProductQuestionType.DateTime);

        foreach (var question in new[] { text, dropdown, multi, date })
        {
            // Each unanswered required type gives exactly one error, "This field is required.".
            Assert.Equal(new[] { "This field is required." }, question.ValidateQuestion().Errors);
            Assert.False(question.HasValue());
        }
    }

    [Fact]
    public void A_required_question_with_an_answer_passes()
    {
        var dropdown = Question(ProductQuestionType.DropdownSelect);
        dropdown.DropdownSelectedAnswerId = 4;
        var multi = Question(ProductQuestionType.MultiSelect);
        multi.MultiSelectAnswerIds = new[] { 1, 2 };
        var date = Question(ProductQuestionType.DateTime);
        // Any set date counts as an answer.
        date.DateTimeAnswerValue = new DateTime(2026, 1, 1);

        foreach (var question in new[] { dropdown, multi, date })
        {
            Assert.Empty(question.ValidateQuestion().Errors);
            Assert.True(question.HasValue());
        }
    }

    [Fact]
    public void An_optional_question_may_stay_empty()
    {
        // An unanswered question that is not required gives no errors.
        Assert.Empty(Question(ProductQuestionType.DropdownSelect, required: false).ValidateQuestion().Errors);
    }

    [Fact]
    public void Free_text_longer_than_its_limit_fails()
    {
        var question = Question(ProductQuestionType.FreeformText, required: false);
        // With a limit of 5, six characters fail and exactly five pass, so the limit itself is
        // allowed.
        question.MaxCharacters = 5;
        question.TextAnswerValue = "123456";

        Assert.Equal(new[] { "Answer must be within 5 characters" }, question.ValidateQuestion().Errors);

        question.TextAnswerValue = "12345";
        Assert.Empty(question.ValidateQuestion().Errors);
    }

    [Fact]
    public void A_product_questionnaire_passes_once_its_required_text_and_choice_are_answered()
    {
        var questions = new List<ProductQuestionInfo>
        {
            new()
            {
                QuestionId = 1, Type = ProductQuestionType.FreeformText,
                QuestionInputInfo = { TextQuestionInfos = { new TextQuestionInfo { AnswerId = 11, QuestionText = "Phone", Required = true } } }
            },
            new()
            {
                QuestionId = 2, Type = ProductQuestionType.DropdownSelect, Label = "Been here before?",
                QuestionInputInfo = { SelectQuestionInfo = new SelectQuestionInfo { Required = true, Options = { new() { AnswerId = 21 }, new() { AnswerId = 22 } } } }
            }
        };
        // The Single calls below need exactly one model per QuestionId.
        var models = questions.MapToQuestionModels();

        // Item1 is the validity flag; it is false while either required answer is missing.
        Assert.False(models.Validate().Item1);

        models.Single(m => m.QuestionId == 1).TextAnswerValue = "021 555 0199";
        models.Single(m => m.QuestionId == 2).DropdownSelectedAnswerId = 22;
        // The second tuple item holds one answer per question, which the checks below read.
        var (valid, answers, _) = models.Validate();

        Assert.True(valid);
        // TextValues is keyed by the text input's AnswerId, 11 here.
        Assert.Equal("021 555 0199", answers.Single(a => a.QuestionId == 1).TextValues[11]);
        // The dropdown answer carries the chosen option's AnswerId, 22, not its position in the
        // options.
        Assert.Equal(22, answers.Single(a => a.QuestionId == 2).DropdownSelectedValue);
    }
}
