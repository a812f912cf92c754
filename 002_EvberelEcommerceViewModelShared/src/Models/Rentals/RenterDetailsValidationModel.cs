/*
 * Turns renter detail settings and any existing answers into a form model whose rules follow those
 * settings. The settings constructor sets one Mandatory flag for each answer, and RequiredIf on
 * each answer reads its flag by name during validation. An answer therefore fails only when its
 * flag is true and the answer is null.
 */
using Evberel.Core.Constants;
using Evberel.Core.Validation;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest.Settings;

namespace Evberel.Ecommerce.ViewModel.Shared.Models.Rentals;

/// <summary>
/// Form model for renter details. Each answer is required only while its Mandatory flag is set,
/// which follows the Required visibility in the renter detail settings.
/// </summary>
public class RenterDetailsValidationModel
{
    /// <summary>
    /// Leaves every Mandatory flag false, so no answer is required until the flags are set.
    /// </summary>
    public RenterDetailsValidationModel()
    {
    }

    public RenterDetailsValidationModel(RenterDetailSettings settings, RenterDetails renterDetails)
    {
        // Only a Required visibility makes an answer mandatory. Null settings make every
        // comparison false, so nothing is required.
        HeightMandatory = settings?.CaptureRenterHeight == FieldVisibility.Required;
        WeightMandatory = settings?.CaptureRenterWeight == FieldVisibility.Required;
        AbilityMandatory = settings?.CaptureRenterAbility == FieldVisibility.Required;
        StyleMandatory = settings?.CaptureRenterStyle == FieldVisibility.Required;
        AgeRangeMandatory = settings?.CaptureRenterAgeRange == FieldVisibility.Required;
        BootSizeMandatory = settings?.CaptureRenterBootSize == FieldVisibility.Required;

        // Null renter details leave every answer null, which fails validation only for the answers
        // whose flag is set.
        HeightId = renterDetails?.HeightId;
        WeightId = renterDetails?.WeightId;
        AbilityId = renterDetails?.AbilityId;
        StyleId = renterDetails?.StyleId;
        AgeId = renterDetails?.AgeId;
        BootSizeId = renterDetails?.BootSizeId;
    }

    /// <summary>
    /// For example, with HeightMandatory true and HeightId null, validation reports "A Height is
    /// required."; with the flag false, a null HeightId passes.
    /// </summary>
    [RequiredIf(nameof(HeightMandatory), true, ErrorMessage = "A Height is required.")]
    public int? HeightId { get; set; }

    [RequiredIf(nameof(WeightMandatory), true, ErrorMessage = "A Weight is required.")]
    public int? WeightId { get; set; }

    [RequiredIf(nameof(AbilityMandatory), true, ErrorMessage = "An Ability is required.")]
    public int? AbilityId { get; set; }

    [RequiredIf(nameof(StyleMandatory), true, ErrorMessage = "A Style is required.")]
    public int? StyleId { get; set; }

    [RequiredIf(nameof(AgeRangeMandatory), true, ErrorMessage = "An Age Range is required.")]
    public int? AgeId { get; set; }

    [RequiredIf(nameof(BootSizeMandatory), true, ErrorMessage = "A Boot Size is required.")]
    public int? BootSizeId { get; set; }

    /// <summary>
    /// These flags are public properties so that RequiredIf can find them on the instance through
    /// the names given by nameof.
    /// </summary>
    public bool HeightMandatory { get; set; }
    public bool WeightMandatory { get; set; }
    public bool AbilityMandatory { get; set; }
    public bool StyleMandatory { get; set; }
    public bool AgeRangeMandatory { get; set; }
    public bool BootSizeMandatory { get; set; }
}
