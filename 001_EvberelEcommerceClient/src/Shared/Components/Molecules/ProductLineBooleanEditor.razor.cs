/*
 * Renders a two-state toggle inside its own edit form and reports the choice through the Selected
 * and SelectedChanged pair, so a parent can bind to it both ways. The parent's value is copied
 * into a private model that the form and toggle bind to, and a toggle change updates the parameter
 * and the model before it raises SelectedChanged.
 */
using Evberel.Components.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules
{
    public class ProductLineBooleanEditor : ComponentBase
    {
        [Parameter]
        public string TrueLabel { get; set; }
        [Parameter]
        public string FalseLabel { get; set; }
        [Parameter]
        public bool? Selected { get; set; }
        [Parameter]
        public EventCallback<bool?> SelectedChanged { get; set; }
        /// <summary>
        /// The EditForm needs a model object, and this one holds the value the toggle actually
        /// binds to, kept in step with Selected.
        /// </summary>
        private BooleanEditorModel _model = new BooleanEditorModel();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", _model);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<ToggleCheckbox>(3);
                formBuilder.AddAttribute(4, "Value", _model.Selected);
                // ValueExpression and ValidateFor both name _model.Selected, so the toggle's field
                // identifier belongs to the form's model.
                formBuilder.AddAttribute(5, "ValidateFor", (Expression<Func<bool?>>)(() => _model.Selected));
                formBuilder.AddAttribute(6, "ValueExpression", (Expression<Func<bool?>>)(() => _model.Selected));
                formBuilder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<bool?>(this, new Action<bool?>(HandleSelectedChanged)));
                formBuilder.AddAttribute(8, "LabelClass", "text-transform-none text-nowrap");
                formBuilder.AddAttribute(9, "HideValidationMessage", true);
                formBuilder.AddAttribute(10, "TrueContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(11, TrueLabel)));
                formBuilder.AddAttribute(12, "FalseContent", (RenderFragment)(labelBuilder => labelBuilder.AddContent(13, FalseLabel)));
                formBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            _model.Selected = Selected;
            base.OnInitialized();
        }
        protected override void OnParametersSet()
        {
            // The model is overwritten only when the parent's value differs; for example, a parent
            // passing true while the model holds null sets it to true.
            if (_model.Selected != Selected)
            {
                _model.Selected = Selected;
            }
            base.OnParametersSet();
        }
        private void HandleSelectedChanged(bool? response = false)
        {
            // The parameter and the model are set before the callback, so the parent receives the
            // value that is now rendered.
            Selected = response;
            _model.Selected = Selected;
            SelectedChanged.InvokeAsync(Selected);
        }
        public class BooleanEditorModel
        {
            public bool? Selected { get; set; }
        }
    }
}
