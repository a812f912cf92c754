/*
 * Renders a labelled two-state checkbox fully controlled by its parent. The box shows IsChecked,
 * and each change is only reported through OnChange, so the parent must feed the new value back
 * for the box to stay in step.
 */
using Evberel.Components.Client.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Evberel.Components.Client
{
    public class BoundCheckbox : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool IsChecked { get; set; }

        [Parameter]
        public EventCallback<bool> OnChange { get; set; }

        [Parameter]
        public bool Disabled { get; set; } = false;

        [Parameter]
        public string LabelClass { get; set; }
        private string _class => Disabled ? "checkbox--disabled" : "";


        /// <summary>
        /// The setter keeps no state; assigning it only invokes OnChange. The getter keeps
        /// returning IsChecked until the parent updates it.
        /// </summary>
        private bool _isChecked {
            get => IsChecked;
            set
            {
                OnChange.InvokeAsync(value);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", $"checkbox {_class}");

            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "disabled", Disabled);
            // Stops the click from bubbling to the click handlers of enclosing elements, while the
            // change event still fires.
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            builder.AddAttribute(6, "class", "checkbox__box");
            builder.AddAttribute(7, "checked", BindConverter.FormatValue(_isChecked));
            builder.AddAttribute(8, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => _isChecked = value, _isChecked));
            // Marks checked as the attribute the browser updates itself, so the binder and the
            // renderer's diff stay in step with the DOM.
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();

            builder.AddMarkupContent(9, "\r\n    ");

            builder.OpenComponent<Text>(10);
            builder.AddAttribute(11, "Typography", Typography.Label2);
            builder.AddAttribute(12, "Class", LabelClass);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(14, ChildContent)));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
