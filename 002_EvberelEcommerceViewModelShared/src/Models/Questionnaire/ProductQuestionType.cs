using System;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Questionnaire
{
    /// <summary>
    /// FreeformText is 0 and DateTime is 3, by declaration order.
    /// </summary>
    public enum ProductQuestionType
    {
        FreeformText,
        DropdownSelect,
        MultiSelect,
        DateTime
    }
}
