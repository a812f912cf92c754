/*
 * Wraps a culture-aware date input in an EditForm so a required start date can be picked between
 * MinDate and MaxDate. The parent owns the value. OnParametersSet copies StartDate into a small
 * model each time parameters arrive, and user picks go back out through OnStartDateChanged without
 * touching the model. The label and Markdown help text come from the bootstrap start date
 * settings, read once at initialisation.
 */
using Evberel.Components.Client;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Markdig;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public class StartDateInput : ComponentBase
{
    [Parameter] public bool ShowHelp { get; set; }
    [Parameter] public DateTime? StartDate { get; set; }
    [Parameter] public DateTime MinDate { get; set; }
    [Parameter] public DateTime MaxDate { get; set; }
    [Parameter] public EventCallback<DateTime?> OnStartDateChanged { get; set; }
    [Parameter] public bool IsProductCard { get; set; }
    [Inject] private IBootstrapState _bootstrapState { get; set; } = null!;
    [Inject] private IStringLocalizer<StartDateInput> _localizer { get; set; } = null!;
    private StartDateInputModel _model = new();
    private EditContext _editContext = null!;
    public string? _selectText;
    public string? _helpText;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "start-date-input " + (IsProductCard ? "product-card" : ""));
        builder.OpenComponent<EditForm>(2);
        builder.AddAttribute(3, "EditContext", _editContext);
        // The form content ignores the EditContext argument and reuses BuildFormContent as the
        // fragment.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // One expression serves as both ValueExpression and ValidateFor, so validation messages
        // attach to the model's StartDate field.
        Expression<Func<DateTime?>> startDateExpression = () => _model.StartDate;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex gap-2 w-100 justify-content-between");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "input--border d-flex w-100");
        builder.OpenComponent<DateInputCulture>(4);
        builder.AddAttribute(5, "BaseInputWrapperClass", "flex-grow-1");
        builder.AddAttribute(6, "Value", _model.StartDate);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, HandleFixedStartDateChanged));
        builder.AddAttribute(8, "ValueExpression", startDateExpression);
        // Only a null select text falls back to the localized "Start Date" label.
        builder.AddAttribute(9, "DisplayName", _selectText ?? (string)_localizer["Start Date"]);
        builder.AddAttribute(10, "Required", true);
        builder.AddAttribute(11, "ValidateFor", startDateExpression);
        builder.AddAttribute(12, "MaxDate", (DateTime?)MaxDate);
        builder.AddAttribute(13, "MinDate", (DateTime?)MinDate);
        builder.CloseComponent();
        builder.CloseElement();

        // The help button needs both ShowHelp and non-blank help text; the text is converted from
        // Markdown to HTML on every render.
        if (!string.IsNullOrWhiteSpace(_helpText) && ShowHelp)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "text-nowrap align-self-center");
            builder.OpenComponent<InfoButton>(16);
            builder.AddAttribute(17, "ButtonText", (string)_localizer["Need help?"]);
            builder.AddAttribute(18, "Content", Markdown.ToHtml(_helpText));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        // The EditContext must exist before the first render, because BuildRenderTree hands it to
        // the EditForm; OnInitialized runs before that render.
        _editContext = new EditContext(_model);
        var bootstrap = _bootstrapState.Bootstrap.GetItem();
        _selectText = bootstrap.StartDateSettings.StartDateSelectText;
        _helpText = bootstrap.StartDateSettings.StartDateHelpText;

        base.OnInitialized();
    }

    /// <summary>
    /// The new date is only forwarded; the shown value changes once the parent passes it back as
    /// StartDate.
    /// </summary>
    public async Task HandleFixedStartDateChanged(DateTime? date)
    {
        await OnStartDateChanged.InvokeAsync(date);
    }

    protected override void OnParametersSet()
    {
        // Runs on every parameter update, so the parent's StartDate always overwrites the model.
        _model.StartDate = StartDate;
    }

    internal class StartDateInputModel
    {
        public DateTime? StartDate { get; set; }
    }
}
