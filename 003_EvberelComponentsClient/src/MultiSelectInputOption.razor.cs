/*
 * Renders an option element that holds a Checkbox. The checkbox is ticked when Value is contained
 * in the list held by the cascaded Parent. The private _checkboxValue property links the checkbox
 * to that list. With no parent, or a null list, the option reads as unselected.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Components.Client;
public class MultiSelectInputOption<TValue> : ComponentBase
{
    [CascadingParameter]
    private SelectInput<List<TValue>> Parent { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    private TValue _value;
    [Parameter]
    public TValue Value
    {
        get
        {
            return _value;
        }
        set
        {
            if (!EqualityComparer<TValue>.Default.Equals(_value, value))
            {
                _checkboxValue = !_checkboxValue;
                _value = value;
            }
        }
    }

    /// <summary>
    /// Reading this property reports whether the value is in the list. Writing ignores the assigned
    /// bool and toggles membership: the value is removed if present and added otherwise. Writes do
    /// nothing when there is no parent or list.
    /// </summary>
    private bool? _checkboxValue
    {
        get
        {
            return IsSelected();
        }
        set
        {
            if (IsSelected())
            {
                Parent?.Value?.Remove(_value);
            }
            else
            {
                Parent?.Value?.Add(_value);
            }
        }
    }
    private bool IsSelected() => Parent?.Value?.Contains(_value) ?? false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "option");
        builder.AddAttribute(1, "value", (object)_value);
        builder.OpenComponent<Checkbox>(2);
        // The value is cast to bool? so it matches the checkbox's nullable value type.
        builder.AddAttribute(3, "Value", (object)(bool?)IsSelected());
        // Both expressions name _checkboxValue, so the checkbox's validation and value expression
        // point at this component's membership property.
        builder.AddAttribute(4, "ValidateFor", (Expression<Func<bool?>>)(() => _checkboxValue));
        builder.AddAttribute(5, "ValueExpression", (Expression<Func<bool?>>)(() => _checkboxValue));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(checkboxBuilder => checkboxBuilder.AddContent(7, ChildContent)));
        builder.CloseComponent();
        builder.CloseElement();
    }
}
