/*
 * Collects how a waiver should be sent and returns that choice through a cascaded modal instance.
 * Initialization copies the waiver and guest ids into a validation model and picks a default send
 * mode. The selection and email handlers keep the model's Valid flag current. Confirm reads that
 * flag and either shows an error banner or closes the modal with a SendGuestWaiverEmailRequest
 * built from the model, which is the only state the handlers share.
 */
using Evberel.Components.Client;
using Evberel.Components.Shared;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout;
using Evberel.Ecommerce.ViewModel.Shared.Models.Checkout.ValidationModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace Evberel.Ecommerce.Client.Pages.Account.Components
{
    public partial class WaiverSendModal
    {
        private GuestWaiverEmailValidationModel _guestWaiverEmailValidationModel { get; set; } = new GuestWaiverEmailValidationModel();
        private EditContext _editContext;
        private EditForm _editForm;
        private string _radioButtonName;

        [CascadingParameter]
        public ModalInstance Instance { get; set; }

        [Parameter]
        public int WaiverId { get; set; }

        [Parameter]
        public int WaiverSubjectGuestId { get; set; }

        [Parameter]
        public string MaskedWaiverSubjectEmail { get; set; }

        [Inject]
        private IEvberelBannerService _bannerService { get; set; }

        [Inject]
        private IStringLocalizer<WaiverSendModal> _localizer { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Including the waiver id gives each waiver its own radio group name, e.g. waiver 12
            // yields "WaiverSendMode-12".
            _radioButtonName = $"WaiverSendMode-{this.WaiverId}";
            _guestWaiverEmailValidationModel.WaiverId = WaiverId;
            _guestWaiverEmailValidationModel.GuestId = WaiverSubjectGuestId;
            // With no masked guest email there is no guest address to send to, so the default
            // falls back to SendToMe.
            _guestWaiverEmailValidationModel.WaiverSendMode = string.IsNullOrEmpty(MaskedWaiverSubjectEmail) ? ViewModel.Shared.Models.Waivers.WaiverSendMode.SendToMe : ViewModel.Shared.Models.Waivers.WaiverSendMode.SendToGuest;
            // The context wraps the same model instance that the handlers below write to.
            _editContext = new EditContext(_guestWaiverEmailValidationModel);
            await base.OnInitializedAsync();
        }

        private async void HandleSelectionChanged(ViewModel.Shared.Models.Waivers.WaiverSendMode sendMode)
        {
            _guestWaiverEmailValidationModel.WaiverSendMode = sendMode;
            if (sendMode != ViewModel.Shared.Models.Waivers.WaiverSendMode.EmailAnother)  //if user changed the selection to anything than "Send to another email address"  just looking at other two options with valid email addresses so no form validations need to be done
            {
                //reset valid as true as no validations required
                _guestWaiverEmailValidationModel.Valid = true;
            }
            else
            {
                //if user changed the selction to "Send to another email address" then user has to provide valid email address so we need to validate the form
                _guestWaiverEmailValidationModel.Valid = _editForm?.EditContext?.Validate() ?? false;
            }
        }

        private async void HandleEmailChanged(string email)
        {
            _guestWaiverEmailValidationModel.WaiverEmail = email;
            // Each email edit revalidates the whole form and overwrites Valid; a missing form also
            // leaves it false.
            _guestWaiverEmailValidationModel.Valid = _editForm?.EditContext?.Validate() ?? false;
        }

        private async void Confirm()
        {
            // Valid changes only in the two handlers, so Confirm relies on their last result and
            // does not revalidate.
            if (!_guestWaiverEmailValidationModel.Valid)
            {
                _bannerService.Open(_localizer["Please enter required fields"], BannerVariant.Error);
                return;
            }
            // Closing hands the request back as the modal result; WaiverEmail is copied whatever
            // the chosen send mode.
            this.Instance.Close(new SendGuestWaiverEmailRequest
            {
                WaiverId = _guestWaiverEmailValidationModel.WaiverId,
                GuestId = _guestWaiverEmailValidationModel.GuestId,
                WaiverSendMode = _guestWaiverEmailValidationModel.WaiverSendMode,
                WaiverEmail = _guestWaiverEmailValidationModel.WaiverEmail
            });
        }
    }
}
