/*
 * Holds a checkout renter's height, weight, boot size, age, ability and style selections in a
 * local validation model and reports whether they are complete. On the first parameter set, or
 * when GuestId changes, the model is seeded from RenterDetails. Every parameter set then refreshes
 * which fields are mandatory from RenterDetailSettings and revalidates silently. Edits in the
 * EditContext trigger revalidation and raise OnStateChanged only when validity flips. The parent
 * can read IsSelectionComplete, or call Validate to get a RenterDetails copy of the selections.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Core.Validation;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;
using Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;
using Evberel.Core.Constants;
using Evberel.Ecommerce.Client.Shared.Components;

namespace Evberel.Ecommerce.Client.Pages.Checkout.Components;
public partial class CartGuestRenterDetails
{
    [Inject]
    private IEvberelBannerService _bannerService { get; set; } = null!;
    [Inject]
    private IStringLocalizer<CartGuestRenterDetails> _localizer { get; set; } = null!;

    [Parameter]
    public int? GuestId { get; set; }

    [Parameter] 
    public RenterDetails RenterDetails { get; set; } = null!;

    [Parameter]
    public EventCallback OnStateChanged { get; set; }

    [Parameter]
    [EditorRequired]
    public RenterDetailSettings RenterDetailSettings { get; set; } = new();

    [Parameter]
    public RentalAnswerOptions Options { get; set; } = new();

    private EditContext _editContext = null!;
    private RenterDetailsValidationModel _model = new();
    private EditForm _form = null!;
    private int _displayedFieldsCount;
    private int? _previousGuestId;
    private bool? _previousValidationState;
    private bool _dateRangeReadOnly;
    /// <summary>
    /// Boot size is left out of _displayedFieldsCount, so it is checked here on its own; the
    /// section shows when any of the six fields is not Hidden.
    /// </summary>
    private bool _shouldShowSection => _displayedFieldsCount > 0 || RenterDetailSettings.CaptureRenterBootSize != FieldVisibility.Hidden;
    private bool _firstOnParametersSet = true;

    protected override async Task OnInitializedAsync()
    {
        // The EditContext wraps the same _model instance that silent validation inspects.
        _editContext = new EditContext(_model);
        Validate(true);
        _editContext.OnFieldChanged += ValidateFields;
        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        SetDisplayedFieldsCount();

        // Selections are copied from RenterDetails only on the first call or after GuestId
        // changes, so later parameter updates for the same guest leave _model's values as they
        // are.
        if (ShouldUpdateModelFields())
        {
            _model.HeightId = RenterDetails?.HeightId;
            _model.WeightId = RenterDetails?.WeightId;
            _model.BootSizeId = RenterDetails?.BootSizeId;
            _model.AgeId = RenterDetails?.AgeId;
            _model.AbilityId = RenterDetails?.AbilityId;
            _model.StyleId = RenterDetails?.StyleId;
            // An age already on RenterDetails makes the age range read-only.
            _dateRangeReadOnly = RenterDetails?.AgeId != null;
        }

        // Recorded after ShouldUpdateModelFields has compared it, so the next call can detect a
        // guest switch.
        _previousGuestId = GuestId;

        // Mandatory flags are refreshed on every call, before the validation below, so the stored
        // state reflects the current settings.
        _model.HeightMandatory = RenterDetailSettings.CaptureRenterHeight == FieldVisibility.Required;
        _model.WeightMandatory = RenterDetailSettings.CaptureRenterWeight == FieldVisibility.Required;
        _model.AbilityMandatory = RenterDetailSettings.CaptureRenterAbility == FieldVisibility.Required;
        _model.BootSizeMandatory = RenterDetailSettings.CaptureRenterBootSize == FieldVisibility.Required;
        _model.AgeRangeMandatory = RenterDetailSettings.CaptureRenterAgeRange == FieldVisibility.Required;
        _model.StyleMandatory = RenterDetailSettings.CaptureRenterStyle == FieldVisibility.Required;

        var (isValid, _) = Validate(true);
        // Stored as the baseline that ValidateFields compares against; no OnStateChanged is raised
        // here.
        _previousValidationState = isValid;

        base.OnParametersSet();
    }

    private void ValidateFields(object? sender, FieldChangedEventArgs e)
    {
        var (isValid, _) = Validate(true);

        // Only a change in validity notifies the parent: going from incomplete to complete raises
        // it once, and further edits that stay complete do not. The callback is not awaited.
        if (_previousValidationState != isValid)
        {
            _previousValidationState = isValid;
            OnStateChanged.InvokeAsync();
        }
    }

    public bool IsSelectionComplete()
    {
        // A hidden section never blocks completion; otherwise a state never computed counts as
        // incomplete.
        return !_shouldShowSection || (_previousValidationState ?? false);
    }

    public (bool, RenterDetails?) Validate(bool silent = false)
    {
        // Before _form is assigned, it reports success with no details.
        if (_form is null)
        {
            return (true, null);
        }

        var hasErrors = false;
        RenterDetails? output = null;

        if (silent)
        {
            // Silent mode uses ModelValidator on _model rather than the form's EditContext.
            hasErrors = ModelValidator.ValidateModel(_model);
        }
        else
        {
            // Check if there are validation errors, output the model to be saved.
            hasErrors = _form.EditContext.Validate();
        }

        // EditContext.Validate returns true when no validation messages remain; in that case the
        // selections are copied out for saving.
        if (hasErrors)
        {
            output = new RenterDetails()
            {
                HeightId = _model.HeightId,
                WeightId = _model.WeightId,
                StyleId = _model.StyleId,
                AbilityId = _model.AbilityId,
                BootSizeId = _model.BootSizeId,
                AgeId = _model.AgeId
            };
        }
        else if (!silent)
        {
            // Only a non-silent check that fails shows the error banner.
            _bannerService.Open(new BannerRequest(_localizer["Please ensure you have entered all required renter information."], BannerVariant.Error, 3000));
        }


        return (hasErrors, output);
    }

    private string ColumnClassForDesktop()
    {
        var colClass = "col-sm-";
        // Two or four fields give col-sm-6, three or five give col-sm-4, and zero or one give
        // col-sm-12.
        if (_displayedFieldsCount == 2 || _displayedFieldsCount == 4)
        {
            colClass += "6";
        }
        else if (_displayedFieldsCount >= 3)
        {
            colClass += "4";
        }
        else
        {
            colClass += "12";
        }

        return colClass;
    }

    private void SetDisplayedFieldsCount()
    {
        // Counts five of the fields; boot size is excluded and handled by _shouldShowSection.
        _displayedFieldsCount = 0;
        if (RenterDetailSettings.CaptureRenterHeight != FieldVisibility.Hidden)
        {
            _displayedFieldsCount += 1;
        }

        if (RenterDetailSettings.CaptureRenterWeight != FieldVisibility.Hidden)
        {
            _displayedFieldsCount += 1;
        }

        if (RenterDetailSettings.CaptureRenterAbility != FieldVisibility.Hidden)
        {
            _displayedFieldsCount += 1;
        }

        if (RenterDetailSettings.CaptureRenterAgeRange != FieldVisibility.Hidden)
        {
            _displayedFieldsCount += 1;
        }

        if (RenterDetailSettings.CaptureRenterStyle != FieldVisibility.Hidden)
        {
            _displayedFieldsCount += 1;
        }
    }

    private bool ShouldUpdateModelFields()
    {
        // True on the very first call, which also clears the flag so later calls rely only on the
        // GuestId comparison.
        var output = _firstOnParametersSet;

        if (_firstOnParametersSet)
        {
            _firstOnParametersSet = false;
        }

        if (_previousGuestId != GuestId)
        {
            output = true;
        }

        return output;
    }
}
