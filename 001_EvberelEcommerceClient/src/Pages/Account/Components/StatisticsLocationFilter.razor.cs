/*
 * Wraps a labelled Checkbox in its own EditForm so that a plain bool parameter can be bound both
 * ways. OnParametersSet copies Value into the nullable field of a private FormModel. The checkbox
 * binds to that field, and HandleValueChanged forwards non-null changes to the parent through
 * ValueChanged.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;

namespace Evberel.Ecommerce.Client.Pages.Account.Components
{
    public class StatisticsLocationFilter : ComponentBase
    {
        [Parameter]
        public string Name { get; set; }
        [Parameter]
        public Boolean Value { get; set; }

        [Parameter]
        public EventCallback<Boolean> ValueChanged { get; set; }

        [Parameter]
        public string CheckboxColor { get; set; }

        /// <summary>
        /// Form model owned by this component; its nullable Value matches the bool? type the
        /// Checkbox binds to.
        /// </summary>
        private FormModel _model = new();
        internal class FormModel
        {
            public Boolean? Value { get; set; }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", _model);
            // The EditContext is ignored; the fragment just returns BuildCheckbox as the form's
            // content.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildCheckbox));
            builder.CloseComponent();
        }

        private void BuildCheckbox(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Checkbox>(3);
            builder.AddAttribute(4, "Value", _model.Value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool?>(this, HandleValueChanged));
            builder.AddAttribute(6, "ValueExpression", (Expression<Func<bool?>>)(() => _model.Value));
            builder.AddAttribute(7, "ValidateFor", (Expression<Func<bool?>>)(() => _model.Value));
            builder.AddAttribute(8, "BackgroundColor", CheckboxColor);
            builder.AddAttribute(9, "HideValidationMessage", true);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(11, Name)));
            builder.CloseComponent();
        }

        protected override void OnParametersSet()
        {
            // The parent's Value overwrites the model on each parameter update, so unless the
            // parent stores what ValueChanged sends, its next render resets the checkbox.
            _model.Value = Value;
            base.OnParametersSet();
        }

        private async void HandleValueChanged(bool? value)
        {
            // A null from the checkbox is dropped, so the parent only ever receives true or false.
            if (value.HasValue)
            {
                await ValueChanged.InvokeAsync(value.Value);
            }
        }
    }
}
