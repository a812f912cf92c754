/*
 * Checks the conditional validation attributes by running a small nested model through the
 * DataAnnotations validator and comparing the error messages it returns. Most properties are
 * paired with a boolean switch that turns their rule on. The Errors helper flattens the validation
 * results to plain strings, so each test can assert exact texts. The last test goes through
 * ModelValidator instead, which reports only pass or fail.
 */
using System.ComponentModel.DataAnnotations;
using Evberel.Core.Validation;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire;
using Xunit;

namespace Evberel.Tests;

public class ValidationAttributeTests
{
    /// <summary>
    /// Each conditional attribute refers to its switch with nameof, so renaming a switch property
    /// keeps the attributes in step.
    /// </summary>
    private class Contact
    {
        public bool EmailMandatory { get; set; }

        [RequiredIf(nameof(EmailMandatory), true, ErrorMessage = "An Email is required.")]
        public string Email { get; set; }

        public bool PasswordRules { get; set; }

        [MinLengthIf(nameof(PasswordRules), true, 8)]
        public string Password { get; set; }

        public bool TermsMandatory { get; set; }

        /// <summary>
        /// The arguments are the switch, the switch value that activates the rule, the value
        /// TermsAccepted must hold, and the name of the property whose text becomes the error
        /// message.
        /// </summary>
        [RequiredIfAndMatchValue(nameof(TermsMandatory), true, true, nameof(TermsMessage))]
        public bool? TermsAccepted { get; set; }

        public string TermsMessage { get; set; }

        [Date(ErrorMessage = "Date of Birth must be in the past.")]
        public DateTime? DateOfBirth { get; set; }
    }

    private static List<string> Errors(Contact contact)
    {
        var results = new List<ValidationResult>();
        // validateAllProperties must be true, because otherwise the validator checks only
        // [Required] attributes and skips custom attributes like these.
        Validator.TryValidateObject(contact, new ValidationContext(contact), results, validateAllProperties: true);
        return results.Select(r => r.ErrorMessage).ToList();
    }

    [Fact]
    public void RequiredIf_asks_for_a_value_only_while_its_condition_holds()
    {
        Assert.Empty(Errors(new Contact { EmailMandatory = false }));
        // An Email holding only whitespace still counts as missing.
        Assert.Equal(new[] { "An Email is required." }, Errors(new Contact { EmailMandatory = true, Email = " " }));
        Assert.Empty(Errors(new Contact { EmailMandatory = true, Email = "a@b.c" }));
    }

    [Fact]
    public void MinLengthIf_measures_only_while_its_condition_holds()
    {
        Assert.Empty(Errors(new Contact { Password = "short" }));
        Assert.Single(Errors(new Contact { PasswordRules = true, Password = "short" }));
        Assert.Empty(Errors(new Contact { PasswordRules = true, Password = "long enough" }));
        // A null Password passes even with the rules on, so the minimum length applies only when a
        // value is present.
        Assert.Empty(Errors(new Contact { PasswordRules = true }));
    }

    [Fact]
    public void RequiredIfAndMatchValue_needs_the_exact_value_and_takes_its_message_from_the_model()
    {
        Assert.Empty(Errors(new Contact { TermsAccepted = false }));
        Assert.Equal(new[] { "Please accept" }, Errors(new Contact { TermsMandatory = true, TermsAccepted = false, TermsMessage = "Please accept" }));
        // When TermsAccepted is null, the default required message is returned instead of
        // TermsMessage.
        Assert.Equal(new[] { "The TermsAccepted field is required." }, Errors(new Contact { TermsMandatory = true }));
        Assert.Empty(Errors(new Contact { TermsMandatory = true, TermsAccepted = true }));
    }

    [Fact]
    public void Date_refuses_a_day_after_today()
    {
        // Today and an unset date both pass; only a date from tomorrow onward fails.
        Assert.Empty(Errors(new Contact { DateOfBirth = DateTime.Today }));
        Assert.Empty(Errors(new Contact()));
        Assert.Equal(new[] { "Date of Birth must be in the past." }, Errors(new Contact { DateOfBirth = DateTime.Today.AddDays(1) }));
    }

    [Fact]
    public void ModelValidator_applies_the_attributes_and_the_question_rules()
    {
        Assert.False(ModelValidator.ValidateModel(new Contact { EmailMandatory = true }));
        Assert.True(ModelValidator.ValidateModel(new Contact { EmailMandatory = true, Email = "a@b.c" }));
        Assert.False(ModelValidator.ValidateModel(new QuestionModel(1, 1, 0) { Type = ProductQuestionType.DropdownSelect, Required = true }));
    }
}
