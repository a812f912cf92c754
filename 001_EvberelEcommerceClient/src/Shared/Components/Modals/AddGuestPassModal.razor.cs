/*
 * Renders a modal that lets a guest link a pass by typing its code. It shows explanatory text, a
 * form bound to a GuestPassRequest, an optional error line and a Cancel button. Submitting the
 * form calls the guest pass API. On success the returned code goes to ValueChanged and the modal
 * is submitted; the first returned error, if any, is kept in _message and shown after a re-render.
 * The label's name for the code starts as a default and is replaced by the bootstrap info loaded
 * during initialization.
 */
using System.Linq.Expressions;
using Evberel.Ecommerce.Client.Services;
using Evberel.Ecommerce.ViewModel.Shared.Api;
using Evberel.Ecommerce.ViewModel.Shared.Models;
using Evberel.Ecommerce.ViewModel.Shared.Models.Guest;
using Evberel.Ecommerce.ViewModel.Shared.Services;
using Evberel.Ecommerce.ViewModel.Shared.StateManagement.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace Evberel.Ecommerce.Client.Shared.Components.Modals;

public class AddGuestPassModal : ModalBase
{
    /// <summary>
    /// Must come from an enclosing cascading value, because rendering binds Cancel to it and a
    /// successful link calls Submit on it.
    /// </summary>
    [CascadingParameter]
    public ModalOptions Modal
    {
        get;
        set;
    }

    [Inject]
    private BootstrapService _bootstrapService
    {
        get;
        set;
    }

    [Inject]
    private IGuestPassApi _guestPassApi
    {
        get;
        set;
    }

    [Inject]
    private IStringLocalizer<AddGuestPassModal> _localizer
    {
        get;
        set;
    }

    /// <summary>
    /// Model of the form: the input writes WebCode into this instance and the same instance is sent
    /// to the API, so a retry after an error resends whatever was last typed.
    /// </summary>
    private GuestPassRequest _guestPassRequest = new GuestPassRequest();

    /// <summary>
    /// Filled into the label's "Enter A {0}" text; initialization overwrites it with the configured
    /// display name, which is null when WebCodeSettings is missing.
    /// </summary>
    private string _webCodeAlias { get; set; } = "Webcode";

    /// <summary>
    /// First error from the last API call; null or empty hides the red error paragraph.
    /// </summary>
    private string _message;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-center flex-column");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "mb-2");
        builder.OpenElement(4, "p");
        builder.AddAttribute(5, "class", "text-center");
        builder.AddContent(6, _localizer["Activating a new pass will automatically deactivate any existing passes that you have, please ensure you only take your active pass to the resort."].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "mb-2");
        builder.OpenElement(10, "p");
        builder.AddAttribute(11, "class", "text-center");
        builder.AddContent(12, _localizer["Enter the unique code printed on your pass"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // BuildForm renders inside the form as its ChildContent, using sequence numbers 18 to 43
        // that this method skips. LinkPass is wired as the form's OnValidSubmit.
        builder.OpenComponent<BootstrapEditForm>(14);
        builder.AddAttribute(15, "Model", _guestPassRequest);
        builder.AddAttribute(16, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, LinkPass));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)BuildForm);
        builder.CloseComponent();

        if (!string.IsNullOrEmpty(_message))
        {
            builder.OpenElement(44, "p");
            builder.AddAttribute(45, "class", "text-center text-danger");
            // The error text itself is the localization key.
            builder.AddContent(46, _localizer[_message].Value);
            builder.CloseElement();
        }

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "d-flex justify-content-end");
        builder.OpenElement(49, "button");
        // Two closing routes: the callback cancels through the cascaded ModalOptions, and
        // data-bs-dismiss lets Bootstrap's script dismiss the dialog element.
        builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Modal.Cancel));
        builder.AddAttribute(51, "class", "button button--secondary mt-5");
        builder.AddAttribute(52, "data-bs-dismiss", "modal");
        builder.AddContent(53, _localizer["Cancel"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "d-flex");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "mb-2 w-100 me-2");

        builder.OpenElement(22, "label");
        builder.AddAttribute(23, "class", "mb-1");
        builder.AddContent(24, _localizer["Enter A {0}", _webCodeAlias].Value);
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "d-flex");
        // Value, ValueChanged and ValueExpression together are what @bind-Value would generate.
        // The expression identifies the WebCode field for validation, and the ValidationMessage
        // below uses the same expression to show that field's messages.
        builder.OpenComponent<InputText>(28);
        builder.AddAttribute(29, "class", "form-control me-1");
        builder.AddAttribute(30, "Value", _guestPassRequest.WebCode);
        builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _guestPassRequest.WebCode = value));
        builder.AddAttribute(32, "ValueExpression", (Expression<Func<string>>)(() => _guestPassRequest.WebCode));
        builder.CloseComponent();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "invalid-feedback");
        builder.OpenComponent<ValidationMessage<string>>(36);
        builder.AddAttribute(37, "For", (Expression<Func<string>>)(() => _guestPassRequest.WebCode));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(39, "button");
        builder.AddAttribute(40, "class", "button button--primary text-nowrap my-auto");
        // A submit button, so clicking it submits the enclosing form, which leads to LinkPass.
        builder.AddAttribute(41, "type", "submit");
        builder.AddContent(42, _localizer["Assign"].Value);
        builder.AddMarkupContent(43, "<i class=\"bi bi-chevron-right\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The first render can happen before this await finishes, so the label may briefly show
        // the default alias. Blazor renders again when initialization completes.
        BootstrapInfo bootstrapInfo = await _bootstrapService.BootstrapInfoWrapper.LazyGet();
        _webCodeAlias = bootstrapInfo.WebCodeSettings?.WebCodeDisplayName;
        await base.OnInitializedAsync();
    }

    private async Task LinkPass()
    {
        GuestPassResponse response = await _guestPassApi.AddPassToGuest(_guestPassRequest);

        // On success the new code is passed out first, and only then is the modal submitted.
        if (response.Success)
        {
            await ValueChanged.InvokeAsync(response.Result.WebCode);

            this.Modal.Submit();
        }
        // Runs on both outcomes. When Errors is empty, FirstOrDefault yields null, which clears a
        // message left by an earlier failed attempt.
        _message = response.Errors.FirstOrDefault();

        StateHasChanged();
    }

}
