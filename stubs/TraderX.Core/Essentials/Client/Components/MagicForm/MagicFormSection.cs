// Stand-in for the maker's framework (TraderX.Core): one titled group of a magic form's fields,
// named by [Display(GroupName = ...)] on the entity's properties.
namespace TraderX.Core.Essentials.Client.Components.MagicForm;

public class MagicFormSection
{
    public MagicFormSection(string title)
    {
        Title = title;
    }

    public string Title { get; }
}
