using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Xunit;

namespace Evberel.Tests;

public class QuestionnaireValidationTests
{
    private static QuestionModel Question(ProductQuestionType type, bool required = true) =>
        new(1, 1, 0) { Type = type, Required = required };

    [Fact]
    public void A_required_question_without_an_answer_of_its_type_fails()
    {
        var text = Question(ProductQuestionType.FreeformText);
        text.TextAnswerValue = "  ";
        var dropdown = Question(ProductQuestionType.DropdownSelect);
        var multi = Question(ProductQuestionType.MultiSelect);
        var date = Question(ProductQuestionType.DateTime);

        foreach (var question in new[] { text, dropdown, multi, date })
        {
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
        Assert.Empty(Question(ProductQuestionType.DropdownSelect, required: false).ValidateQuestion().Errors);
    }

    [Fact]
    public void Free_text_longer_than_its_limit_fails()
    {
        var question = Question(ProductQuestionType.FreeformText, required: false);
        question.MaxCharacters = 5;
        question.TextAnswerValue = "123456";

        Assert.Equal(new[] { "Answer must be within 5 characters" }, question.ValidateQuestion().Errors);

        question.TextAnswerValue = "12345";
        Assert.Empty(question.ValidateQuestion().Errors);
    }
}
