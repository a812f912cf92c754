/*
 * A Blazor donation card that seeds an editable amount on initialization and reports the chosen
 * amount to its parent through DonationAdded. UpdateDonation validates the form when it exists,
 * rejects negative amounts with a localized error banner, and otherwise sends a single-quantity
 * extra carrying ExtraId. ClearDonation zeroes the amount and submits it through the same path.
 */
using System;
using Microsoft.AspNetCore.Components;
using System.Collections.Concurrent;
using Microsoft.Extensions.Localization;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Models.EProduct;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Evberel.Components.Shared;
using Evberel.Components.Client;
using Evberel.Ecommerce.Client.Shared.Models;

namespace Evberel.Ecommerce.Client.Shared.Components.Molecules;

public partial class AddOnDonationCard
{
    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Description { get; set; }

    [Parameter]
    public string MoreInformation { get; set; } = " ";

    [Parameter]
    public decimal Donation { get; set; } = 0.00m;

    [Parameter]
    public decimal DefaultDonation { get; set; } = 0.0m;

    [Parameter]
    public EProductExtraType ExtraType { get; set; }

    [Parameter]
    public int ExtraId { get; set; }

    [Parameter]
    public EventCallback<EProductExtra> DonationAdded { get; set; }

    [Parameter]
    public bool IsDonationSubmitted { get; set; }

    [Inject]
    private IEvberelBannerService _bannerService { get; set; }
    [Inject]
    private IStringLocalizer<AddOnDonationCard> _localizer { get; set; }

    private BootstrapEditForm _freeformAmountForm;
    private decimal _freeformAmount { get; set; }
    
    /// <summary>
    /// True whenever a donation was passed in, including a negative one.
    /// </summary>
    private bool _isUpdate => Donation != 0.0m;

    protected override async Task OnInitializedAsync()
    {
        // A donation of 0 falls back to the default: Donation 0 with DefaultDonation 10 starts the
        // field at 10.
        if (Donation > 0.0m)
        {
            _freeformAmount = Donation;
        }else
        {
            _freeformAmount = DefaultDonation;
        }

        await base.OnInitializedAsync();
    }

    private async Task UpdateDonation()
    {
        var errorMessage = _localizer["Invalid amount entered"];
        // The form reference is null until the form renders, so form validation is skipped then.
        if (_freeformAmountForm is not null)
        {
            if (!_freeformAmountForm.Validate(false))
            {
                _bannerService.Open(errorMessage, BannerVariant.Negative);
                return;
            }
        }
        // This check still runs when the form is missing or passes validation.
        if (_freeformAmount < 0m)
        {
            _bannerService.Open(errorMessage, BannerVariant.Negative);
            return;
        }
        await DonationAdded.InvokeAsync(new()
        {
            Quantity = 1,
            Amount = Math.Max(_freeformAmount, 0m),
            ExtraId = ExtraId
        });
    }

    private async Task ClearDonation()
    {
        // Submits an amount of 0.
        _freeformAmount = 0.0m;
        await UpdateDonation();
    }
}
