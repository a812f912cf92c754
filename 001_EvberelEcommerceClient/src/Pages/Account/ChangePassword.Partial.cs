/*
 * Sends the user to the change-password journey as soon as this page first renders, so the page
 * itself never shows content. The journey URL comes from the helper service, with the profile page
 * as the return address.
 */
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.Client.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;


namespace Evberel.Ecommerce.Client.Pages.Account
{
    [Route("/account/change-password")]
    [Layout(typeof(AuthLayout))]
    public partial class ChangePassword : ComponentBase
    {
        [Inject] private IStringLocalizer<Evberel.Ecommerce.Client.Pages.Account.ChangePassword> _localizer { get; set; } = default!;
        [Inject] private IAzureADB2CHelperService _b2cHelperService { get; set; } = default!;
        [Inject] private NavigationManager _navigationManager { get; set; } = default!;
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // Redirecting only on the first render keeps later re-renders from starting the
            // journey again.
            if (firstRender)
                ContinueToChangePasswordJourney();
        }

        private void ContinueToChangePasswordJourney()
        {
            var returnUrl = _navigationManager.BaseUri + "/account/profile".TrimStart('/');
            _navigationManager.NavigateTo(_b2cHelperService.CreateChangePasswordUrl(returnUrl, "password_change"));
        }
    }

}
