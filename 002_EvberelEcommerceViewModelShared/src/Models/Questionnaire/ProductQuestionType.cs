using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire
{
    /// <summary>
    /// FreeformText is 0 and DateTime is 3, by declaration order. The question components name the
    /// same four types Text, Select (or SingleSelect), MultipleSelect and Date.
    /// </summary>
    public enum ProductQuestionType
    {
        FreeformText,
        DropdownSelect,
        MultiSelect,
        DateTime,
        Text = FreeformText,
        Select = DropdownSelect,
        SingleSelect = DropdownSelect,
        MultipleSelect = MultiSelect,
        Date = DateTime
    }
}
