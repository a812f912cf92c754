/*
 * Wraps a BaseInput and reads its Required, Icon, IconPosition and ValidateFor values to pick CSS
 * classes and decide whether to show a validation message. The cascading EditContext is consulted
 * only for that message check.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Evberel.Components.Client;

public partial class BaseInputWrapper<TValue> : ComponentBase
{
    [CascadingParameter]
    public EditContext? EditContext { get; set; } = null;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public BaseInput<TValue>? Parent { get; set; }

    /// <summary>
    /// Other names callers use for Parent; setting either sets Parent.
    /// </summary>
    [Parameter]
    public BaseInput<TValue>? Input { get => Parent; set => Parent = value; }

    [Parameter]
    public BaseInput<TValue>? BaseInput { get => Parent; set => Parent = value; }

    [Parameter]
    public bool HideValidationMessage { get; set; }

    [Parameter]
    public bool OnlyShowValidationMessageIfExists { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? LabelWrapperClass { get; set; }

    [Parameter]
    public string? LabelClass { get; set; }

    /// <summary>
    /// These members dereference Parent with !, so one of the three aliases must be set before
    /// rendering.
    /// </summary>
    private bool _isRequired => Parent!.Required!;
    private bool _hasIcon => !string.IsNullOrWhiteSpace(Parent!.Icon);
    
    private bool _isStart => Parent!.IconPosition == IconPosition.Start;

    /// <summary>
    /// No icon gives no class; with an icon, Start gives the start class, and any other position
    /// gives the end class.
    /// </summary>
    private string _fieldClass => _hasIcon
        ? _isStart
            ? "input__field--icon-start"
            : "input__field--icon-end"
        : "";

    /// <summary>
    /// Depends only on the position, not on whether an icon exists.
    /// </summary>
    private string _iconClass => _isStart 
        ? "input__field__icon--start" 
        : "input__field__icon--end";

    private bool ShouldRenderValidationMessage()
    {
        if (HideValidationMessage)
        {
            return false;
        }

        // When OnlyShowValidationMessageIfExists is set, the message shows only if ValidateFor is
        // set and EditContext holds at least one message for that field. EditContext must then be
        // present.
        return !OnlyShowValidationMessageIfExists || (Parent!.ValidateFor != null && EditContext!.GetValidationMessages(FieldIdentifier.Create(Parent!.ValidateFor)).Any());
    }
}
