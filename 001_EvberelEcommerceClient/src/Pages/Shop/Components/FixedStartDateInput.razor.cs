/*
 * Edits a single start date that must fall between the MinDate and MaxDate parameters. Each time
 * parameters are set, a fresh model is built from them. When the date changes, a copy of that
 * model carrying the new date is checked, the error message is stored, the component re-renders,
 * and only then is the parent notified. The select and help texts are read once from bootstrap
 * state at initialization.
 */
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Evberel.Ecommerce.ViewModel.Shared.State;

namespace Evberel.Ecommerce.Client.Pages.Shop.Components;

public partial class FixedStartDateInput
{
    /// <summary>
    /// A record so that `with` can copy it with one property changed. The attribute names the two
    /// properties that bound StartDate.
    /// </summary>
    internal record StartDateInputModel
    {
        [DateWithinRange(nameof(MinDate), nameof(MaxDate))]
        public DateTime? StartDate { get; set; }

        public DateTime? MinDate { get; set; }
        public DateTime? MaxDate { get; set; }
    }

    [Inject]
    private IBootstrapState _bootstrapState { get; set; }

    [Inject]
    private IStringLocalizer<FixedStartDateInput> _localizer { get; set; }

    [Parameter]
    public bool ShowHelp { get; set; }

    [Parameter]
    public DateTime? StartDate { get; set; }

    [Parameter]
    public DateTime MinDate { get; set; }

    [Parameter]
    public DateTime MaxDate { get; set; }

    [Parameter]
    public EventCallback<DateTime?> OnStartDateChanged { get; set; }

    [Parameter]
    public bool IsProductCard { get; set; }

    private StartDateInputModel _model = new();
    private EditContext _editContext;
    private string _selectText;
    private string _helpText;
    private string _validationError;

    protected override void OnInitialized()
    {
        _editContext = new EditContext(_model);
        var bootstrapInfo = _bootstrapState.Bootstrap.GetItem();
        _selectText = bootstrapInfo.StartDateSettings.StartDateSelectText;
        _helpText = bootstrapInfo.StartDateSettings.StartDateHelpText;
        base.OnInitialized();
    }

    protected override Task OnParametersSetAsync()
    {
        // MinDate and MaxDate are non-nullable parameters, so here they are never null. If the
        // parent omits them, they arrive as DateTime.MinValue, which makes the null checks in
        // GetValidationError always pass through to the comparisons.
        _model = new StartDateInputModel
        {
            StartDate = StartDate, MinDate = MinDate, MaxDate = MaxDate
        };
        return base.OnParametersSetAsync();
    }

    public async Task HandleFixedStartDateChanged(DateTime? date)
    {
        // `with` changes only the copy's StartDate, so _model keeps the parameter value until the
        // parent passes a new one. StateHasChanged shows the message even if the parent does not
        // re-render.
        _validationError = GetValidationError(_model with { StartDate = date });
        StateHasChanged();
        await OnStartDateChanged.InvokeAsync(date);
    }

    /// <summary>
    /// Returns null for a cleared date or one in range. The comparisons are strict and include the
    /// time of day, so a date equal to MinDate or MaxDate passes. One tick past MaxDate gets the
    /// "later than" message.
    /// </summary>
    private string GetValidationError(StartDateInputModel model)
    {
        if (model.StartDate is not null)
        {
            if (model.MinDate is not null && model.StartDate < model.MinDate)
                return "Start Date cannot be earlier than " + model.MinDate.Value.ToShortDateString();
            if (model.MaxDate is not null && model.StartDate > model.MaxDate)
                return "Start Date cannot be later than " + model.MaxDate.Value.ToShortDateString();
        }

        return null;
    }
}
