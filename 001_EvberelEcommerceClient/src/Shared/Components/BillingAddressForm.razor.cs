/*
 * Binds a guest billing address to an edit context and builds the form's country list. Every field
 * change validates the whole model, and the parent hears of the new address only when that
 * validation passes. Validate lets a parent check the form on demand, and Dispose drops the
 * field-change handler added during initialization.
 */
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.State;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Shared.Components
{
    public partial class BillingAddressForm : IDisposable
    {

        [Inject] private IBootstrapState _boostrap { get; set; }
        [Inject] private IStringLocalizer<BillingAddressForm> _localizer { get; set; }
        [Parameter] public GuestBillingAddressInfo BillingAddress { get; set; } = default!;
        [Parameter] public EventCallback<GuestBillingAddressInfo> BillingAddressChanged { get; set; }

        private IList<ViewModel.Shared.Models.Afterpay.Country> _countries;
        private EditContext _editContext;

        protected override async Task OnInitializedAsync()
        {
            _editContext = new EditContext(BillingAddress);
            _editContext.OnFieldChanged += OnBillingAddressUpdated;

            var bootstrap = _boostrap.Bootstrap.GetItem();
            // The three named countries, matched case-insensitively, come first in descending name
            // order: United States, New Zealand, Australia.
            var popularCountries = bootstrap?.Countries
                .Where(w => w.Name.ToLower() == "united states" || w.Name.ToLower() == "australia" || w.Name.ToLower() == "new zealand").OrderByDescending(o => o.Name).ToList() ?? new List<ViewModel.Shared.Models.Afterpay.Country>();

            // Union keeps first occurrences, so those three stay on top and are left out of the
            // alphabetical list that follows; without bootstrap data the list is empty.
            _countries = popularCountries.Union(bootstrap?.Countries.OrderBy(s => s.Name) ?? Enumerable.Empty<ViewModel.Shared.Models.Afterpay.Country>()).ToList();
        }
        private void OnBillingAddressUpdated(object sender, FieldChangedEventArgs args)
        {
            if (_editContext.Validate())
                BillingAddressChanged.InvokeAsync(BillingAddress);
        }

        public bool Validate()
        {
            // Before initialization there is no edit context, so this reports invalid.
            return (_editContext?.Validate() ?? false);
        }
        private bool IsUnitedStates()
        {
            return string.Equals("united states", BillingAddress.Country, System.StringComparison.CurrentCultureIgnoreCase);
        }
        public void Dispose()
        {
            _editContext.OnFieldChanged -= OnBillingAddressUpdated;
        }
    }
}
