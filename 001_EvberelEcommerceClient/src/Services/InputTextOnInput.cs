/*
 * Blazor text input that writes its bound value on every oninput event rather than on change, and
 * can be rendered disabled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Evberel.Ecommerce.Client.Services
{
    public class InputTextOnInput : InputText
    {
        [Parameter]
       public bool Disabled { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "input");
            // Splatted attributes are added first, so the class, value and disabled attributes
            // written after them take precedence.
            builder.AddMultipleAttributes(1, AdditionalAttributes);
            builder.AddAttribute(2, "class", CssClass);
            builder.AddAttribute(3, "value", CurrentValue);
            builder.AddAttribute(4, "disabled", this.Disabled);
            // The binder sets CurrentValueAsString, which lets InputText parse the text and notify
            // the edit context on each keystroke.
            builder.AddAttribute<ChangeEventArgs>(5, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, EventCallback.Factory.CreateBinder(this, value => CurrentValueAsString = value, CurrentValueAsString)));
            builder.CloseElement();
        }
    }
}
